/*
 * Snaps an object to a uniform pulsSize scale and shrinks it back to its normal scale over
 * timeBack, then removes itself. A newer PulsSizeUp destroys an older one and takes over its
 * normal size, so repeated pulses never store an enlarged scale as normal.
 */
using UnityEngine;

public class PulsSizeUp : MonoBehaviour
{
    public float pulsSize = 1.2f, timeBack = .5f;
    public Vector3 normlSize = Vector3.one;
    public float time;
    Vector3 bigSize;

    public float totalTime
    {
        get
        {
            return timeBack;
        }
    }

    void Awake()
    {
        PulsSizeUp ob = null;
        foreach (var obj in GetComponents<PulsSizeUp>())
        {
            if (obj != this)
                ob = obj;
        }
        if (ob)
        {
            if (ob.normlSize != Vector3.zero)
                normlSize = ob.normlSize;
            Destroy(ob);
        }
        else
        {
            normlSize = transform.localScale;
        }
        bigSize = Vector3.one * pulsSize;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localScale = Vector3.Lerp(bigSize, normlSize, time / timeBack);
        if (time >= timeBack)
        {
            bigSize = normlSize;
            Destroy(this);
        }
    }
}
