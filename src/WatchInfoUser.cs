/*
 * A user lookup panel that queries the server by sending SQL text with named $ parameters and a
 * TypeRequest tag through SmartFoxConnection.SendReadyMsg. GetInfoUser sends the user query.
 * ShowInfoUser fills the fields and, using the id still in the search box, requests transaction
 * and IAP history. ShowTransaction and ShowIAPUser rebuild the two lists from the arrays they
 * receive. AddMoneyUserCheck asks for confirmation through AlertDialog before sending an update,
 * and AddMoneyComple reports success and refreshes everything by searching again.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dùng để xem thông tin user
/// </summary>
public class WatchInfoUser : MonoBehaviour
{
    public static WatchInfoUser instance;
    [Header("InforUser")]
    public Image imageUser;
    public Text textNameUser, textMoneyUser, textIdUser, textMoneyCard, textMoneyIAP, textMoneyGetCard;
    [Header("Search user")]
    public InputField inputIDUser;
    public GameObject panelWatchInforUser;
    [Header("Prefab")]
    public GameObject pfTran;
    [Header("Prefab")]
    public GameObject pfIAP;
    public Transform trParenTransaction, trParentIAP;
    [Header("Add money user")]
    public InputField inputMoney;

    void Start()
    {
        // Assigned in Start, not Awake, so code that reads instance before this Start runs gets
        // null.
        instance = this;
    }
    public void GetInfoUser(int _idUser)
    {
        // The id is written into the search box because ShowInfoUser later reads it back from
        // there.
        inputIDUser.text = _idUser.ToString();
        panelWatchInforUser.SetActive(true);
        SFSObject dataUser = new SFSObject();
        dataUser.PutUtfString("sql", "SELECT * FROM `user` WHERE id_user = $id");
        // The id travels as a separate $id value rather than being joined into the SQL text.
        dataUser.PutInt("$id", _idUser);
        dataUser.PutUtfString("TypeRequest", "InfoUserRequest");
        SmartFoxConnection.SendReadyMsg("RequestDB", dataUser);
    }
    public void OnClickSearchInforUser()
    {
        int idUser;
        // Input that is not a number shows a dialog and sends nothing.
        if (!int.TryParse(inputIDUser.text, out idUser))
        {
            AlertDialog.Instance.ShowAlerDialog("Không tìm thấy user");
            return;
        }
        GetInfoUser(idUser);
        // Xóa transftorm trước
        foreach (Transform child in trParenTransaction)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in trParentIAP)
        {
            Destroy(child.gameObject);
        }
    }
    public void GetInfoTransaction(int _idUser)
    {
        // Xóa transftorm trước
        foreach (Transform child in trParenTransaction)
        {
            Destroy(child.gameObject);
        }
        SFSObject dataUser = new SFSObject();
        // Newest first, capped at 100 rows; GetInfoIAPUser uses the same cap.
        dataUser.PutUtfString("sql", "SELECT * FROM `transation` WHERE id_user = $id ORDER BY date_transaction DESC " +" limit 100");
        dataUser.PutInt("$id", _idUser);
        dataUser.PutUtfString("TypeRequest", "GetTransactionUserRequest");
        SmartFoxConnection.SendReadyMsg("RequestDB", dataUser);
    }
    public void GetInfoIAPUser(int _idUser)
    {
        // Xóa transftorm trước
        foreach (Transform child in trParentIAP)
        {
            Destroy(child.gameObject);
        }
        SFSObject dataUser = new SFSObject();
        dataUser.PutUtfString("sql", "SELECT * FROM `iap_request` WHERE id_user = $id ORDER BY time_create DESC " +" limit 100");
        dataUser.PutInt("$id", _idUser);
        dataUser.PutUtfString("TypeRequest", "GetIAPUserRequest");
        SmartFoxConnection.SendReadyMsg("RequestDB", dataUser);
    }
    public void ShowInfoUser(ISFSObject _data)
    {
        textNameUser.text = _data.GetUtfString("name_user");
        textMoneyUser.text = Utility.ConvertMoneyFormat(_data.GetLong("money_user"));
        textIdUser.text = _data.GetInt("id_user").ToString();
        textMoneyCard.text = Utility.ConvertMoneyFormat(_data.GetLong("money_put_card"));
        textMoneyIAP.text = Utility.ConvertMoneyFormat(_data.GetLong("money_iap"));
        textMoneyGetCard.text = Utility.ConvertMoneyFormat(_data.GetLong("money_get_card"));
        // The avatar loads asynchronously; a null result leaves the previous sprite in place.
        StartCoroutine(Utility.IELoadSprite(_data.GetUtfString("url_avatar"), (resurt) =>
        { 
            if (resurt !=null)
            {
                imageUser.sprite = resurt;
            }
            return;
        }));
        // The id comes from the search box, not from _data; int.Parse throws if the box no longer
        // holds a number.
        int idUser = int.Parse(inputIDUser.text);
        GetInfoTransaction(idUser);
        GetInfoIAPUser(idUser);

    }
    /// <summary>
    /// Hiển thị lịch sử trasaction 
    /// </summary>
    /// <param name="_data"></param>
    public void ShowTransaction(ISFSArray _data)
    {
        // Xóa transftorm trước
        foreach (Transform child in trParenTransaction)
        {
            Destroy(child.gameObject);
        }
        // Each element is treated as an SFSObject. Child names passed to Find must match the
        // pfTran prefab exactly.
        foreach (SFSObject tranData in _data)
        {
            GameObject obj = Instantiate(pfTran);
            obj.transform.Find("TextIDTransaction").GetComponent<Text>().text = tranData.GetInt("id_transaction").ToString();
            obj.transform.Find("TextDescription").GetComponent<Text>().text = tranData.GetUtfString("description");
            obj.transform.Find("TextTimeTransaction").GetComponent<Text>().text = Utility.ConvertStringTimeJavaToCShare(tranData.GetLong("date_transaction"));
            obj.transform.Find("MoneyOld").GetComponent<Text>().text = Utility.ConvertMoneyFormat(tranData.GetLong("money_old"));
            obj.transform.Find("TextMoneyNew").GetComponent<Text>().text = Utility.ConvertMoneyFormat(tranData.GetLong("money_new"));
            // SetParent keeps the world position by default, so scale is then forced to 1 and z to
            // 0.
            obj.transform.SetParent(trParenTransaction.transform);
            obj.SetActive(true);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);
        }
    }
    /// <summary>
    /// Hiển thị iap user
    /// </summary>
    /// <param name="_data"></param>
    public void ShowIAPUser(ISFSArray _data)
    {
        // Xóa transftorm trước
        foreach (Transform child in trParentIAP)
        {
            Destroy(child.gameObject);
        }
        // Each element is treated as an SFSObject. Child names passed to Find must match the pfIAP
        // prefab exactly.
        foreach (SFSObject iapData in _data)
        {
            GameObject obj = Instantiate(pfIAP);
            obj.transform.Find("id_product_iap").GetComponent<Text>().text = iapData.GetUtfString("id_product_iap");
            obj.transform.Find("time_create").GetComponent<Text>().text = Utility.ConvertStringTimeJavaToCShare(iapData.GetLong("time_create"));
            obj.transform.Find("time_success").GetComponent<Text>().text = Utility.ConvertStringTimeJavaToCShare(iapData.GetLong("time_success"));
            obj.transform.Find("state_iap").GetComponent<Text>().text = iapData.GetInt("state_iap").ToString();
            obj.transform.Find("id_transaction").GetComponent<Text>().text = iapData.GetUtfString("id_transaction");
            obj.transform.Find("data").GetComponent<Text>().text = iapData.GetUtfString("data");
            obj.transform.SetParent(trParentIAP.transform);
            obj.SetActive(true);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);
        }
    }
    public void AddMoneyUserCheck()
    {
        // The id comes from the displayed text. An id of 0 stops here, and int.Parse throws if the
        // text is not numeric.
        int idUser = int.Parse(textIdUser.text);
        if (idUser == 0)
        {
            return;
        }
        int moneyAdd;
        // The amount must parse as an int; input that is not a number or is too large to fit sends
        // nothing.
        if (!int.TryParse(inputMoney.text, out moneyAdd))
        {
            return;
        }
        // Uses the three-argument overload: OK runs the lambda and then closes, while Cancel only
        // closes.
        AlertDialog.Instance.ShowAlerDialog("Cộng tiền", "Cộng cho id = " + textIdUser.text + " "+ Utility.ConvertMoneyFormat(moneyAdd) + " Coin ", () =>
        {
            int money;
            // The amount is read again at click time. If 5000 was confirmed but the field is
            // changed to 6000 before OK is pressed, 6000 is sent.
            if (!int.TryParse(inputMoney.text, out money))
            {
                return;
            }
            // Adds to the current balance rather than setting it, so a negative amount such as
            // -100 lowers the balance by 100.
            string sql = "UPDATE user SET money_user = money_user + $money WHERE `user`.`id_user` = $id";
            SFSObject dataUser = new SFSObject();
            dataUser.PutUtfString("sql", sql);
            dataUser.PutInt("$money", money);
            dataUser.PutInt("$id", idUser);
            Debug.Log(sql);
            dataUser.PutUtfString("TypeRequest", "AddMoneyUser");
            SmartFoxConnection.SendReadyMsg("UpdateDB", dataUser);
        }
        );

    }
    /// <summary>
    /// Cộng tiền xong
    /// </summary>
    public void AddMoneyComple()
    {
        AlertDialog.Instance.ShowAlerDialog("Cộng tiền", "Cộng tiền thành công");
        // Searching again reloads the user fields and both lists, so the new balance shows.
        OnClickSearchInforUser();
    }
}
