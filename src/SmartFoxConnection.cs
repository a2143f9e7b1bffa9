using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// Keeps the one server connection across scenes. Its component pumps the connection's events in the Login and
/// Home scenes; the game scene's GameManager pumps them itself.
/// </summary>
public class SmartFoxConnection : MonoBehaviour
{
    public static SmartFox Connection;
    // The room data of PlayerJoinRoom, handed from Home to the game scene.
    public static SFSObject PersistentData;

    public static bool IsInitialized
    {
        get { return Connection != null; }
    }

    public static void SendReadyMsg(string cmd, ISFSObject data)
    {
        if (IsInitialized)
        {
            Connection.Send(new ExtensionRequest(cmd, data));
        }
    }

    public static void Logout()
    {
        if (IsInitialized)
        {
            SmartFox connection = Connection;
            Connection = null;
            connection.RemoveAllEventListeners();
            connection.Send(new LogoutRequest());
            connection.Disconnect();
        }
    }

    void Update()
    {
        if (IsInitialized && Scenes.CURRENTSCENE != "GamePlay")
        {
            Connection.ProcessEvents();
        }
    }
}
