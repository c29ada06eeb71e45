/*
 * Shows a light as an object that travels along a list of 2D points at moveSpeed units per second.
 * At the end of the path the object is hidden for timeBreak seconds, and then the path starts
 * over. Inspector context menu commands copy the point list to or from an EdgeCollider2D, and
 * Reset fills the list from the collider when it is empty. LightOn restarts the LightMoving
 * coroutine from the current point index. LightOff stops it where it is, and LightReset returns
 * the index to the first point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MLighting_Flashlight_Moving : MLighting_Flashlight
{
    [SerializeField]
    private Transform movingObj;                                                        //Перемещаемый объект
    [SerializeField]
    [ContextMenuItem("Loop path.", "DoLoopPath")]
    [ContextMenuItem("Copy to points", "DoCopyToPoints")]
    [ContextMenuItem("Get from points", "DoGetFromPoints")]
    private EdgeCollider2D movingPath;                                                  //Путь перемещения
    [SerializeField]
    private List<Vector2> point;                                                        //Точки пути
    /// <summary>
    /// Index of the start of the current segment, kept between runs of LightMoving; it stays below
    /// point.Count - 1, so curPoint + 1 is a valid point.
    /// </summary>
    private int curPoint;                                                               //Текущая точка пути
    [SerializeField]
    private float moveSpeed;                                                            //Скорость перемещения
    /// <summary>
    /// Seconds the object stays hidden when the path wraps, and also at the start when pauseOnStart
    /// is set.
    /// </summary>
    [SerializeField]
    private float timeBreak;                                                            //Время остановки в конце
    [SerializeField]
    private bool pauseOnStart;                                                          //Пауза в начале пути

    //=========================================== ФУНКЦИИ РЕДАКТОРА =========================================================
    /// <summary>
    /// Замкнуть путь
    /// </summary>
    private void DoLoopPath()
    {
        if (movingPath == null)
        {
            Debug.LogError("Путь не определён!", this.gameObject);
            return;
        }

        Vector2[] pp = movingPath.points;
        // Moves the last point onto the first so the path closes, then assigns the edited array
        // back to the collider.
        pp[pp.Length - 1].Set(pp[0].x, pp[0].y);
        movingPath.points = pp;
    }
    /// <summary>
    /// Скопировать точки пути в список
    /// </summary>
    private void DoCopyToPoints()
    {
        if (movingPath == null)
        {
            Debug.LogError("Путь не определён!", this.gameObject);
            return;
        }

        // Replaces the list with a new one holding the collider's points in order.
        point = new List<Vector2>();
        point.AddRange(movingPath.points);
    }
    /// <summary>
    /// Установить точки пути полученные из списка
    /// </summary>
    private void DoGetFromPoints()
    {
        if (movingPath == null)
        {
            Debug.LogError("Путь не определён!", this.gameObject);
            return;
        }

        movingPath.points = point.ToArray();
    }
    /// <summary>
    /// инициализация компонентов
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Reset runs after base.Awake: an empty list is filled from the collider, a list set in
        // the inspector is kept, and the light returns to the first point.
        Reset();
    }
    /// <summary>
    /// Сброс настроек переменных
    /// </summary>
    private void Reset()
    {
        // An empty list with no collider only logs an error from DoCopyToPoints.
        if (point == null || point.Count == 0)
            DoCopyToPoints();

        LightReset();
    }
    /// <summary>
    /// Включить светильник
    /// </summary>
    protected override void LightOn()
    {
        base.LightOn();

        StopCoroutine("LightMoving");
        if (gameObject.activeInHierarchy)
            StartCoroutine("LightMoving");
    }
    /// <summary>
    /// Выключить светильник
    /// </summary>
    protected override void LightOff()
    {
        base.LightOff();

        // Stops movement without hiding the object or changing curPoint, so the next LightOn
        // starts again from the beginning of the same segment.
        StopCoroutine("LightMoving");
    }
    /// <summary>
    /// Сброс настроек
    /// </summary>
    protected override void LightReset()
    {
        base.LightReset();

        StopCoroutine("LightMoving");               //Остановка
        curPoint = 0;                               //Начальная точка
    }
    /// <summary>
    /// Возобновление работы светильника
    /// </summary>
    protected override void LightResume()
    {
        base.LightResume();                                                         //Восстановление положения в пути

        // Resuming restarts the path: the index returns to 0 before moving again.
        LightReset();
        LightOn();
    }

    //======================================= COROUTINES =================================================
    /// <summary>
    /// Передвижение источника света
    /// </summary>
    private IEnumerator LightMoving()
    {
        // Starts at the beginning of the current segment; cStep is the fraction of the segment
        // covered, e.g. moveSpeed 2 on a 4-unit segment gives step 0.5 per second, so a 0.02 s
        // frame adds 0.01.
        movingObj.localPosition = new Vector3(point[curPoint].x, point[curPoint].y, movingObj.localPosition.z);

        // The path needs at least two points, since point[curPoint + 1] is read here.
        float pathDist = Vector2.Distance(point[curPoint], point[curPoint + 1]);
        float step = (moveSpeed / pathDist);
        float cStep = (((Vector2)movingObj.localPosition - point[curPoint]).magnitude / pathDist) + (step * Time.deltaTime);

        if (pauseOnStart)
        {
            movingObj.gameObject.SetActive(false);
            yield return new WaitForSeconds(timeBreak);
        }
        movingObj.gameObject.SetActive(true);

        while (true)
        {
            // Passing a segment's end carries the overshoot into the next one; e.g. cStep 1.2 on a
            // 4-unit segment leaves 0.8 units, which is cStep 0.4 on a 2-unit next segment.
            if (cStep >= 1)             //Остаётся расстояние до следующей точки
            {
                cStep -= 1;
                float cTemp = cStep * pathDist;

                //Следующая точка
                if (++curPoint == point.Count - 1)
                {
                    // The last point only ends a segment, so reaching it wraps to 0 and hides the
                    // object for timeBreak; e.g. with 4 points, segments 0, 1 and 2 run before the
                    // wrap.
                    curPoint = 0;
                    movingObj.gameObject.SetActive(false);
                    yield return new WaitForSeconds(timeBreak);
                    movingObj.gameObject.SetActive(true);
                }

                //Position
                movingObj.localPosition = new Vector3(point[curPoint].x, point[curPoint].y, movingObj.localPosition.z);

                // The step fraction is recomputed for each segment, so the speed in units per
                // second stays the same whatever the segment length.
                pathDist = Vector2.Distance(point[curPoint], point[curPoint + 1]);
                cStep = cTemp / pathDist;
                step = moveSpeed / pathDist;
            }
            else
            {
                // Lerp yields a Vector2, so while moving the local z becomes 0.
                movingObj.localPosition = Vector2.Lerp(point[curPoint], point[curPoint + 1], cStep);
                yield return new WaitForEndOfFrame();

                // Progress is re-measured from the actual position and then advanced by this
                // frame's share.
                cStep = (((Vector2)movingObj.localPosition - point[curPoint]).magnitude / pathDist) + (step * Time.deltaTime);
            }
        }
    }
}
