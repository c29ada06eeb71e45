using System.Collections;
using UnityEngine;

/// <summary>
/// Base for lighting programs. Play and Stop start and stop MainLoop as a coroutine by name.
/// </summary>
public abstract class MLighting_Program : MonoBehaviour
{
    [SerializeField]
    protected MLighting_Flashlight[] lights = new MLighting_Flashlight[0];          //Светильники, которыми управляет программа
    [SerializeField]
    protected float speed = 1;                          //Скорость переключений

    //============================================== МЕТОДЫ ==============================================
    /// <summary>
    /// Основной цикл программы
    /// </summary>
    protected abstract IEnumerator MainLoop();

    /// <summary>
    /// Установить список светильников
    /// </summary>
    /// <param name="lights"></param>
    public virtual void SetLights(MLighting_Flashlight[] lights)
    {
        // Resets before the swap, so the previous lights go dark and speed returns to 1.
        ReSet();                                        //Очистить программу перед добавлением в неё новых светильников
        this.lights = lights;                           //Установить список светильников
    }
    /// <summary>
    /// Запустить
    /// </summary>
    public virtual void Play()
    {
        // Calling Play twice runs two copies of the loop. Stop by name ends every copy.
        StartCoroutine("MainLoop");
    }
    /// <summary>
    /// Остановить
    /// </summary>
    public virtual void Stop()
    {
        StopCoroutine("MainLoop");
    }
    /// <summary>
    /// Сбросить настройки
    /// </summary>
    public virtual void ReSet()
    {
        speed = 1;
        foreach (var l in lights)
        {                                               //Выключение всех светильников
            l.ResetLight();
        }
    }

    public virtual void Close()
    {
        
    }
}
