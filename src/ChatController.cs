/*
 * Runs the in-game chat. At start it builds quick-phrase and emotion buttons and registers a
 * listener for server extension responses. Typed or clicked chat is sent to the server as a
 * "PlayerChatting" request, and only what the server sends back through that listener is
 * displayed. Incoming text goes to the scrolling log and a seat bubble and updates an unread
 * counter, while emotions only show a sprite over a seat.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using SmartPlus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameServer;
using static UIManager;

public class ChatController : MonoBehaviour
{
    private static ChatController instance;
    [SerializeField]
    private ItemChat _messageItemPlayerPrefab;
    [SerializeField]
    private ItemChat _messageItemOtherPrefab;
    [SerializeField]
    private VerticalLayoutGroup _vLayout;
    [SerializeField]
    private InputField _inputField;
    public UserChat playerOrder;
    public List<UserChat> playerChats;
    public Transform parentItemUser;
    public Animator animChat;
    public GameObject objPanelChat;
    public GameObject prefabSimpleChat;
    public GameObject prefabEmotionChat;
    public Transform tfParenSimpleChat, tfParentEmotionChat;
    /// <summary>
    /// Holds every text message item that AddMessage creates; the list is created on the first one,
    /// and system messages are not added.
    /// </summary>
    private List<ItemChat> _messageItems;
    
    private int numChat;
    public Text txtNumChat;
    public GameObject panelChat;
    /// <summary>
    /// Each phrase becomes a quick-chat button in LoadSimpleChat and is sent exactly as written as
    /// a text message.
    /// </summary>
    string[] simpleChats = new string[]{  "Hay quá!","Thua nhanh cho rồi!","Chơi cao thủ quá!",
                                        "Chơi gà quá!", "Đông người chơi thế!","Chơi lịch sự, không ồn ào nha!",
                                        "Nạp tiền cúng cho ta nào!"};
    string[] simpleChatChess = new string[]{ "Đầu hàng đi!", "Đi nhanh lên!","Cờ bí dí chốt!","Liên hoàn chiếu!", "Cờ này sắp thua rồi!",
                                            "Thua nhanh đỡ bị hành!", "Phục chưa!", "Chơi lịch sự, không nhắc nước!", "Tăng tiền cược!", "Phế mã tranh thua!"};
    string[] simpleChatCard = new string[] {"Úp bài cho rồi đánh gì nữa!", "Bài xấu quá!", "bài hên quá!", "Ta là Thần bài đây!"};
    void Start()
    {
        instance = this;
        LoadEmotionChat();
        LoadSimpleChat();

        // Chat arrives only through this listener, so a sent message appears locally once the
        // server echoes it back.
        SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
    }
    void OnDestroy()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }
    void LoadSimpleChat()
    {
        foreach(var simpleChat in simpleChats)
        {
            GameObject o = Instantiate(prefabSimpleChat);
            o.transform.parent = tfParenSimpleChat;
            o.transform.localScale = new Vector3(1, 1, 1);
            o.SetActive(true);

            o.transform.GetComponentInChildren<Text>().text = simpleChat;
            // The lambda captures the per-iteration foreach variable, so each button sends its own
            // phrase.
            o.transform.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                OnClickSimpleChat(simpleChat);
            });
        }
    }
    void LoadEmotionChat()
    {
        // Existing children are destroyed first, so only the sprites loaded below remain as
        // buttons.
        foreach (Transform child in tfParentEmotionChat)
            Destroy(child.gameObject);
        Object[] sprites = Resources.LoadAll("Chat/EmotionChat", typeof(Sprite));
        foreach (Object item in sprites)
        {
            Sprite spr = item as Sprite;
            GameObject o = Instantiate(prefabEmotionChat);
            o.transform.parent = tfParentEmotionChat;
            o.transform.localScale = new Vector3(1, 1, 1);
            o.SetActive(true);

            o.transform.GetComponent<Image>().sprite = spr;
            o.transform.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // Sending the sprite name lets receivers reload the same sprite from
                // Chat/EmotionChat in AddMessage.
                OnClickEmotionChat(spr.name);
            });
        }
    }
    public void OnClickSimpleChat(string mess)
    {
        ChatGame(false, mess);
    }
    public void OnClickEmotionChat(string mess)
    {
        ChatGame(true, mess);
    }
    void Update()
    {
        // Enter sends whatever is typed; SendMessage ignores an empty field.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SendMessage();
        }
    }

    /// <summary>
    /// Only "PlayerChatting" is handled, and its keys mirror the ones ChatGame puts; any other
    /// command, including "PlayerJoinRoom", does nothing.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmdPP = evt.Params["cmd"] as string;
        SFSObject dataPP = evt.Params["params"] as SFSObject;
        
        switch (cmdPP)
        {
            case "PlayerChatting":
                int idUser = dataPP.GetInt("IdUser");
                string nameUser = dataPP.GetUtfString("NameUser");
                string message = dataPP.GetUtfString("Message");
                int orderUser = dataPP.GetInt("OrderUser");
                bool isEmotion = dataPP.GetBool("IsChatEmotion");
                AddMessage(orderUser, idUser,nameUser, message, isEmotion);
                break;
            case "PlayerJoinRoom":
                break;
        }
    }

    /// <summary>
    /// Unread counter; the setter also refreshes txtNumChat when that label is assigned.
    /// </summary>
    public int NumChat
    {
        get
        {
            return numChat;
        }
        set
        {
            numChat = value;
            if (txtNumChat != null)
            {
                txtNumChat.text = numChat.ToString();
            }
        }
    }
    /// <summary>
    /// An emotion is only shown over the seat at orderChat, and it is dropped when that index is
    /// outside playerChats. Text is escaped and logged in the own-message style when idUser matches
    /// the logged-in user. It is shown in a bubble: -1 uses playerOrder with a red name prefix, 0
    /// to Count-1 uses that seat, and any other value gives no bubble. Three texts arriving while
    /// panelChat is hidden raise NumChat by 3, and the next one that arrives while it is open sets
    /// it to 0.
    /// </summary>
    public void AddMessage(int orderChat, int idUser, string nameUser, string message, bool isEmotion)
    {
        if (isEmotion)
        {
            if (orderChat < 0 || orderChat >= playerChats.Count)
            {
                return;
            }
            Sprite spr = Resources.Load("Chat/EmotionChat/" + message, typeof(Sprite))as Sprite;
            
            playerChats[orderChat].ChatEmotion(spr);
            return;
        }
        message = EscapeRichText(message);
        nameUser = EscapeRichText(nameUser);
        bool playerMessage = (idUser == Global.userLogin.IdUser);

        ItemChat messageItem = CreateMessageItem(_vLayout, playerMessage);
        if (playerMessage)
        { 
            messageItem.SetMessage(message);
        }
        else
        {
            messageItem.SetMessage(message, nameUser);
        }

        //Store message in store list
        if (_messageItems == null)
        {
            _messageItems = new List<ItemChat>();
        }

        _messageItems.Add(messageItem);
        if(orderChat == -1)
        {
            string mess = "<size=30><color=red>" + nameUser + ": </color></size>";
            mess += message;
            playerOrder.Chat(mess);
        }
        else if (orderChat >= 0 && orderChat < playerChats.Count)
        {
            playerChats[orderChat].Chat(message);
        }
        if (panelChat.activeSelf)
        {
            NumChat = 0;
        }
        else
        {
            NumChat++;
        }
        
    }
    /// <summary>
    /// Puts a zero-width space after every '&lt;', so a name or message such as "&lt;b&gt;x" is
    /// shown as written instead of being parsed as a rich-text tag; null or empty input is returned
    /// unchanged.
    /// </summary>
    private static string EscapeRichText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return text.Replace("<", "<\u200B");
    }
    /// <summary>
    /// System lines use the other-player prefab, are not escaped, and are neither stored in
    /// _messageItems nor counted.
    /// </summary>
    public void AddMessageSystem(string _message)
    {
        ItemChat messageItem = CreateMessageItem(_vLayout, false);
        messageItem.SetMessageSystem(_message);
    }
    /// <summary>
    /// Picks the own-message prefab when playerMessage is true; localScale is reset after parenting
    /// because SetParent keeps the world transform.
    /// </summary>
    private ItemChat CreateMessageItem(VerticalLayoutGroup vLayout, bool playerMessage)
    {
        GameObject obj = Instantiate((playerMessage) ? _messageItemPlayerPrefab.gameObject : _messageItemOtherPrefab.gameObject, Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(vLayout.transform);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        return obj.GetComponent<ItemChat>();
    }

    void SendMessage()
    {
        string input = _inputField.text;
        if (!string.IsNullOrEmpty(input))
        {
            ChatGame(false, input);
            _inputField.text = "";
        }
    }

    public void OnClickSendMessageButton()
    {
        SendMessage();
    }
    
    /// <summary>
    /// Both buttons fire the same "Open" trigger and differ only in whether objPanelChat is shown.
    /// </summary>
    public void BtnClickView()
    {
        animChat.SetTrigger("Open");
        objPanelChat.SetActive(false);
    }
    public void BtnClickChat()
    {
        animChat.SetTrigger("Open");
        objPanelChat.SetActive(true);
    }
    
    /// <summary>
    /// Packs the local player's order, name and id from GameManager together with the message;
    /// nothing is displayed here, since the server's echo is what reaches AddMessage.
    /// </summary>
    public void ChatGame(bool isEmotion,string message)
    {
        SFSObject data = new SFSObject();
        data.PutInt("OrderUser", GameManager.instance.MyOrder);
        data.PutBool("IsChatEmotion", isEmotion);
        data.PutUtfString("NameUser", GameManager.instance.MyPlayer().NamePlayer);
        data.PutInt("IdUser", GameManager.instance.MyPlayer().IdPlayer);
        data.PutUtfString("Message", message);
        SmartFoxConnection.SendReadyMsg("PlayerChatting", data);
    }
}
