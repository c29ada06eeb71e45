/*
 * Plays sound effects and music through one static instance set in Awake. Effects use PlayOneShot
 * on the required AudioSource, so several can overlap without cutting each other off. Music uses
 * the separate asMusic source and plays one clip at a time.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// The last SoundManager to wake; PopupSystem and Shop reach it through this field.
    /// </summary>
    public static SoundManager inst;

    AudioSource asGeeneral;
    public AudioSource asMusic;

    public AudioClip ac_Simple_Click;
    public AudioClip ac_Lobby_Click;
    public AudioClip ac_Bet_Click;
    public AudioClip ac_Bonus_Click;
    public AudioClip ac_Spin_Click;
    public AudioClip ac_Shop_Click;
    public AudioClip ac_Main_Music;
    public AudioClip ac_Roulette_Music;
    public AudioClip ac_Wheel;
    public AudioClip ac_GetMoney;
    public AudioClip ac_Buy_Click;
    public AudioClip ac_BigWin_Popup;
    public AudioClip ac_Bonus_Popup;
    public AudioClip ac_Scatter_Popup;
    public AudioClip ac_5OfKind_Popup;

    void Awake()
    {
        inst = this;
        asGeeneral = GetComponent<AudioSource>();
    }

    public void Simple_Click()
    {
        asGeeneral.PlayOneShot(ac_Simple_Click);

    }

    public void Lobby_Click()
    {
        asGeeneral.PlayOneShot(ac_Lobby_Click);

    }

    public void Bet_Click()
    {
        asGeeneral.PlayOneShot(ac_Bet_Click);
    }

    public void Bonus_Click()
    {
        asGeeneral.PlayOneShot(ac_Bonus_Click);
    }

    public void Spin_Click()
    {
        asGeeneral.PlayOneShot(ac_Spin_Click);
    }

    public void Shop_Click()
    {
        asGeeneral.PlayOneShot(ac_Shop_Click);
    }

    public void BigWin_Popup()
    {
        asGeeneral.PlayOneShot(ac_BigWin_Popup);
    }

    public void Bonus_Popup()
    {
        asGeeneral.PlayOneShot(ac_Bonus_Popup);
    }

    public void Scatter_Popup()
    {
        asGeeneral.PlayOneShot(ac_Scatter_Popup);
    }

    public void FiveOfKind_Popup()
    {
        asGeeneral.PlayOneShot(ac_5OfKind_Popup);
    }

    public void Wheel_Rotate()
    {
        asGeeneral.PlayOneShot(ac_Wheel);
    }

    public void GetMoney()
    {
        asGeeneral.PlayOneShot(ac_GetMoney);
    }

    /// <summary>
    /// Always restarts the main clip from the beginning.
    /// </summary>
    public void Music_Main_Play()
    {
        asMusic.clip = ac_Main_Music;
        asMusic.Play();
    }

    /// <summary>
    /// Play is called only when the music source is idle, unlike Music_Main_Play, which always
    /// restarts.
    /// </summary>
    public void Music_Roulette_Play()
    {
        asMusic.clip = ac_Roulette_Music;
        if (!asMusic.isPlaying)
            asMusic.Play();
    }

    /// <summary>
    /// Each popup in PopupSystem calls this before its own sound; nothing in this class restarts
    /// the music afterwards.
    /// </summary>
    public void Music_Stop()
    {
        asMusic.Stop();
    }


}
