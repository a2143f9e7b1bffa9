/*
 * Opens a new SmartFox connection and stores it in the shared SmartFoxConnection.Connection. Once
 * the connection is made, it sends a login request with the login type and user name. A failed
 * connect and a login error both go through ShowError, which tears the connection down. Events
 * only arrive while SmartFoxConnection's Update pumps them, and that happens only while Connection
 * is set and the current scene is not GamePlay.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

/// <summary>
/// Connects to the game server and logs in (type 1 device, 2 Facebook); on success fills Global and opens Home.
/// </summary>
public class SFSConnection : MonoBehaviour
{
    public static SFSConnection instance;

    void Awake()
    {
        instance = this;
    }

    public void Login(string idLogin, int typeLogin, string nameUser)
    {
        LoadingController.Instance.IsLoading = true;
        // Each call builds a new connection and overwrites the shared one before connecting;
        // without this assignment IsInitialized stays false and none of the listeners below would
        // ever be pumped.
        SmartFox connection = new SmartFox();
        SmartFoxConnection.Connection = connection;
        connection.AddEventListener(SFSEvent.CONNECTION, (BaseEvent evt) =>
        {
            if ((bool)evt.Params["success"])
            {
                SFSObject dataLogin = new SFSObject();
                dataLogin.PutInt("type", typeLogin);
                dataLogin.PutUtfString("name", nameUser);
                // The password is empty; the login type and name travel in the data object.
                connection.Send(new LoginRequest(idLogin, "", GameServer.Zone, dataLogin));
            }
            else
            {
                ShowError(connection, GlobalGame.messErroConect);
            }
        });
        connection.AddEventListener(SFSEvent.LOGIN, OnLogin);
        connection.AddEventListener(SFSEvent.LOGIN_ERROR, (BaseEvent evt) =>
        {
            ShowError(connection, (string)evt.Params["errorMessage"]);
        });
        connection.Connect(new ConfigData { Host = GameServer.Host, Port = GameServer.Port, Zone = GameServer.Zone });
    }

    /// <summary>
    /// Removing the listeners before disconnecting stops this connection's handlers from answering
    /// again. Nulling the shared Connection makes IsInitialized false, so SmartFoxConnection stops
    /// pumping it and a later Login starts fresh.
    /// </summary>
    void ShowError(SmartFox connection, string message)
    {
        connection.RemoveAllEventListeners();
        connection.Disconnect();
        SmartFoxConnection.Connection = null;
        LoadingController.Instance.IsLoading = false;
        AlertDialog.Instance.ShowAlerDialog(message);
    }

    void OnLogin(BaseEvent evt)
    {
        // The server's login reply carries the user fields in its "data" object, read here by key.
        SFSObject data = evt.Params["data"] as SFSObject;
        Global.userLogin.IdUser = data.GetInt("IdUser");
        Global.userLogin.UserName = data.GetUtfString("UserName");
        Global.userLogin.Money = data.GetLong("Money");
        Global.userLogin.UrlAvatar = data.GetUtfString("UrlAvatar");
        Global.userLogin.NumAds = data.GetInt("NumAds");
        Global.moneyDailyBonus = data.GetLong("MoneyDailyBonus");
        Global.loginCountConsecutive = data.GetInt("LoginCountConsecutive");
        Global.isActiveGetCard = data.GetBool("IsActiveGetCard");
        // Home adds its own listeners; the login ones must not answer there.
        SmartFoxConnection.Connection.RemoveAllEventListeners();
        Scenes.LoadSeneceHome();
    }
}
