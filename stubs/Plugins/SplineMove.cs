// Stand-in for the Simple Waypoint System's splineMove: walks its transform along a polyline at a
// constant speed (world units per second) in Update and fires eventMoveFinish at the end.
// easeType is kept but not applied: the walk is always linear.
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class SplineMove : MonoBehaviour
{
    public float speed;
    public bool reverse;
    public Ease easeType = Ease.Linear;
    public UnityEvent eventMoveFinish = new UnityEvent();
    Vector3[] path = new Vector3[0];
    int next;
    bool moving;

    public void SetPath(Vector3[] points)
    {
        path = points;
        next = 0;
    }

    Vector3 Point(int i) => path[reverse ? path.Length - 1 - i : i];

    public void ResetToStart()
    {
        if (path.Length > 0)
        {
            transform.position = Point(0);
        }
        next = 1;
    }

    public void StartMove()
    {
        moving = true;
    }

    public void Stop()
    {
        moving = false;
    }

    void Update()
    {
        if (!moving)
        {
            return;
        }
        float step = speed * Time.deltaTime;
        while (next < path.Length)
        {
            Vector3 pos = transform.position, target = Point(next);
            float dist = Vector3.Distance(pos, target);
            if (dist > step)
            {
                transform.position = pos + (target - pos) * (step / dist);
                return;
            }
            transform.position = target;
            step -= dist;
            next++;
        }
        moving = false;
        eventMoveFinish.Invoke();
    }
}
