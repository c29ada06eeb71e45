using UnityEngine;

/// <summary>
/// Источник света
/// </summary>
public class MLighting_Flashlight : MonoBehaviour
{
    /// <summary>
    /// True only after SetLight(true). OnEnable resumes the light only while it is set.
    /// </summary>
    protected bool doIt;                        //Включить-выключить светильник

    /// <summary>
    /// Инициализация компонентов
    /// </summary>
    protected virtual void Awake()
    {
        ResetLight();
    }
    /// <summary>
    /// Включить свет
    /// </summary>
    protected virtual void LightOn()
    {

    }
    /// <summary>
    /// Выключить свет
    /// </summary>
    protected virtual void LightOff()
    {

    }
    /// <summary>
    /// Сбросить настройки
    /// </summary>
    protected virtual void LightReset()
    {

    }
    /// <summary>
    /// Загрузить сохранённые параметры
    /// </summary>
    protected virtual void LightResume()
    {

    }

    /// <summary>
    /// Включить (выключить)
    /// </summary>
    /// <param name="value">Да-нет</param>
    public void SetLight(bool value)
    {
        // Cancels a pending timed switch-off, so an earlier SetLight(float) cannot override this
        // state.
        CancelInvoke("DoLightOff");

        if (value)
        {
            doIt = true;
            LightOn();
        }
        else
        {
            doIt = false;
            LightOff();
        }
    }

    /// <summary>
    /// Включить светильник на указанное время
    /// </summary>
    /// <param name="time">Время</param>
    public void SetLight(float time)
    {
        // doIt is not set here, so a timed light is not resumed by OnEnable. time is in seconds.
        CancelInvoke("DoLightOff");

        LightOn();
        Invoke("DoLightOff", time);
    }
    /// <summary>
    /// Выключить светильник
    /// </summary>
    private void DoLightOff()
    {
        doIt = false;
        LightOff();
    }
    /// <summary>
    /// 'Включить' компонент
    /// </summary>
    protected void OnEnable()
    {
        // Unity calls this whenever the object becomes active again, including on first enable.
        if (doIt)
            LightResume();
    }

    /// <summary>
    /// Сбросить настройки света
    /// </summary>
    public void ResetLight()
    {
        doIt = false;

        LightReset();
    }
}
