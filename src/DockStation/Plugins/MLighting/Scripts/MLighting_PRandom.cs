using System.Collections;
using UnityEngine;

/// <summary>
/// Программа 'Случайный порядок загорания'
/// </summary>
public class MLighting_PRandom : MLighting_Program
{
    [SerializeField]
    private DockStation.MinMax<float> interval;     //Интервал между загоранием светильников
    [SerializeField]
    private DockStation.MinMax<float> lightLife;    //Длительность жизни светильника

    /// <summary>
    /// Задать параметры программы
    /// </summary>
    public void CreateProgram(DockStation.MinMax<float> interval, DockStation.MinMax<float> lightLife)
    {
        this.interval = interval;
        this.lightLife = lightLife;
    }

    /// <summary>
    /// Основной цикл программы: через случайный интервал зажечь случайный светильник на случайное время
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(interval.min, interval.max));

            if (lights.Length > 0)
                lights[Random.Range(0, lights.Length)].SetLight(Random.Range(lightLife.min, lightLife.max));
        }
    }
}
