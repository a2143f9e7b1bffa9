/*
 * Holds one mail row's data and mirrors it on screen. The title, date and sender setters write
 * their Text fields, and IsRead recolors the row's Image. Clicking the row hands the row itself to
 * BoxMailController.instance.ReadMail.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMail : MonoBehaviour
{
    int mailId;
    string mailTitle;
    bool isRead;
    string mailDate;
    string content;
    string nameUserSend;
    bool isAdmin;
    [Header("Value mail")]
    public Text textTitleMail, textDate, textNameUserSend;

    /// <summary>
    /// Content is not drawn in the row; ReadMail shows it in the reading panel.
    /// </summary>
    public string Content { get; set; }
    public string NameUserSend {
        get { return nameUserSend; }
        set
        {
            nameUserSend = value;
            textNameUserSend.text = value;
        }
    }
    public bool IsAdmin { get; set; }
    
    public int MailId {
        get { return mailId; }
        set { mailId = value; }
    }
    public string MailTitle {
        get { return mailTitle; }
        set
        {
            mailTitle = value;
            textTitleMail.text = value;
        }
    }
    public string MailDate {
        get { return mailDate; }
        set
        {
            mailDate = value;
            textDate.text = value;
        }
    }
    public bool IsRead {
        get { return isRead; }
        set
        {
            isRead = value;
            // Read rows are opaque white, and unread rows are mid-grey at about half opacity (127
            // of 255). The row's GameObject must carry an Image.
            if (IsRead)
            {
                GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                GetComponent<Image>().color = new Color32(127, 127, 127, 127);
            }
        }
    }

    public void OnClickReadMail()
    {
        BoxMailController.instance.ReadMail(this);
    }

}
