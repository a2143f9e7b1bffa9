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
    private void Awake()
    {
        instance = this;
    }

    public void ShowToast(string mess)
    {
        StartCoroutine(IEShowToast(mess, 3.0f));
    }
    public void ShowToastGame(string mess)
    {
        StartCoroutine(IEShowToast(mess,3.0f));
    }
    public void ShowToast(string mess,float time)
    {
        StartCoroutine(IEShowToast(mess, time));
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
        txtContent.text = mess;
        OpenToast();
        yield return new WaitForSeconds(time);
        CloseToast();
    }
}
