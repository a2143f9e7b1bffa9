/*
 * Each frame, moves the object along its local right and/or up axis by sin(turb × time) × amp,
 * with amp and turb picked once at startup.
 */
using UnityEngine;

public class PPFXRandomPosition : MonoBehaviour
{
    public Vector2 amplitude;
    public Vector2 turbulence;
    public bool xAxis;
    public bool yAxis;
    private Transform target;
    private float amp;
    private float turb;
    /// <summary>
    /// startup
    /// </summary>
    void Start()
    {
        target = transform;
        // For example, amplitude (0.1, 0.3) gives one fixed amp such as 0.2 for the object's whole
        // lifetime.
        amp = Random.Range(amplitude.x, amplitude.y);
        turb = Random.Range(turbulence.x, turbulence.y);
    }
    /// <summary>
    /// update for offseting the position
    /// </summary>
    void Update()
    {
        if (xAxis)
        {
            transform.Translate(Vector3.right * (Mathf.Sin(turb * Time.time) * amp));
        }
        if (yAxis)
        {
            transform.Translate(Vector3.up * (Mathf.Sin(turb * Time.time) * amp));
        }
        transform.LookAt(target.transform.position);
    }
}
