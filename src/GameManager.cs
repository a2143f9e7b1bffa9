/*
 * Runs the game scene. It reads the room snapshot left in SmartFoxConnection.PersistentData, seats
 * the players, sets the map background, and subscribes to SmartFox events, pumping their queue
 * each frame. Each extension response is handed, together with this manager, to
 * SFSResponse.ExcuteCMD, and the public Event methods take the same kind of SFSObject payloads to
 * create fish, fire bullets, credit catches, change guns and drive the boss panel through
 * InForBoss. listFish is the registry of live fish shared with Fish. players is indexed by each
 * player's server order, and myOrder marks the local seat.
 */
using DG.Tweening;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one other classes reach.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Index into players for the local user, taken from MyOrder in the snapshot.
    /// </summary>
    int myOrder;

    public Sprite[] sprMaps;
    public Image imgBackround;

    // Inforarion Map
    public Transform tfParentFish;
    public List<Fish> listFish;
    /// <summary>
    /// Indexed by the server's OrderUser, so the array needs a slot for every order the server can
    /// send.
    /// </summary>
    public Player[] players;

    SmartFox sfConnectObj;
    public bool isStartGame;
    bool isRun = true;
    /// <summary>
    /// Clears the shared connection's listeners so that handlers from the previous scene stop
    /// firing; Start then registers this scene's handlers through CreateSFS. Without a snapshot,
    /// the scene goes back to login.
    /// </summary>
    void Awake()
    {
        instance = this;
        if (SmartFoxConnection.PersistentData == null)
        {
            Scenes.LoadSeneceLogin();
        }
        Debug.Log("RemoveAllEventListeners");
        SmartFoxConnection.Connection.RemoveAllEventListeners();
    }

    void Start()
    {
        isRun = true;
        listFish = new List<Fish>();
        if (SmartFoxConnection.PersistentData != null)
        {
            // InitGame runs before CreateSFS, so seating finishes before any server event can
            // reach these handlers.
            InitGame(SmartFoxConnection.PersistentData);
            CreateSFS();
        }    
        else
        {
            Scenes.LoadSeneceLogin();
        }
        
    }

    void OnApplicationPause(bool pause)
    {
        isRun = !pause;
    }

    void Update()
    {
        if (sfConnectObj != null)
        {
            // The SmartFox client queues incoming events until ProcessEvents is called, so every
            // handler below runs here, on the main thread.
            sfConnectObj.ProcessEvents();
        }

        if (Aquarium.isBeach)
        {
            // The mouse is projected at depth 4.5 so that the local player's gun turns toward the
            // world point under the cursor.
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 4.5f));
            players[myOrder].SetOriented(mousePosition);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LeaveRoom();
        }
    }
    public void LeaveRoom()
    {
        // Tells the server first, then drops the listeners so no further event reaches this scene,
        // then loads home.
        SFSResponse.LeaveRoom();
        UnregisterSFSSceneCallbacks();
        Scenes.LoadSeneceHome();
    }
    public int MyOrder
    {
        get
        {
            return myOrder;
        }
        set
        {
            myOrder = value;
        }
    }

    public Player MyPlayer()
    {
        return players[myOrder];
    }
    private void CreateSFS()
    {

        if (SmartFoxConnection.IsInitialized)
        {
            // This reference is what Update pumps; if the connection is not initialized, no
            // listener is added and no events are processed.
            sfConnectObj = SmartFoxConnection.Connection;
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.OBJECT_MESSAGE, OnObjectMesssage);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.CONNECTION_RESUME, OnReconnectionResum);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.CONNECTION_RETRY, OnReconnectionRetry);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
        }
    }



    private void InitGame(SFSObject _sfsParams)
    {
        // isStartGame stays false while the players in the snapshot are being seated.
        isStartGame = false;
        MyOrder = _sfsParams.GetInt("MyOrder");
        SetInforGame(_sfsParams);

        foreach (SFSObject objPlayer in _sfsParams.GetSFSArray("Players"))
        {
            EventPlayerJoinRoom(objPlayer);
        }
        isStartGame = true;
        // id_map indexes sprMaps directly.
        imgBackround.sprite = sprMaps[_sfsParams.GetInt("id_map")];
    }

    public void SetInforGame(SFSObject _params)
    {
    }
    /// Create Extension
    #region Create Extension Command
    private void OnExtensionResponse(BaseEvent evt)
    {
        //get Params
        string cmd = evt.Params["cmd"] as string;
        // cmd picks the action and params carries its data.
        SFSResponse.ExcuteCMD(evt.Params["params"] as SFSObject, cmd, this);
    }

    #endregion

    private void OnPingPong(BaseEvent evt)
    {
        Debug.Log("Ping pong");
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("RemoveAllEventListeners");
        Debug.Log("Connection was lost, Reason: " + (string)evt.Params["reason"]);
        // Drops every listener and clears the shared connection before showing the dialog, whose
        // button returns to login.
        SmartFoxConnection.Connection.RemoveAllEventListeners();
        SmartFoxConnection.Connection = null;
        AlertDialog.Instance.ShowDisconect("Mất kết nối", "Bạn bị mất kết nối", () =>
        {
            Scenes.LoadSeneceLogin();
        });
    }

    private void OnReconnectionResum(BaseEvent evt)
    {
        Debug.Log("reconnect resum");
    }

    private void OnReconnectionRetry(BaseEvent evt)
    {
        Debug.Log("reconnect retry");
    }

    private void OnObjectMesssage(BaseEvent evt)
    {
        Debug.Log("OnObjectMesssage");
    }

    private void UnregisterSFSSceneCallbacks()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            Debug.Log("RemoveAllEventListeners");
            SmartFoxConnection.Connection.RemoveAllEventListeners();
        }
    }
    private void OnDestroy()
    {
        UnregisterSFSSceneCallbacks();
    }

    public void FireFish()
    {
        Debug.Log(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 4.5f)));
    }

    public void OnAquarium()
    {
        // Sends the cursor's world point and the local gun type to the server; no bullet is
        // spawned here, because EventPlayerBuller spawns bullets from server data.
        SFSResponse.PlayerBullet(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 4.5f)), players[MyOrder].gunPlayer.TypeGun);
             
    }

    /// <summary>
    /// Linear search; returns null when no live fish has that id, for example after it finished its
    /// path.
    /// </summary>
    public Fish GetFish(int idFish)
    {
        foreach (Fish fish in listFish)
        {
            if (fish.idFish == idFish)
            {
                return fish;
            }
        }
        return null;
    }

    public void RemoveFish(int idFish)
    {
        foreach (Fish fish in listFish)
        {
            if (fish.idFish == idFish)
            {
                // The break is required, because Remove changes the list, and continuing the
                // foreach would throw on the next step. An unknown id does nothing.
                Destroy(fish.gameObject);
                listFish.Remove(fish);
                break;
            }
        }
    }

    public void EventPlayerJoinRoom(SFSObject data)
    {

        int orderUser = data.GetInt("OrderUser");
        // The second argument tells the seat whether it belongs to the local user.
        players[orderUser].PlayerJoinRoom(data, MyOrder == orderUser);
    }

    public void EventPlayerLeaveRoom(SFSObject data)
    {
        int orderUser = data.GetInt("OrderUser");
        players[orderUser].PlayerLeaveRoom(data);
    }

    public void EventCreateFish(SFSObject data)
    {
        int typeFish = data.GetInt("TypeFish");
        Fish fish = Instantiate(GlobalGame.instance.GetFish(typeFish));
        fish.gameObject.SetActive(true);
        fish.transform.parent = tfParentFish;
        fish.SetData(data);
        listFish.Add(fish);
    }

    public void EventPlayerBuller(SFSObject data)
    {
        float x = data.GetFloat("x");
        float y = data.GetFloat("y");
        float z = data.GetFloat("z");
        Vector3 posBullet = new Vector3(x, y, z);

        int idBullet = data.GetInt("IdBullet");
        int typeGun = data.GetInt("TypeGun");
        ISFSObject infoPlayer = data.GetSFSObject("InfoPlayer");
        int orderUser = infoPlayer.GetInt("OrderUser");
        // Money is updated from InfoPlayer before the shot is drawn.
        players[orderUser].MoneyPlayer = infoPlayer.GetLong("MoneyUser");

        players[orderUser].PlayerShoot(posBullet, idBullet, typeGun);
        SoundManager.Instance.PlayerFire(typeGun);
    }

    public void EventPlayerEatFish(SFSObject data)
    {
        int idFish = data.GetInt("IdFish");
        //chay hieu ung an ca
        Fish fish = GetFish(idFish);
        int score = data.GetInt("Money");

        ISFSObject infoPlayer = data.GetSFSObject("InfoPlayer");
        int orderUser = infoPlayer.GetInt("OrderUser");
         // The money update and the sound still happen when the fish has already gone and the
         // effect is skipped.
         players[orderUser].MoneyPlayer = infoPlayer.GetLong("MoneyUser");
        
        
        if (fish != null)
        {
            fish.EffectEatFish(players[orderUser], score);
        }
        SoundManager.Instance.EatFish();

    }

    public void EventPlayerChangeGun(SFSObject data)
    {
        ISFSObject infoPlayer = data.GetSFSObject("InfoPlayer");
        int orderUser = infoPlayer.GetInt("OrderUser");
        players[orderUser].PlayerSetInfor(infoPlayer);
        SoundManager.Instance.PlayerChangeGun();
    }

    public void EventCreateBoss(SFSObject data)
    {
        Debug.Log(" thông báo boss xuất hiện  =>>>");
        // Starts the boss announcement countdown; EventStartBoss later spawns the boss and its
        // escort through EventCreateFish.
        InForBoss.instance.CreateBoss(data);
    }
    public void EventStartBoss(SFSObject data)
    {
        Debug.Log("Tạo boss =>>>");
        EventCreateFish((SFSObject)data.GetSFSObject("BossFish"));
        foreach (SFSObject objFish in data.GetSFSArray("GroupFish"))
        {
            EventCreateFish(objFish);
        }
        InForBoss.instance.BossStart(data);
    }

    public void EventUpdateBoss(SFSObject data)
    {
        InForBoss.instance.UpdateInforBoss((SFSObject)data.GetSFSObject("Data"));
        Debug.Log("UpdateBoss =>>>");
    }
    public void EventBossDie(SFSObject data)
    {
        Debug.Log("Thông báo boss chết");
        InForBoss.instance.BossEat(data);      
    }

    public void EventBossEndMove()
    {
        // Hides the whole boss panel.
        InForBoss.instance.BossEndMove();
    }

    public void EventBossUpdate(SFSObject data)
    {
    }
}
