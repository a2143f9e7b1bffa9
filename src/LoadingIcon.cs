/*
 * Spins the icon in -45 degree steps about the z axis every speed seconds while enabled, and stops
 * when disabled.
 */
using Sfs2X;
using Sfs2X.Requests;
using UnityEngine;

public class LoadingIcon : MonoBehaviour
{
    public GameObject icon;
    public float speed = 0.1f;

    private void OnEnable()
    {
        InvokeRepeating("RotateLoading", speed, speed);
    }

    void RotateLoading()
    {
        icon.transform.Rotate(0, 0, -45);
    }

    private void OnDisable()
    {
        CancelInvoke("RotateLoading");
    }
}
