/*
 * Shows a server notice in a panel and repeats it Count times. On each pass the text is shown for
 * timeShow seconds and the panel is then hidden for half a second. A new notice stops the running
 * coroutine, so only the latest notice runs, and its Url replaces the one that a click opens.
 */
using System.Collections;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A notice running at the top of the screen Count times; clicking it opens its Url.
/// </summary>
public class TopNotify : MonoBehaviour
{
    public static TopNotify instance;
    public GameObject panelNotify;
    public Text textContent;
    public float timeShow = 5f;
    string url;
    Coroutine corShow;

    void Awake()
    {
        instance = this;
    }

    public void AddNotify(SFSObject data)
    {
        url = data.GetUtfString("Url");
        if (corShow != null)
        {
            StopCoroutine(corShow);
        }
        corShow = StartCoroutine(IEShowNotify(data.GetUtfString("Content"), data.GetInt("Count")));
    }

    IEnumerator IEShowNotify(string content, int count)
    {
        // With Count 3 and timeShow 5 the notice runs 3 × 5.5 = 16.5 seconds; a Count of 0 or less
        // shows nothing.
        for (int i = 0; i < count; i++)
        {
            textContent.text = content;
            panelNotify.SetActive(true);
            yield return new WaitForSeconds(timeShow);
            panelNotify.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void OnClickNotify()
    {
        Application.OpenURL(url);
    }
}
