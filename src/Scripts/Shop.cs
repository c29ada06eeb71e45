/*
 * Shows pnlShow[0] without internet and pnlShow[1] with it, rechecked every frame. Its two buttons
 * call the callbacks given to SetActions, and OK also plays a click.
 */
using System;
using UnityEngine;

public class Shop : MonoBehaviour
{
    public GameObject[] pnlShow;

    Ping ping;

    Action action, back;

    public void SetActions(Action action, Action back)
    {
        this.action = action;
        this.back = back;
    }

    private void Update()
    {
        bool check = Application.internetReachability != NetworkReachability.NotReachable;
        // Needs at least two panels assigned.
        pnlShow[0].SetActive(!check);
        pnlShow[1].SetActive(check);
    }

    public void BtnShowAD_Click()
    {
        if (action != null)
            action();
    }

    public void BtnOk_Click()
    {
        SoundManager.inst.Lobby_Click();
        if (back != null)
            back();
    }
}
