using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Всплывающий текст: поднимается и тает, затем удаляет себя
/// </summary>
public class FlowingText : MonoBehaviour
{
    public Text txt;                    //Текст
    public float timeLife = 1.5f;       //Время жизни
    public float speed = 60;            //Скорость подъёма

    float time;

    void Update()
    {
        time += Time.deltaTime;

        Vector3 p = transform.localPosition;
        p.y += speed * Time.deltaTime;
        transform.localPosition = p;

        Color c = txt.color;
        c.a = Mathf.Lerp(1, 0, time / timeLife);
        txt.color = c;

        if (time >= timeLife)
            Destroy(gameObject);
    }
}
