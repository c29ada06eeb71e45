using System.Collections;
using UnityEngine;

/// <summary>
/// Программа '2 цвета по кругу': светильники чётных и нечётных индексов загораются по очереди по кругу
/// </summary>
public class MLighting_P2Col_ToCycle : MLighting_Program
{
    [SerializeField]
    private float interval;     //Интервал между загоранием светильников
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
    /// Основной цикл программы: каждый интервал загорается следующий по кругу светильник
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        for (int i = 0; ; i++)
        {
            if (lights.Length > 0)
                lights[i % lights.Length].SetLight(lightLife);

            yield return new WaitForSeconds(interval);
        }
    }
}
