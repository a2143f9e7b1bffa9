using System.Collections;
using UnityEngine;

public class TweenValue
{
    /// <summary>
    /// Moves the sprite's colour from its current one to the given one over time seconds.
    /// </summary>
    public static IEnumerator IETweenColor(SpriteRenderer spriteRenderer, Color color, float time)
    {
        Color colorStart = spriteRenderer.color;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            spriteRenderer.color = Color.Lerp(colorStart, color, t / time);
            yield return null;
        }
        spriteRenderer.color = color;
    }
}
