using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Shared helpers: money text, avatar download, aiming and the server's time format (epoch milliseconds).
/// </summary>
public class Utility
{
    /// <summary>
    /// Dots between thousands, e.g. 1000000 becomes "1.000.000".
    /// </summary>
    public static string ConvertMoneyFormat(long money)
    {
        return money.ToString("#,##0", CultureInfo.InvariantCulture).Replace(",", ".");
    }

    /// <summary>
    /// Downloads an image and hands it on as a sprite, or null when the download fails.
    /// </summary>
    public static IEnumerator IELoadSprite(string url, Action<Sprite> callback)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            callback(null);
            yield break;
        }
        Texture2D texture = DownloadHandlerTexture.GetContent(request);
        callback(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
    }

    /// <summary>
    /// The rotation about z that turns an object's up axis from one point toward the other.
    /// </summary>
    public static Quaternion EulerQuaternion(Vector3 from, Vector3 to)
    {
        float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg - 90;
        return Quaternion.Euler(0, 0, angle);
    }

    public static string ConvertStringTimeJavaToCShare(long timeJava)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(timeJava).LocalDateTime.ToString("dd/MM/yyyy HH:mm");
    }

    public static long ConvertTimeCSharetoJava(long ticks)
    {
        return new DateTimeOffset(new DateTime(ticks, DateTimeKind.Local)).ToUnixTimeMilliseconds();
    }
}
