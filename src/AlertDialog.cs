/*
 * Runs a scene-wide modal dialog and a floating in-game alert. Awake publishes the component
 * through the static Instance and hides the panel. The ShowAlerDialog overloads, ShowDisconect and
 * DalyBonus each set the title and content, choose which of OK and Cancel are visible, replace
 * those buttons' runtime listeners and open the panel and cover through IsOpen. Each closing
 * handler they add runs after the caller's delegate. The phom messages take a separate path: a
 * prefab is spawned, floats upward and is destroyed two seconds later, whatever the modal panel is
 * doing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AlertDialog:MonoBehaviour
{
    #region properties

    /// <summary>
    /// Set by Awake and read through Instance. If more than one AlertDialog wakes, the last one
    /// wins. The field is null for any caller that reads it before an Awake has run.
    /// </summary>
    private static AlertDialog instance;

    //Popup cover
    public Button popupCover;
    public GameObject panelAlerDialog;
    public Text txtContent;
    public Text txtTitle;
    public Button BtnOK;
    public Button BtnCancel;
    /// <summary>
    /// Instantiated once per floating alert. Its first child must carry a Text, because
    /// EffectShowAlertGame writes the message there.
    /// </summary>
    public GameObject prefabAlertGame;
    /// <summary>
    /// Fixed message texts. FIRST_HIT and the next four go to the modal dialog through the
    /// one-string ShowAlerDialog; the PHOM_ ones go to the floating alert through ShowAlertInGame.
    /// </summary>
    private const string FIRST_HIT     = "Bạn là người đánh trước!!!";
    
    private const string START_NOT_READY        = "Vui lòng chờ đối thủ!!!";
    private const string NOT_ENOUGE_MONEY        = "Bạn không đủ tiền!!!";
    private const string CANNOT_HIT_CARD         = "Vui lòng chọn quân bài khác!!!";
    private const string CANNOT_KICK             = "Không thể kick người chơi khi game đang bắt đầu!!!";
    
    private const string PHOM_CANNOT_CREATE_PHOM = "Không thể tạo phỏm!!!";
    private const string PHOM_CANNOT_SHOW_PHOM   = "Vui lòng tạo phỏm!!!";
    private const string PHOM_CANNOT_CATCH_CARD  = "Không thể ăn bài!!!";
    private const string PHOM_CANNOT_SEND_CARD   = "Không thể gửi bài!!!";


    /// <summary>
    /// Backing field. Only the IsOpen setter keeps it in step with the active state of both the
    /// panel and the cover.
    /// </summary>
    private bool isOpen;
    public static AlertDialog Instance
    {
        get { return instance; }
    }
    #endregion
    void Awake()
    {
        instance = this;
        // Hides only the panel; the cover keeps its scene state until IsOpen is first assigned.
        panelAlerDialog.SetActive(false);
    }

    public void ALertFirstHit()
    {
        this.ShowAlerDialog(FIRST_HIT);
    }
    public void AlertCannotHitCard()
    {
        this.ShowAlerDialog(CANNOT_HIT_CARD);
    }

    public void AlertNotEnoughMoney()
    {
        this.ShowAlerDialog(NOT_ENOUGE_MONEY);
    }

    public void AlertNotReady()
    {
        this.ShowAlerDialog(START_NOT_READY);
    }

    /// <summary>
    /// Each call starts its own coroutine with no handle kept. Several alerts can be on screen at
    /// once, each with its own two-second life.
    /// </summary>
    public void ShowAlertInGame(string _mess)
    {
        StartCoroutine(EffectShowAlertGame(_mess));
    }

    public void AlertCannotCreatePhom()
    {
        ShowAlertInGame(PHOM_CANNOT_CREATE_PHOM);
    }
    
    public void AlertCannotCatchCard()
    {
        ShowAlertInGame(PHOM_CANNOT_CATCH_CARD);
    }
    
    public void AlertCannotSendCard()
    {
        ShowAlertInGame(PHOM_CANNOT_SEND_CARD);
    }

    public void AlertCannotShowPhom()
    {
        ShowAlertInGame(PHOM_CANNOT_SHOW_PHOM);
    }

    /// <summary>
    /// Spawns at the world origin, then reparents to this object and resets local scale and
    /// position so the alert starts 250 units below the parent's centre. iTween then moves it in
    /// local space to y = 100 over 1 second, a 350-unit rise. The object is destroyed 2 seconds
    /// after creation, so it rests at the top for about one second.
    /// </summary>
    public IEnumerator EffectShowAlertGame(string _mess)
    {
        GameObject alert = Instantiate(prefabAlertGame.gameObject, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        alert.transform.parent = transform;
        // Reparenting through transform.parent keeps world scale, so the local scale is forced
        // back to 1.
        alert.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        alert.GetComponent<RectTransform>().localPosition = new Vector3(0, -250, 0);
        alert.transform.GetChild(0).GetComponent<Text>().text = _mess;
        iTween.MoveTo(alert, iTween.Hash("x", 0, "y", 100, "time", 1, "islocal", true));
        yield return new WaitForSeconds(2.0f);
        Destroy(alert);
    }

    /// <summary>
    /// Assigning true shows the panel and cover, assigning false hides both; repeating the same
    /// value just applies it again.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return this.isOpen;
        }

        set
        {
            this.isOpen = value;
            if (this.isOpen)
            {
                panelAlerDialog.SetActive(true);
                popupCover.gameObject.SetActive(true);
            }
            else
            {
                panelAlerDialog.SetActive(false);
                popupCover.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows a title and content with only Cancel visible, which just closes. It also clears the
    /// loading indicator, which no other overload here does.
    /// </summary>
    public void ShowAlerDialog(string _title, string _content)
    {
        IsOpen = true;
        LoadingController.Instance.IsLoading = false;
        txtContent.text = _content;
        txtTitle.text = _title;
        this.BtnOK.gameObject.SetActive(false);
        this.BtnCancel.gameObject.SetActive(true);
        // Drops runtime listeners from earlier calls so they don't fire again. BtnOK's listeners
        // are left as they are, but the button is hidden.
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }

    /// <summary>
    /// Same as the title overload, but with the fixed default title and without touching
    /// LoadingController.
    /// </summary>
    public void ShowAlerDialog(string _content)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = "Thông báo";
        this.BtnOK.gameObject.SetActive(false);
        BtnCancel.gameObject.SetActive(true);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });    
    }

    /// <summary>
    /// Both buttons are shown and each gets the caller's delegate before its closing handler. The
    /// delegate therefore runs while the dialog is still open, and the dialog closes right after.
    /// </summary>
    public void ShowAlerDialog(string _title, string _content, UnityEngine.Events.UnityAction deligateBtnOK, UnityEngine.Events.UnityAction deligateBtnCancel)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = _title;
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(true);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnCancel.onClick.AddListener(deligateBtnCancel);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }

    /// <summary>
    /// Same as the four-argument overload but with the default title.
    /// </summary>
    public void ShowAlerDialog(string _content, UnityEngine.Events.UnityAction deligateBtnOK, UnityEngine.Events.UnityAction deligateBtnCancel)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = "Thông báo";
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(true);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnCancel.onClick.AddListener(deligateBtnCancel);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }
    /// <summary>
    /// Cancel is visible but only closes the dialog; OK runs deligateBtnOK and then closes.
    /// </summary>
    public void ShowAlerDialog(string _title, string _content, UnityEngine.Events.UnityAction deligateBtnOK)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = _title;
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(true);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }

    /// <summary>
    /// Same as the three-argument title overload but with the default title.
    /// </summary>
    public void ShowAlerDialog(string _content, UnityEngine.Events.UnityAction deligateBtnOK)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = "Thông báo";
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(true);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }

    /// <summary>
    /// Only OK is visible. It runs deligateBtnOK and then closes the dialog.
    /// </summary>
    public void ShowDisconect(string _title, string _content, UnityEngine.Events.UnityAction deligateBtnOK)
    {
        IsOpen = true;
        txtContent.text = _content;
        txtTitle.text = _title;
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(false);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
        this.BtnCancel.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }
    /// <summary>
    /// Single-button dialog with a fixed title. Cancel is hidden and its listeners are cleared, and
    /// no new Cancel handler is added.
    /// </summary>
    public void DalyBonus(string content,UnityEngine.Events.UnityAction deligateBtnOK)
    {
        IsOpen = true;
        txtContent.text = content;
        txtTitle.text = "Tặng thưởng hằng ngày";
        this.BtnOK.gameObject.SetActive(true);
        this.BtnCancel.gameObject.SetActive(false);
        this.BtnCancel.onClick.RemoveAllListeners();
        this.BtnOK.onClick.RemoveAllListeners();
        this.BtnOK.onClick.AddListener(deligateBtnOK);
        this.BtnOK.onClick.AddListener(() =>
        {
            IsOpen = false;
        });
    }
}
