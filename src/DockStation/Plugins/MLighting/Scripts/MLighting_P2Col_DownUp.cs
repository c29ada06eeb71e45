using System.Collections;
using UnityEngine;

/// <summary>
/// Программа '2 цвета снизу вверх': светильники загораются по очереди от первого к последнему (и обратно)
/// </summary>
public class MLighting_P2Col_DownUp : MLighting_Program
{
    //Направление
    public enum Direction
    {
        DownUp, //От первого к последнему и обратно
        Down    //От первого к последнему
    }

    [SerializeField]
    private float interval;         //Интервал между загоранием светильников
    [SerializeField]
    private float lightLife;        //Длительность жизни светильника
    [SerializeField]
    private Direction direction;    //Направление

    /// <summary>
    /// Задать параметры программы
    /// </summary>
    public void CreateProgram(float interval, float lightLife, Direction direction)
    {
        this.interval = interval;
        this.lightLife = lightLife;
        this.direction = direction;
    }

    /// <summary>
    /// Основной цикл программы: каждый интервал загорается следующий светильник пути
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        for (int step = 0; ; step++)
        {
            int n = lights.Length;
            int pathLength = (direction == Direction.DownUp && n > 2) ? 2 * n - 2 : n;    //Туда (и обратно без крайних)
            if (n > 0)
            {
                int i = step % pathLength;
                lights[i < n ? i : pathLength - i].SetLight(lightLife);
            }

            yield return new WaitForSeconds(interval);
        }
    }
}
