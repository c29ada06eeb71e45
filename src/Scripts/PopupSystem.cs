/*
 * Shows win popups one after another through a single static instance. Each Show_ method sets
 * isShowing and enqueues a function. When its turn comes, that function stops the music, plays a
 * sound, spawns a PulsShow prefab under the given parent, runs the caller's action and returns the
 * popup's total time. CheckList, started in Awake, runs these functions in order and waits each
 * returned time. When the queue empties, it calls onDone and clears isShowing. FlowingText and
 * FlowingSpins show text at once without queueing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupSystem : MonoBehaviour
{
    /// <summary>
    /// Set as soon as a popup is requested, before it appears, and cleared only after the queue has
    /// run empty.
    /// </summary>
    public static bool isShowing = false;

    public FlowingText prefFlowingText;
    public FlowingText prefFlowingTextSpins;
    public PulsShow pref5OfKind;
    public PulsShow prefBigWin;
    public PulsShow prefScater;
    public PulsShow prefBonus;

    /// <summary>
    /// Each entry shows one popup and returns the seconds to wait before the next.
    /// </summary>
    Queue<Func<float>> lstToDo;

    /// <summary>
    /// Called each time the queue finishes; being static, assigning with = replaces any earlier
    /// handler.
    /// </summary>
    public static Action onDone;
    public ParticleSystem psCashFlow;

    /// <summary>
    /// The last PopupSystem to wake; every static method goes through it.
    /// </summary>
    static PopupSystem inst;

    void Awake()
    {
        inst = this;
        lstToDo = new Queue<Func<float>>();
        StartCoroutine("CheckList");
    }

    IEnumerator CheckList()
    {
        while (true)
        {
            if (lstToDo.Count > 0)
            {
                // The inner loop stops early as Dequeue shrinks Count, but the outer loop
                // re-enters it with no delay, so every queued popup still runs in order.
                for (int i = 0; i < lstToDo.Count; i++)
                {
                    isShowing = true;
                    // The popup is built at this point, and its full totalTime passes before the
                    // cash flow stops and the next popup starts.
                    yield return new WaitForSeconds(lstToDo.Dequeue().Invoke());
                    SetCashFlow(false);
                    print("PopupSystem. Count less: " + lstToDo.Count);
                }
            }
            else
            {
                // After the queue empties, onDone fires once; the one-second idle wait means a new
                // request can take up to a second to show.
                if (isShowing)
                {
                    if (onDone != null)
                        onDone();
                    isShowing = false;
                }
                yield return new WaitForSeconds(1);
            }
        }
    }

    public static void FlowingText(Transform parent, string text)
    {
        // Shown at once rather than queued; SetParent with false keeps the prefab's local layout
        // under the parent.
        FlowingText obj = Instantiate(inst.prefFlowingText);
        obj.transform.SetParent(parent, false);
        obj.txt.text = text;
    }

    public static void FlowingSpins(Transform parent, string text)
    {
        FlowingText obj = Instantiate(inst.prefFlowingTextSpins);
        obj.transform.SetParent(parent, false);
        obj.txt.text = text;
    }

    public static void Show_5OfKind(Transform parent, Action dopAction)
    {
        Debug.Log("ask ====> Show_5OfKind");
        isShowing = true;
        // The lambda captures parent and dopAction and uses them only when this popup's turn
        // comes, which may be after other popups.
        inst.lstToDo.Enqueue(
            () =>
            {
                Debug.Log("====> Show_5OfKind");
                SoundManager.inst.Music_Stop();
                SoundManager.inst.FiveOfKind_Popup();
                PulsShow obj = Instantiate(inst.pref5OfKind);
                obj.transform.SetParent(parent, false); dopAction();
                return obj.totalTime;
            }
        );
    }

    public static void Show_BigWin(Transform parent, Action dopAction)
    {
        Debug.Log("ask ====> Show_BigWin");
        isShowing = true;
        inst.lstToDo.Enqueue(
            () =>
            {
                Debug.Log("====> Show_BigWin");
                // Only the big win starts the cash flow particles; CheckList stops them once this
                // popup's time has passed.
                SetCashFlow(true);
                SoundManager.inst.Music_Stop();
                SoundManager.inst.BigWin_Popup();
                PulsShow obj = Instantiate(inst.prefBigWin);
                obj.transform.SetParent(parent, false); dopAction();
                return obj.totalTime;
            }
        );
    }

    public static void Show_Scater(Transform parent, int value, Action dopAction)
    {
        Debug.Log("ask ====> Show_Scater");
        isShowing = true;
        inst.lstToDo.Enqueue(
            () =>
            {
                Debug.Log("====> Show_Scater");
                SoundManager.inst.Music_Stop();
                SoundManager.inst.Scatter_Popup();
                PulsShow obj = Instantiate(inst.prefScater);
                obj.transform.SetParent(parent, false);
                obj.txtValue.text = value.ToString(); dopAction();
                return obj.totalTime;
            }
        );
    }

    public static void Show_Bonus(Transform parent, int value, int bet, int x, Action dopAction)
    {
        Debug.Log("ask ====> Show_Bonus");
        isShowing = true;
        inst.lstToDo.Enqueue(
            () =>
            {
                Debug.Log("====> Show_Bonus");
                SoundManager.inst.Music_Stop();
                SoundManager.inst.Bonus_Popup();
                PulsShow obj = Instantiate(inst.prefBonus);
                obj.transform.SetParent(parent, false);
                obj.txtValue.text = MGame_Slots.GetMoneyFormat(value);
                // The formatted bet followed by " x" and the multiplier, e.g. " x3" for x = 3.
                obj.txtValue_2.text = MGame_Slots.GetMoneyFormat(bet) + " x" + x;
                dopAction();
                return obj.totalTime;
            }
        );
    }

    public static void SetCashFlow(bool value)
    {
        if (value)
            inst.psCashFlow.Play();
        else
            inst.psCashFlow.Stop();
    }
}
