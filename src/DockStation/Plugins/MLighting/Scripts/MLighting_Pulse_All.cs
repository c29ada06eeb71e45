using System.Collections;
using UnityEngine;

/// <summary>
/// Программа 'пульсация всех светильников'
/// </summary>
public class MLighting_Pulse_All : MLighting_Program
{
    [SerializeField]
    private float interval;     //Интервал между вспышками
    [SerializeField]
    private float lightLife;    //Длительность жизни светильника

    /// <summary>
    /// Задать параметры программы
    /// </summary>
    public void CreateProgram(float interval, float lightLife)
    {
        this.interval = interval;
        this.lightLife = lightLife;
    }

    /// <summary>
    /// Основной цикл программы: каждый интервал вспыхивают все светильники
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        while (true)
        {
            foreach (var l in lights)
                l.SetLight(lightLife);

            yield return new WaitForSeconds(interval);
        }
    }
}
