/*
 * Runs the admin screen for events. OnClickCreateEvent checks the form and sends CreateEvent.
 * LoadAllEvent and ShowAllEvent fetch and rebuild the event list. OnSellectModel fills the detail
 * texts and rebinds the create-code and delete buttons to the chosen event. It also stores
 * eventSellect, which OnClickGetListGirlCodeEvent uses to request that event's codes with
 * GetAllCode, and ShowListCode draws the returned codes. Every request goes out through
 * SmartFoxConnection.SendReadyMsg.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using System;

public class EventMangerAdmin : MonoBehaviour {

    public static EventMangerAdmin instance;

    [Header ("Event game")]
    public TimePicker timePicker;
    public InputField inputNameEvent;
    public InputField inputContentEvent;
    public InputField inputUrlEvent;
    public InputField inputMoneyBonus;

    [Header ("get event")]
    public ModelEvent prefabEvent;
    public Transform parentEvent;

    [Header ("select event")]
    public Text textNameEvent;
    public Text textContentEvent;
    public Text textMoneyEvent;
    public Text textLinkEvent;
    public Text textTimeOut;
    public Button btnCreateGirlCode;
    public Button btnDeleteEvent;
    public ModelEvent eventSellect;
    public GameObject panelEvent;

    [Header ("ListCode")]
    public GameObject prefabItemCode;
    public Transform parentListCode;
    public GameObject panelListCode;

    // Use this for initialization
    void Start () {
        LoadAllEvent ();
        // instance is assigned here, after the list request, so it stays null until this Start has
        // run; ModelEvent.OnClickModelAdmin depends on it.
        instance = this;
    }

    public void OnClickCreateEvent () {

        // All four text fields must be non-empty; any blank one shows an alert and nothing is
        // sent.
        if (inputNameEvent.text.Equals ("") ||
            inputContentEvent.text.Equals ("") ||
            inputUrlEvent.text.Equals ("") ||
            inputMoneyBonus.text.Equals ("")) {
            AlertDialog.Instance.ShowAlerDialog ("Nhập chưa đầy đủ thông tin");
            return;
        }

        // TimeTick is compared in .NET ticks against local DateTime.Now, so an end time that has
        // already passed is rejected.
        if (timePicker.TimeTick < DateTime.Now.Ticks) {
            AlertDialog.Instance.ShowAlerDialog ("Thời gian phải lớn hơn thời gian hiện tại");
            return;
        }

        SFSObject objData = new SFSObject ();
        objData.PutUtfString ("KeyNameEvent", inputNameEvent.text);
        objData.PutUtfString ("KeyContentEvent", inputContentEvent.text);
        objData.PutUtfString ("KeyURLEvent", inputUrlEvent.text);
        // The end time goes out converted by Utility.ConvertTimeCSharetoJava, and ModelEvent shows
        // it back through Utility.ConvertStringTimeJavaToCShare.
        objData.PutLong ("KeyTimeEvent", Utility.ConvertTimeCSharetoJava (timePicker.TimeTick));
        objData.PutInt ("KeyMoneyEvent", int.Parse (inputMoneyBonus.text));

        SmartFoxConnection.SendReadyMsg ("CreateEvent", objData);

    }

    public void LoadAllEvent () {
        SFSObject objData = new SFSObject ();
        SmartFoxConnection.SendReadyMsg ("GetAllEvent", objData);
    }

    public void ShowAllEvent (SFSObject data) {
        // Old rows are removed so the list reflects only the latest reply.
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
            list.Add (mE);
        }

        // Turning on the first item's Toggle leaves one event selected after each refresh.
        if (list.Count > 0) {
            list[0].transform.GetComponent<Toggle> ().isOn = true;
        }

    }

    public void OnSellectModel (ModelEvent _event) {
        eventSellect = _event;
        textNameEvent.text = _event.nameEvent;
        textContentEvent.text = _event.contentEvent;
        textLinkEvent.text = _event.url;
        textMoneyEvent.text = Utility.ConvertMoneyFormat (_event.moneyBonus);

        btnCreateGirlCode.onClick.RemoveAllListeners ();
        // The lambda captures this _event, and RemoveAllListeners above leaves only this one
        // handler on the button.
        btnCreateGirlCode.onClick.AddListener (() => {
            int idEvent = _event.idEvent;
            CreateGirlCode (idEvent);
        });

        btnDeleteEvent.onClick.RemoveAllListeners ();
        // DeleteEvent is sent only from the dialog's callback, so nothing happens unless the admin
        // confirms.
        btnDeleteEvent.onClick.AddListener (delegate {

            AlertDialog.Instance.ShowAlerDialog ("Bạn có muốn xóa event này không?", delegate {
                SFSObject objData = new SFSObject ();
                objData.PutInt ("KeyIdEvent", _event.idEvent);
                SmartFoxConnection.SendReadyMsg ("DeleteEvent", objData);
            });
        });

    }

    public void CreateGirlCode (int idEvent) {
        SFSObject objData = new SFSObject ();
        objData.PutInt ("KeyIdEvent", idEvent);
        SmartFoxConnection.SendReadyMsg ("AdminCreateCode", objData);
    }

    public void OnClickGetListGirlCodeEvent () {
        SFSObject objData = new SFSObject ();
        // eventSellect must already be set by OnSellectModel; the panel opens at once and is
        // filled later by ShowListCode.
        objData.PutInt ("KeyIdEvent", eventSellect.idEvent);
        SmartFoxConnection.SendReadyMsg ("GetAllCode", objData);
        panelListCode.SetActive (true);

    }

    public void ShowListCode (SFSObject data) {

        foreach (Transform child in parentListCode) {
            Destroy (child.gameObject);
        }

        ISFSArray array = data.GetSFSArray ("KeyListCodeEvent");

        // Each SetParent appends a row, so walking the array from the end puts the last entry at
        // the top: entries A, B, C show as C, B, A.
        for (int i = array.Count - 1; i >= 0; i--) {
            ISFSObject objItem = array.GetSFSObject (i);

            string codeEvent = objItem.GetUtfString ("KeyCodeEvent");
            int idUser = objItem.GetInt ("IdUser");

            GameObject objCode = Instantiate (prefabItemCode);

            // The item prefab needs a child named TextCode holding an InputField and a child named
            // TextIdUserGiven holding a Text, because Find looks them up by name.
            objCode.transform.Find ("TextCode").GetComponent<InputField> ().text = codeEvent;
            objCode.transform.Find ("TextIdUserGiven").GetComponent<Text> ().text = idUser.ToString ();
            objCode.SetActive (true);
            objCode.transform.SetParent (parentListCode);
        }

    }
}
