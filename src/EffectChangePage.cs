/*
 * Slides a RectTransform sideways by stepping its pivot rather than its position. Shifting pivot x
 * by 1 moves the rect by its own width. Entries move the pivot from -0.5 or 1.5 to 0.5; exits move
 * it from 0.5 to 1.5 or -0.5 and then destroy the object. Each step is 0.05 with a 0.005 s wait,
 * about 20 steps. WaitForSeconds cannot resume before the next frame, so a slide lasts at least
 * about 20 frames. The class is not a MonoBehaviour, so callers must run these coroutines through
 * their own StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class EffectChangePage
{
    public IEnumerator FromRight(RectTransform rectTrsf)
    {
        rectTrsf.pivot = new Vector2(-0.5f, 0.5f);
        Debug.Log("pivot "+rectTrsf.pivot);
        while (rectTrsf.pivot.x < 0.5f)
        {
            rectTrsf.pivot = new Vector2(rectTrsf.pivot.x + 0.05f, 0.5f);
            Debug.Log("plus "+rectTrsf.pivot.x);
            yield return new WaitForSeconds(0.005f);
        }
        // Snaps to exactly 0.5, since repeated float additions of 0.05 can land slightly off the
        // target.
        rectTrsf.pivot = new Vector2(0.5f, 0.5f);
        Debug.Log("destinat pivot " + rectTrsf.pivot);
    }
    public IEnumerator FromLeft(RectTransform rectTrsf)
    {
        rectTrsf.pivot = new Vector2(1.5f, 0.5f);
        while (rectTrsf.pivot.x > 0.5f)
        {
            rectTrsf.pivot = new Vector2(rectTrsf.pivot.x - 0.05f, 0.5f);
            yield return new WaitForSeconds(0.005f);
        }
        rectTrsf.pivot = new Vector2(0.5f, 0.5f);
    }
    public IEnumerator ToLeft(RectTransform rectTrsf)
    {
        rectTrsf.pivot = new Vector2(0.5f, 0.5f);
        while (rectTrsf.pivot.x < 1.5f)
        {
            rectTrsf.pivot = new Vector2(rectTrsf.pivot.x + 0.05f, 0.5f);
            yield return new WaitForSeconds(0.005f);
        }
        GameObject.Destroy(rectTrsf.gameObject);
    }
    public IEnumerator ToRight(RectTransform rectTrsf)
    {
        rectTrsf.pivot = new Vector2(0.5f, 0.5f);
        while (rectTrsf.pivot.x > -0.5f)
        {
            rectTrsf.pivot = new Vector2(rectTrsf.pivot.x - 0.05f, 0.5f);
            yield return new WaitForSeconds(0.005f);
        }
        GameObject.Destroy(rectTrsf.gameObject);
    }
}
