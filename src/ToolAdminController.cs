/*
 * Runs an admin panel against a SmartFox server. Button handlers build SFSObject requests and send
 * them with SmartFoxConnection.SendReadyMsg. One EXTENSION_RESPONSE listener routes each reply by
 * its cmd string, either to the UI fillers here or to EventMangerAdmin and WatchInfoUser. Reward
 * requests become ItemReward rows, and the row picked through OpenPanelSendReward is kept in
 * itemSellect for the later accept or decline handlers. Game config fills the input fields and
 * toggles, and OnClickReloadInforGame checks those values before sending them back.
 */
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
public class ToolAdminController : MonoBehaviour
{
    public Dropdown dropboxSellectAdmin;
    public List<GameObject> panelToolAdmin;
    public ItemReward prefabReward;
    public Transform tfParentReward;


    public bool isAdmin;
    public GameObject panelAdmin;
    public Toggle toggleAutoReward;
    public static ToolAdminController instance;


    public const string CMD_LOAD_DATA_CONFIG = "CmdLoadDataConfig";
    public const string CMD_ADD_USER_VIP = "CmdAddUserVIP";
    public const string CMD_REMOVE_USER_VIP = "CmdRemoveUserVIP";
    public const string KeyPerEatBoss = "KeyPerEatBoss";
    public const string KeyPerNoPushMoneyEatBoss = "KeyPerNoPushMoneyEatBoss";
    public const string KeyPerVIPEatBoss = "KeyPerVIPEatBoss";
    public const string KeyListUserVIP = "KeyListUserVIP";
    public const string KeyTimeShowBoss = "TimeShowBoss";
    public const string KeyIsMuliFish = "KeyMulFish";

    [Header("config game")]
    public InputField inputPerEatBoss;
    public InputField inputPerNoPutMoneyEatBoss;
    public InputField inputPerEatBossVIP;
    public InputField inputTimeShowBoss;
    public GameObject prefabUserVIP;
    public Transform parentUserVip;
    public Toggle toggleActiveGetCard;
    public Toggle toggleActivePushCard;
    public Toggle toggleActiveIAP;
    public Toggle toggleMulFish;
    public InputField inputIdUserVIP;

    [Header("SendReward")]
    public GameObject panelAcceptReward;
    public InputField inputContentReward;
    public InputField inputNumberCardReward;
    public InputField inputSeriReward;
    private ItemReward itemSellect;

    [Header("Send notify top")]
    public InputField inputContent;
    public InputField inputUrl;
    public InputField inputCount;

    private void Start()
    {
        // ItemReward and other callers reach this object through instance, which is only assigned
        // here in Start.
        instance = this;
        // The listener is attached only if the connection is already up when Start runs; otherwise
        // no reply is routed here.
        ConectSFS();
        // Start has already registered the listener before a non-admin hides the object, and
        // OnDestroy removes it again.
        gameObject.SetActive(isAdmin);
    }

    public void GetAllRequestReward()
    {
        panelAdmin.SetActive(true);
        // Three requests go out here, and any reply clears this flag in OnExtensionResponse, so it
        // drops at the first reply.
        LoadingController.Instance.IsLoading = true;
        SmartFoxConnection.SendReadyMsg("GetListRequestReward", new SFSObject());
        EventManager.instance.LoadAllEvent();
        GetConfigGame();
    }

