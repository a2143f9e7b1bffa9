/*
 * Shows a notification panel with caller-supplied button actions and hides it again after 10
 * seconds. Each ShowNotify sets the text, replaces the button listeners and restarts one tracked
 * timer coroutine, which opens the panel, waits and then closes it. No closing handler is added to
 * the buttons here, so a click closes the panel early only if the caller's action calls
 * CloseNotify.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationController : MonoBehaviour
{
    #region properties
    public GameObject prefNotify, ContentAllNotify;
    public GameObject panelNotify;
    public Text txtContentNotify;
    public Button btnOK, btnCancel;
    public static NotificationController instance;
    #endregion
    Coroutine corShowNotify;
    void Awake()
    {
        instance = this;
    }
    public void OpenNotify()
    {
        panelNotify.SetActive(true);
    }
    public void CloseNotify()
    {
        panelNotify.SetActive(false);
    }
    /// <summary>
    /// Replaces only btnOK's listeners; btnCancel keeps whatever handlers it already had.
    /// </summary>
    public void ShowNotify(string mess, UnityEngine.Events.UnityAction eventBtnOK)
    {
        txtContentNotify.text
            = mess;
        btnOK.onClick.RemoveAllListeners();
        btnOK.onClick.AddListener(eventBtnOK);
        // Stopping the running timer keeps an older one from hiding the newer notice early.
        if (corShowNotify != null)
            StopCoroutine(corShowNotify);
        corShowNotify = StartCoroutine(IEShowNotify(10));
    }
    public void ShowNotify(string mess, UnityEngine.Events.UnityAction eventBtnOK, UnityEngine.Events.UnityAction eventBtnCancel)
    {
        txtContentNotify.text
            = mess;
        btnOK.onClick.RemoveAllListeners();
        btnOK.onClick.AddListener(eventBtnOK);
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.onClick.AddListener(eventBtnCancel);
        if (corShowNotify != null)
            StopCoroutine(corShowNotify);
        corShowNotify = StartCoroutine(IEShowNotify(10));
    }
    /// <summary>
    /// time is in seconds; both callers pass 10.
    /// </summary>
    IEnumerator IEShowNotify(float time)
    {
        OpenNotify();
        yield return new WaitForSeconds(time);
        CloseNotify();
    }
}
