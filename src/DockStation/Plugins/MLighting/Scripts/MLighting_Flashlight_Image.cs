/*
 * Shows a light by fading a UI Image towards white when lit and towards black when off. LightOn
 * and LightOff set the target color and restart the LightChange coroutine. LightChange eases the
 * color over a hundred short steps and then snaps it to the target. LightReset stops the fade and
 * turns the image black at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MLighting_Flashlight_Image : MLighting_Flashlight
{
    [SerializeField]
    private Image img;                          //Компонент "Image" объекта
    [SerializeField]
    private Color target;                       //Цель цвета светильника

    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    protected override void Awake()
    {
        // Keeps an Image assigned in the inspector and otherwise takes the one RequireComponent
        // provides; this must happen before base.Awake, because its ResetLight writes img.color.
        if (!img)
        {
            img = GetComponent<Image>();
        }

        base.Awake();
    }

    /// <summary>
    /// Сброс настроек переменных
    /// </summary>
    private void Reset()
    {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Включить светильник
    /// </summary>
    protected override void LightOn()
    {
        base.LightOn();

        target = Color.white;
        // Stopping by name first keeps only one fade running; a new call redirects the fade from
        // the current color.
        StopCoroutine("LightChange");

        // Coroutines cannot start on an inactive object, so while inactive only the target is
        // stored.
        if (gameObject.activeInHierarchy)
            StartCoroutine("LightChange");
    }

    /// <summary>
    /// Выключить светильник
    /// </summary>
    protected override void LightOff()
    {
        base.LightOff();

        target = Color.black;
        StopCoroutine("LightChange");

        if (gameObject.activeInHierarchy)
            StartCoroutine("LightChange");
    }

    /// <summary>
    /// Сброс настроек
    /// </summary>
    protected override void LightReset()
    {
        base.LightReset();

        StopCoroutine("LightChange");
        img.color = Color.black;
        target = Color.black;
    }

    /// <summary>
    /// Возобновление работы светильника
    /// </summary>
    protected override void LightResume()
    {
        base.LightResume();

        StartCoroutine("LightChange");
    }

    //=============================================== COROUTINES ================================================
    /// <summary>
    /// Плавное изменение свечения Image
    /// </summary>
    private IEnumerator LightChange()
    {
        // Each step moves 15% of the remaining distance, e.g. black to white gives 0, 0.15, 0.2775
        // per channel; the final assignment below sets the exact target.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < 100; i++)
        {

            img.color = Color.Lerp(img.color, target, 0.15f);
            yield return new WaitForSeconds(0.01f);
        }

        img.color = target;
        // Clearing doIt after the fade means a later OnEnable does not replay a finished fade.
        doIt = false;
    }
}
