/*
 * Builds the player-side event list and detail panel. Start asks the server for every event with
 * GetAllEvent, and ShowAllEvent rebuilds the list from the reply, one ModelEvent per entry under
 * parentEvent. Clicking an item reaches OnSellectModel through the static instance. It fills the
 * detail panel and rebinds the send and find buttons, so both act on the event selected last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class EventManager : MonoBehaviour {

    public static EventManager instance;

    [Header("get event")]
    public ModelEvent prefabEvent;
    public Transform parentEvent;
    public GameObject btnEvent;

    [Header("User send event")]
    public InputField inputGirlCode;

    [Header("select event")]
    public Text textNameEvent;
    public Text textContentEvent;
    public Button btnUserSendCode;
    public Button btnUserFindCode;
    public GameObject panelEvent;

    public ModelEvent eventSellect;

    private void Awake () {
        // Set in Awake so that ModelEvent items calling OnClickModel find this manager before any
        // Start runs.
        instance = this;
    }
    // Use this for initialization
    void Start () {
        LoadAllEvent ();
    }

    public void LoadAllEvent () {
        SFSObject objData = new SFSObject ();
        SmartFoxConnection.SendReadyMsg ("GetAllEvent", objData);
    }

    public void ShowAllEvent (SFSObject data) {
        // Destroy is deferred to the end of the frame, so the old items stay in the hierarchy
        // until then.
        foreach (Transform child in parentEvent) {
            Destroy (child.gameObject);
        }

        ISFSArray array = data.GetSFSArray ("KeyAllEvent");

        List<ModelEvent> list = new List<ModelEvent> ();

        foreach (SFSObject item in array) {

            ModelEvent mE = Instantiate (prefabEvent);
            mE.transform.SetParent (parentEvent);
            mE.gameObject.SetActive (true);
            mE.SetDataModel (item);
            mE.transform.localScale = new Vector3 (1, 1, 1);
            list.Add (mE);
        }

        // The event button is shown only when the reply holds at least one event.
        btnEvent.SetActive (array.Count > 0);
        if (list.Count > 0) {
            // Switching on the first item's Toggle makes the list start with that entry selected.
            list[0].transform.GetComponent<Toggle> ().isOn = true;
        }

    }

    public void OnSellectModel (ModelEvent _event) {
        panelEvent.SetActive (true);
        eventSellect = _event;
        textNameEvent.text = _event.nameEvent;
        textContentEvent.text = _event.contentEvent + "\n";

        // Listeners are cleared first; otherwise each selection would add another handler, and one
        // click would send codes for several events.
        btnUserSendCode.onClick.RemoveAllListeners ();
        btnUserSendCode.onClick.AddListener (() => {

            SFSObject objData = new SFSObject ();
            objData.PutInt ("KeyIdEvent", _event.idEvent);
            // The code text is read when the button is clicked, not when the event was selected.
            objData.PutUtfString ("KeyCodeEvent", inputGirlCode.text);
            objData.PutInt ("IdUser", Global.userLogin.IdUser);
            SmartFoxConnection.SendReadyMsg ("UserPutCode", objData);
        });

        btnUserFindCode.onClick.RemoveAllListeners ();
        btnUserFindCode.onClick.AddListener (() => {
            Application.OpenURL (_event.url);
        });

    }

}
