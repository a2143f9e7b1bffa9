/*
 * Shows a text message in a panel for a set time, 3 seconds by default, then hides it. Only one
 * timer is tracked: a new message stops the previous coroutine and restarts the countdown with the
 * new text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    #region properties
    public Image imgBackGroundToast;
    public Text txtContent;
    public GameObject panelToast;
    public static Toast instance;
    #endregion
    Coroutine corShowToast;
    private void Awake()
    {
        instance = this;
    }

    public void ShowToast(string mess)
    {
        ShowToast(mess, 3.0f);
    }
    /// <summary>
    /// Behaves exactly like ShowToast(mess).
    /// </summary>
    public void ShowToastGame(string mess)
    {
        ShowToast(mess,3.0f);
    }
    public void ShowToast(string mess,float time)
    {
        // Stopping the running timer keeps an older one from hiding the newer message early.
        if (corShowToast != null)
            StopCoroutine(corShowToast);
        corShowToast = StartCoroutine(IEShowToast(mess, time));
    }
    void OpenToast()
    {
        panelToast.SetActive(true);
    }
    void CloseToast()
    {
        panelToast.SetActive(false);
    }
    IEnumerator IEShowToast(string mess, float time)
    {
        // The text is written before the panel opens, so the panel never appears showing the
        // previous message.
        txtContent.text = mess;
        OpenToast();
        yield return new WaitForSeconds(time);
        CloseToast();
    }
}
