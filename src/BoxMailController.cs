/*
 * Keeps the client's mailbox in step with the server and shows it. Server extension responses
 * reach OnExtensionResponse: a GetMail reply rebuilds the rows under parentListMail from the Data
 * array, and a NewMail push plays a sound and asks for the whole list again. ReadMail is reached
 * from each row's click. It fills the reading panel, binds the delete button to that mail, and on
 * a first read lowers the unread count and tells the server. Every change to the unread count goes
 * through NumMailUnread, which fires eventNumMailUnread.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoxMailController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so ItemMail can reach this controller from its click handler.
    /// </summary>
    public static BoxMailController instance;
    public GameObject panelMail;

    public Button btnDeleteMail;
    public Text textTitleMail;
    public Text textContentMail;

    List<ItemMail> listMail;
    public Transform parentListMail;
    [Header("prefab")]
    public ItemMail prefabItemMail;

    int numMailUnRead;
    /// <summary>
    /// The setter raises eventNumMailUnread on every assignment, even one that leaves the value
    /// unchanged. Listeners therefore refresh both after a full reload and after each decrement in
    /// ReadMail.
    /// </summary>
    public int NumMailUnread
    {
        get { return numMailUnRead; }
        set
        {
            numMailUnRead = value;
            eventNumMailUnread.Invoke();
        }
    }

    public UnityEvent eventNumMailUnread;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The listener is attached only if the connection is already up when Start runs.
        if (SmartFoxConnection.IsInitialized && SmartFoxConnection.Connection.IsConnected)
        {
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    void OnDestroy()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    /// <summary>
    /// Every extension response reaches this handler, so it filters by the cmd string and ignores
    /// other commands.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = evt.Params["cmd"] as string;
        Debug.Log("mail cmd = " + cmd);
        SFSObject data = evt.Params["params"] as SFSObject;
        if (cmd == "GetMail")
        {
            DataGetMail(data);
        }
        else if (cmd == "NewMail")
        {
            NewMail(data);
        }
    }

    /// <summary>
    /// The pushed data is not read here; the full list is fetched again, and DataGetMail replaces
    /// what is shown.
    /// </summary>
    public void NewMail(SFSObject _data)
    {
        // play sound
        SoundManager.Instance.PlayAudioMail();
        // Request info mail
        GetMail();
    }

    public void GetMail()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("IdUser", Global.userLogin.IdUser);
        SmartFoxConnection.SendReadyMsg("GetMail", obj);
    }

    public void DataGetMail(SFSObject dataObj)
    {
        Debug.Log("get mail");
        listMail = new List<ItemMail>();
        int num = 0;
        // Destroy takes effect at the end of the frame, so the old rows disappear while the new
        // rows are added in this call.
        foreach (Transform _child in parentListMail)
        {
            Destroy(_child.gameObject);
        }

        listMail = new List<ItemMail>();
        foreach (ISFSObject obj in dataObj.GetSFSArray("Data"))
        {
            ItemMail itemMail = Instantiate(prefabItemMail);
            itemMail.transform.parent = parentListMail;
            itemMail.gameObject.transform.localScale = new Vector3(1, 1, 1);
            // Subtracting z zeroes the local depth and keeps x and y, since assigning parent kept
            // the prefab's world position.
            itemMail.gameObject.transform.localPosition -= new Vector3(0, 0, itemMail.gameObject.transform.localPosition.z);
            itemMail.gameObject.SetActive(true);
            itemMail.MailId = obj.GetInt("id_mail");
            itemMail.MailTitle = obj.GetUtfString("title");
            itemMail.Content = obj.GetUtfString("content");
            // Any nonzero status counts as read; for example, rows with statuses 0, 1, 0 leave num
            // at 2.
            itemMail.IsRead = (obj.GetInt("status_mail") != 0);
            itemMail.NameUserSend = obj.GetUtfString("name_user_send");
            itemMail.IsAdmin = (obj.GetInt("is_admin") == 1);
            itemMail.MailDate = Utility.ConvertStringTimeJavaToCShare(obj.GetLong("time_send_mail"));

            if (!itemMail.IsRead)
            {
                num++;
            }
        }
        // Assigned once after the loop, so the event fires a single time per reload.
        NumMailUnread = num;
    }

    public void OpenPanelMail()
    {
        panelMail.SetActive(true);
    }

    public void ClosePanelMail()
    {
        panelMail.SetActive(false);
    }

    public void ReadMail(ItemMail mail)
    {
        textTitleMail.text = mail.MailTitle;
        textContentMail.text = mail.Content;

            btnDeleteMail.gameObject.SetActive(true);
            // Clearing first leaves only the handler for the mail now open, so earlier mails'
            // delete actions do not stack.
            btnDeleteMail.onClick.RemoveAllListeners();
            int idMail = mail.MailId;
            // These locals bind the confirmation callback to this particular mail and its id.
            ItemMail _mail = mail;
            btnDeleteMail.onClick.AddListener(delegate
            {
                AlertDialog.Instance.ShowAlerDialog("Xóa thư", "Bạn có muốn xóa thư này không?", () =>
                {
                    btnDeleteMail.gameObject.SetActive(false);
                    textTitleMail.text = "";
                    textContentMail.text = "";
                    SFSObject sendObj = new SFSObject();
                    sendObj.PutInt("IdMail", idMail);
                    SmartFoxConnection.SendReadyMsg("DeleteMail", sendObj);
                    Destroy(_mail.gameObject);
                });
            });

        // Only the first read of an unread mail lowers the counter and notifies the server;
        // reopening a read mail skips this block.
        if (!mail.IsRead)
        {
            NumMailUnread--;
            mail.IsRead = true;
            SFSObject sendObj = new SFSObject();
            sendObj.PutInt("IdMail", mail.MailId);
            SmartFoxConnection.SendReadyMsg("ReadMail", sendObj);
        }
    }

}
