using UnityEngine;

public class MLighting_Flashlight_ParticleSystem : MLighting_Flashlight
{
    [SerializeField]
    private ParticleSystem ps;                  //Частицы
    [SerializeField]
    [ContextMenuItem("Set color to Particle System startColor", "SetStartColor")]
    private Color target = Color.white;         //Цвет светильника

    //========================================== ФУНКЦИИ РЕДАКТОРА =============================================
    /// <summary>
    /// Установить цвет в systemParticle.startColor
    /// </summary>
    private void SetStartColor()
    {
        // GetComponentInChildren checks this object before its children.
        if (!ps) ps = GetComponentInChildren<ParticleSystem>();
        // Copies target into the system's start color. Runs from the Inspector context menu.
        ps.startColor = target;
    }

    /// <summary>
    /// Инициализация переменных
    /// </summary>
    protected override void Awake()
    {
        if (!ps) ps = GetComponentInChildren<ParticleSystem>();

        // Must run after ps is found: ResetLight calls LightReset, which calls ps.Stop.
        base.Awake();
    }

    /// <summary>
    /// Установить компоненты в значения по умолчанию
    /// </summary>
    private void Reset()
    {
        ps = GetComponentInChildren<ParticleSystem>();
    }
    /// <summary>
    /// Включить светильник
    /// </summary>
    protected override void LightOn()
    {
        base.LightOn();

        ps.Play();
    }
    /// <summary>
    /// Выключить светильник
    /// </summary>
    protected override void LightOff()
    {
        base.LightOff();

        // Stops emission. Particles already emitted live out their lifetime.
        ps.Stop();
    }
    /// <summary>
    /// Сбросить настройки
    /// </summary>
    protected override void LightReset()
    {
        base.LightReset();

        ps.Stop();
    }


}
