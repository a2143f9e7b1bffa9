/*
 * Holds one event's data read from a server SFSObject and passes clicks on its list item to the
 * player or admin manager through their static instances.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class ModelEvent : MonoBehaviour {

    public int idEvent;
    public string nameEvent;
    public string contentEvent;
    public string url;
    public int moneyBonus;
    public long timeOut;

    [Header ("Item event")]
    public Text textNameEvent;
    public Text textDateEnd;
    public InputField inputCode;
    public Text textContentCode;

    /// <summary>
    /// Reads the fields by the same keys the admin screen sends in CreateEvent, then shows only the
    /// name and the end time converted from the server's Java time.
    /// </summary>
    public void SetDataModel (ISFSObject data) {
        idEvent = data.GetInt ("KeyIdEvent");
        nameEvent = data.GetUtfString ("KeyNameEvent");
        contentEvent = data.GetUtfString ("KeyContentEvent");
        url = data.GetUtfString ("KeyURLEvent");
        moneyBonus = data.GetInt ("KeyMoneyEvent");
        timeOut = data.GetLong ("KeyTimeEvent");

        textNameEvent.text = nameEvent;
        textDateEnd.text = Utility.ConvertStringTimeJavaToCShare (timeOut);
    }

    public void SendGirlCode () {
        SFSObject objData = new SFSObject ();
    }

    public void OnClickModel () {
        EventManager.instance.OnSellectModel (this);
    }
    public void OnClickModelAdmin () {
        EventMangerAdmin.instance.OnSellectModel (this);
    }

}
