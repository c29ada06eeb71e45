/*
 * Animates a popup in three phases and then destroys it. It scales up from zero along curveUp over
 * timeShow, stays for timeStay, then fades every child Image and Text over timeHide. totalTime is
 * the sum of the three phases.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulsShow : MonoBehaviour
{
    float time;
    public float timeShow = 1, timeStay = 5, timeHide = 3;

    public AnimationCurve curveUp;

    Vector3 normtSize;

    public Image[] img;
    public Text[] txt;
    public Text txtValue;
    public Text txtValue_2;

    Color c = Color.white;

    public float totalTime
    {
        get
        {
            return timeShow + timeStay + timeHide;
        }
    }

    void Awake()
    {
        normtSize = transform.localScale;
        transform.localScale = Vector3.zero;
        img = GetComponentsInChildren<Image>();
        txt = GetComponentsInChildren<Text>();
    }

    void Update()
    {
        time += Time.deltaTime;

        if (time <= timeShow)
        {
            transform.localScale = Vector3.LerpUnclamped(Vector3.zero, normtSize, curveUp.Evaluate(time / timeShow));
        }

        //hide
        if (time <= timeShow + timeStay + timeHide)
        {
            // Before the hide phase the factor is negative and Lerp clamps it, so alpha stays 1;
            // with 1, 5 and 3 seconds, time 7.5 gives alpha 0.5. Children are set to white with
            // that alpha.
            c.a = Mathf.Lerp(1, 0, (time - (timeShow + timeStay)) / timeHide);
            foreach (var obj in img)
            {
                if (obj)
                    obj.color = c;
            }
            foreach (var obj in txt)
            {
                if (obj)
                    obj.color = c;
            }
        }

        if (time >= timeShow + timeStay + timeHide)
            Destroy(gameObject);
    }
}