    /// <summary>
    /// Kết nối server
    /// </summary>
    private void ConectSFS()
    {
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

    private void OnExtensionResponse(BaseEvent evt) 
    { 
        // The as casts give null when a parameter has another type instead of throwing.
        string cmd = evt.Params["cmd"] as string;
        SFSObject data = evt.Params["params"] as SFSObject; 
        // The flag is cleared for every reply, including commands the switch does not handle.
        LoadingController.Instance.IsLoading = false;
        switch (cmd)
        {
            case "GetListRequestReward":
                Debug.Log("GET_LIST_REQUEST_REWARD");
                ShowListRequestReward(data);
                break;
            case "GetAllEvent":
                // GetAllEvent is ignored when no EventMangerAdmin instance exists.
                if( EventMangerAdmin.instance != null)
                {
                EventMangerAdmin.instance.ShowAllEvent(data);
                }
                break;
            case "GetAllCode":
                EventMangerAdmin.instance.ShowListCode(data);
                break;
            case CMD_LOAD_DATA_CONFIG:
                LoadConfigGame(data);
                break;
            case "RequestDB":
                string typeRequet = data.GetUtfString("TypeRequest");
                switch (typeRequet)
                {
                    case "InfoUserRequest":
                        // Only the first row of the data array is shown; an empty array brings up
                        // a user-not-found alert.
                        if (data.GetSFSArray("data").Count > 0)
                        {
                            WatchInfoUser.instance.ShowInfoUser(data.GetSFSArray("data").GetSFSObject(0));
                        }
                        else
                        {
                            AlertDialog.Instance.ShowAlerDialog("Không tìm thấy user");
                        }
                        break;
                    case "GetTransactionUserRequest":
                        WatchInfoUser.instance.ShowTransaction(data.GetSFSArray("data"));
                        break;
                    case "GetIAPUserRequest":
                        WatchInfoUser.instance.ShowIAPUser(data.GetSFSArray("data"));
                        break;
                    case "AddMoneyUser":
                        AlertDialog.Instance.ShowAlerDialog("Công tiền thành công");
                        break;
                }
                break;
            case "UpdateDB":
                 switch (data.GetUtfString("TypeRequest"))
                 {
                     case "AddMoneyUser":
                         // AddMoneyComple runs only when the server reports IsUpdate as true;
                         // false gives no feedback.
                         if(data.GetBool("IsUpdate")){
                            WatchInfoUser.instance.AddMoneyComple();
                         }
                        break;
                 }
                break;
        }
    }

    public void GetConfigGame()
    {
        SmartFoxConnection.SendReadyMsg(CMD_LOAD_DATA_CONFIG, new SFSObject());
    }

    public void LoadConfigGame(SFSObject data)
    {
        // The values are shown as text so the admin can edit them, and OnClickReloadInforGame
        // parses them back.
        inputPerEatBoss.text = data.GetInt(KeyPerEatBoss).ToString();
        inputPerNoPutMoneyEatBoss.text = data.GetInt(KeyPerNoPushMoneyEatBoss).ToString();
        inputPerEatBossVIP.text = data.GetInt(KeyPerVIPEatBoss).ToString();
        inputTimeShowBoss.text = data.GetInt(KeyTimeShowBoss).ToString();

        // list user Vip
        int[] listUserId = data.GetIntArray(KeyListUserVIP);

        // clear ;
        foreach (Transform _tf in parentUserVip)
        {
            // Destroy is deferred until the end of the frame, so removing children inside this
            // loop does not disturb the enumeration.
            Destroy(_tf.gameObject);
        }
        foreach (int _idUseVip in listUserId)
        {
            var go = Instantiate(prefabUserVIP).gameObject;
            go.transform.SetParent(parentUserVip);
            go.transform.Find("TextIdUser").GetComponent<Text>().text = _idUseVip.ToString();
            // Since C# 5, each foreach pass has its own _idUseVip, so each row's button asks to
            // remove its own id and not the last one.
            go.transform.Find("ButtonRemove").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                AlertDialog.Instance.ShowAlerDialog("bạn có muốn xóa user " + _idUseVip, () =>
                {
                    // The removal request is sent only after the admin confirms the dialog.
                    OnRemoveUserVIP(_idUseVip);
                });

            });
            // Rows are switched on here, so an inactive prefab template still gives visible rows.
            go.SetActive(true);
        }
        toggleActiveGetCard.isOn = data.GetBool("IsActiveGetCard");
        toggleActivePushCard.isOn = data.GetBool("IsActivePushCard");
        toggleActiveIAP.isOn = data.GetBool("IsActiveIAP");
        toggleMulFish.isOn = data.GetBool(ToolAdminController.KeyIsMuliFish);
    }

    /// <summary>
    /// thay đổi cấu hình
    /// </summary>
    public void OnClickReloadInforGame()
    {
        SFSObject dataSend = new SFSObject();
        int perEatBoss, perNoPutMoneyEatBoss, perEatBossVIP, timeShowBoss;
        // All four fields must parse as integers; for example, an empty field or "12a" in any of
        // them blocks the whole send.
        if (!int.TryParse(inputPerEatBoss.text, out perEatBoss) || !int.TryParse(inputPerNoPutMoneyEatBoss.text, out perNoPutMoneyEatBoss)
            || !int.TryParse(inputPerEatBossVIP.text, out perEatBossVIP) || !int.TryParse(inputTimeShowBoss.text, out timeShowBoss))
        {
            AlertDialog.Instance.ShowAlertInGame("Giá trị không hợp lệ");
            return;
        }
        // The limit check only covers the normal-user value.
        if (perEatBoss > 100)
        {
            AlertDialog.Instance.ShowAlertInGame("không được lớn hơn 100");
            return;
        }
        // The VIP value may not be lower than the normal value: 50 and 40 is rejected, 50 and 50
        // passes.
        if (perEatBoss > perEatBossVIP)
        {
            AlertDialog.Instance.ShowAlertInGame("VIP < user");
            return;
        }
        dataSend.PutInt(KeyPerEatBoss, perEatBoss);
        dataSend.PutInt(KeyPerNoPushMoneyEatBoss, perNoPutMoneyEatBoss);
        dataSend.PutInt(KeyPerVIPEatBoss, perEatBossVIP);
        dataSend.PutInt(KeyTimeShowBoss, timeShowBoss);
        dataSend.PutBool("IsActiveGetCard", toggleActiveGetCard.isOn);
        dataSend.PutBool("IsActivePushCard", toggleActivePushCard.isOn);
        dataSend.PutBool("IsActiveIAP", toggleActiveIAP.isOn);
        dataSend.PutBool(ToolAdminController.KeyIsMuliFish, toggleMulFish.isOn);
        SmartFoxConnection.SendReadyMsg("ReloadInforGame", dataSend);
        // The loading overlay stays up until some server reply clears it.
        LoadingController.Instance.IsLoading = true;
    }

    /// <summary>
    /// An empty or non-numeric field is rejected here.
    /// </summary>
    public void OnAddUserVIP()
    {
        int idUser;
        if (!int.TryParse(inputIdUserVIP.text, out idUser))
        {
            AlertDialog.Instance.ShowAlerDialog("Chưa nhập id user vip");
            return;
        }
        SFSObject dataSend = new SFSObject();
        dataSend.PutInt("IdUser", idUser);
        // No VIP row is added here, because rows are built only when LoadConfigGame handles a
        // CmdLoadDataConfig reply.
        SmartFoxConnection.SendReadyMsg(CMD_ADD_USER_VIP, dataSend);

    }

    /// <summary>
    /// Called from the confirmation callback on each VIP row built in LoadConfigGame.
    /// </summary>
    public void OnRemoveUserVIP(int idUserVip)
    {
        SFSObject dataSend = new SFSObject();
        dataSend.PutInt("IdUser", idUserVip);
        SmartFoxConnection.SendReadyMsg(CMD_REMOVE_USER_VIP, dataSend);
    }


    /// <summary>
    /// Hiển thị yêu cầu request reward
    /// </summary>
    /// <param name="datas"></param>
    public void ShowListRequestReward(SFSObject datas)
    {
        // Old rows are cleared so repeated loads do not pile up duplicates.
        foreach (Transform _tf in tfParentReward)
        {
            Destroy(_tf.gameObject);
        }
        foreach (SFSObject _dta in datas.GetSFSArray("Data"))
        {
            var itemReward = Instantiate(prefabReward);
            itemReward.transform.SetParent(tfParentReward);
            // SetParent keeps world scale by default and so changes the local scale; resetting it
            // to 1 makes rows match the parent's scale.
            itemReward.transform.localScale = new Vector3(1, 1, 1);
            // The row is activated before SetInfor because SetInfor starts a coroutine, which
            // Unity does not allow on an inactive GameObject.
            itemReward.gameObject.SetActive(true);
            itemReward.SetInfor(_dta);
        }
        LoadingController.Instance.IsLoading = false;
        // The toggle takes its state from the reply, so it reflects the server setting after each
        // list load.
        toggleAutoReward.isOn = datas.GetBool("isAutoReward");
    }

    public void ToggleCheckAutoReward()
    {
        SFSObject dataSend = new SFSObject();
        dataSend.PutBool("isAutoReward", toggleAutoReward.isOn);
        // The current toggle state is sent as it stands whenever this handler runs.
        SmartFoxConnection.SendReadyMsg("AutoReward", dataSend);
    }

    public void SendEmail()
    {
        Debug.Log("test mail");
        // This request uses a fixed user id, title and body, and reads none of the input fields.
        int idUser = 32238;
        string title = "Khôi Phục mã thẻ";
        string content = "absssss";
        SFSObject data = new SFSObject();
        data.PutInt("IdUser", idUser);
        data.PutUtfString("Title", title);
        data.PutUtfString("Content", content);
        SmartFoxConnection.SendReadyMsg("SendMail", data);
    }

    public void OpenPanelSendReward(ItemReward _itemSelect)
    {
        // The selection kept here is what AutoQuickTextSendCard, AutoQuickTextCanelCard and
        // SendAccept read; calling those before any row is opened leaves itemSellect null.
        itemSellect = _itemSelect;
        panelAcceptReward.SetActive(true);

        AutoQuickTextSendCard();
    }

    public void OnClickNotAccept()
    {
        // Declining needs only a reason text; card number and serial are not checked.
        if (inputContentReward.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Nhập lý do không gởi mã thẻ");
            return;
        }
        AlertDialog.Instance.ShowAlerDialog("Thông báo", "Bạn không đồng ý gởi thẻ cho lời yêu cầu này",
         () =>
         {
             SendAccept(-1);
         });
    }

    public void OnClickAutoAccept()
    {
        AlertDialog.Instance.ShowAlerDialog("Thông báo", "Gởi thưởng bằng phương pháp tự động",
           () =>
           {
               SendAccept(1);
           });
    }

    public void AutoQuickTextSendCard()
    {
        // The prefilled message uses the selected row's name and card labels as they are shown.
        inputContentReward.text = "Chào bạn " + itemSellect.textNameUser.text + ".\nHệ thống trao thưởng cho bạn thẻ cào " + itemSellect.textNameCard.text + " cho bạn";
    }

    public void AutoQuickTextCanelCard()
    {
        // money_change from the selected row goes into the cancel message, and the serial and
        // number fields are cleared.
        inputContentReward.text = "Chào bạn " + itemSellect.textNameUser.text + ".\nHệ thống hủy thưởng vì số tiền hiện tại của bạn dưới 200k coin. Hệ thống hoàn trả lại bạn gói " + itemSellect.textNameCard.text + " = " + Utility.ConvertMoneyFormat(itemSellect.money_change) + " coin cho bạn. Bạn có thể thực hiện lại giao dịch.\nXin Cảm ơn bạn! ";
        inputSeriReward.text = "";
        inputNumberCardReward.text = "";
    }

    public void OnClickBaseAccept()
    {
        // The three fields are checked in order, and the first empty one stops the send with its
        // own alert.
        if (inputNumberCardReward.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Mã thẻ chưa có");
            return;

        }
        if (inputSeriReward.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Số seri chưa có");
            return;

        }
        if (inputContentReward.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Nhập nội dung trao thưởng");
            return;
        }
        AlertDialog.Instance.ShowAlerDialog("Thông báo", "Gởi thưởng bằng phương pháp thủ công",
      () =>
      {
          SendAccept(0);
      });
    }

    /// <summary>
    /// Tạo 1 yêu cầu gởi thẻ
    /// </summary>
    public void SendAccept(int _typeAccept)
    {
        // TypeAccept is -1 from OnClickNotAccept, 1 from OnClickAutoAccept and 0 from
        // OnClickBaseAccept, each sent only after its confirmation dialog.
        LoadingController.Instance.IsLoading = true;
        SFSObject dataSend = new SFSObject();
        // The reward id comes from the row kept by OpenPanelSendReward.
        dataSend.PutInt("IdReward", itemSellect.IdReward);
        dataSend.PutInt("TypeAccept", _typeAccept);
        dataSend.PutUtfString("ContentAccept", inputContentReward.text);
        dataSend.PutUtfString("SeriCard", inputSeriReward.text);
        dataSend.PutUtfString("NumberCard", inputNumberCardReward.text);
        SmartFoxConnection.SendReadyMsg("AdminAcceptReward", dataSend);

    }

    public void OnSellectDropdown()
    {
        foreach (var _go in panelToolAdmin)
        {
            _go.SetActive(false);
        }
        // The dropdown index picks the panel directly, so the dropdown options must be in the same
        // order as panelToolAdmin.
        panelToolAdmin[dropboxSellectAdmin.value].SetActive(true);
    }

    public void SendNotifyTop()
    {
        if (inputContent.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Vui lòng nhập nội dung");
            return;
        }
        if (inputUrl.text.Equals(""))
        {
            AlertDialog.Instance.ShowAlerDialog("Vui lòng nhập URL");
            return;
        }
        SFSObject dataSend = new SFSObject();
        dataSend.PutUtfString("Content", inputContent.text);
        dataSend.PutUtfString("Url", inputUrl.text);
        dataSend.PutInt("Type", 1);
        // int.Parse throws FormatException on empty or non-numeric text, and then SendReadyMsg is
        // not reached.
        dataSend.PutInt("Count", int.Parse(inputCount.text));
        SmartFoxConnection.SendReadyMsg("SendNotifyTop", dataSend);

    }
}
