using System.Collections;

/// <summary>
/// Программа 'Горят все светильники'
/// </summary>
public class MLighting_PLightOn : MLighting_Program
{
    /// <summary>
    /// Основной цикл программы: включить все светильники
    /// </summary>
    protected override IEnumerator MainLoop()
    {
        foreach (var l in lights)
        {
            l.SetLight(true);
        }
        yield break;
    }
}
