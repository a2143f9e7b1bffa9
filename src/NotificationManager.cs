/*
 * Listens for extension responses on the shared SmartFox connection and routes each one by its
 * "cmd" string to the alert dialog, the top banner, the in-app purchase manager or the home
 * screen. The listener is added in Start, or later through AddConnect, only if the connection is
 * already initialized and connected at that moment. It is removed on destroy.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class NotificationManager : MonoBehaviour
{
    #region properties
    public AlertDialog alertDialog;
    public Toast toast;
    public NotificationController notify;
    #endregion
    private SmartFox sfConnectObj;
    void OnDestroy()
    {
        // The IsInitialized guard keeps destruction from touching Connection when no connection
        // was ever set up.
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }
    public void AddConnect()
    {
        ConectSFS();
    }
    void Start()
    {
        ConectSFS();
    }
    void ConectSFS()
    {
        // If the connection is not ready yet, nothing is registered and there is no retry; a later
        // AddConnect call is the way to register.
        if (SmartFoxConnection.IsInitialized && SmartFoxConnection.Connection.IsConnected)
        {
            Debug.Log(">>>>>>>>>>>");
            sfConnectObj = SmartFoxConnection.Connection;
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }
    /// <summary>
    /// NOTIFICATION MANGER 
    /// </summary>
    /// <param name="evt"></param>
    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = evt.Params["cmd"] as string;
        Debug.Log("Notifitication cmd = "+ cmd);
        // The "as" cast gives null when params is not an SFSObject, and each branch below reads
        // from dataObj directly.
        SFSObject dataObj = evt.Params["params"] as SFSObject;
        // Quan ly notification
        if (cmd == "AddFriend")
        {
            string idUser = dataObj.GetUtfString("IdUser");
            string nameUser = dataObj.GetUtfString("NameUser");
            string mess = "<color=yellow>" + nameUser + "</color>" + "muốn kết bạn! ";
        }
        else if (cmd == "SendNotifycation")
        {
            string title = dataObj.GetUtfString("TitleMessage");
            string noti = dataObj.GetUtfString("Messager");
            int typeNotify = dataObj.GetInt("TypeNotify");
            // Type 1 adds an OK action that closes the dialog and opens the purchase screen. Types
            // 0, 2 and 3 show a plain dialog, and any other value shows nothing.
            if (typeNotify == 0)
            {
                alertDialog.ShowAlerDialog(title, noti);
            }
            else if (typeNotify == 1)
            {
                alertDialog.ShowAlerDialog(title, noti, () => {
                    Debug.Log("hết tiền");
                    // The dialog is closed before Purchase opens, so the purchase screen is not
                    // covered by it.
                    alertDialog.IsOpen = false;
                    Purchase.Instance.Open();
                });
            }else if(typeNotify == 2)
            {
                alertDialog.ShowAlerDialog(title, noti);
            }
            else if (typeNotify == 3)
            {
                alertDialog.ShowAlerDialog(title, noti);
            }
        }
        else if (cmd == "SendNotifyTop")
        {
            TopNotify.instance.AddNotify(dataObj);
        }
        else if(cmd == "CreateIAP")
        {
            IAPManager.instance.SendIAPSuccess(dataObj);
        }
        else if (cmd == "CharngingCard")
        {
            // The new balance is applied only while the Home scene is current; in other scenes
            // this response has no effect.
            if (Scenes.CURRENTSCENE.Equals("Home"))
            {
                long money = dataObj.GetLong("money_user");
                HomeController.instance.EffectAddMoney(money);
            }
        }
    }
}
