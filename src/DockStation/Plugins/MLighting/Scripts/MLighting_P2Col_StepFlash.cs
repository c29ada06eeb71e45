using System.Collections;
using UnityEngine;

/// <summary>
/// Программа '2 цвета шаг за шагом': по очереди вспыхивают светильники чётных и нечётных индексов
/// </summary>
public class MLighting_P2Col_StepFlash : MLighting_Program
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
    /// Основной цикл программы: каждый интервал вспыхивают чётные, затем нечётные светильники
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        for (int parity = 0; ; parity = 1 - parity)
        {
            for (int i = parity; i < lights.Length; i += 2)
                lights[i].SetLight(lightLife);

            yield return new WaitForSeconds(interval);
        }
    }
}
