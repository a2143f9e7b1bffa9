/*
 * Shows one pending reward request as a UI row: SetInfor fills the reward and user labels from a
 * server SFSObject, loads the avatar in a coroutine and keeps money_change and the request id for
 * ToolAdminController, which gets this row when the send-card button is clicked.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class ItemReward : MonoBehaviour
{
    [Header("InforUser")]
    public Image imageUser;
    public Text textNameUser;
    public Text textMoneyUser;
    public Text textIdUser;

    [Header("Info Reward")]
    public Text textIdReward;
    public Text textNameCard;
    public Text textDateRequest;
    private int idRequestReward;

    public int IdReward
    {
        get
        {
            return idRequestReward;
        }
        set
        {
            idRequestReward = value;
            // Setting the id also refreshes its label, so the stored id and the shown id stay in
            // step.
            textIdReward.text = idRequestReward.ToString();
        }
    }

    public int money_change;

    public void SetInfor(SFSObject _data)
    {
        IdReward = _data.GetInt("id_request_reward");
        textNameCard.text = _data.GetUtfString("name_card");
        textDateRequest.text = Utility.ConvertStringTimeJavaToCShare(_data.GetLong("time_reward"));

        //user
        textNameUser.text = _data.GetUtfString("name_user");
        textMoneyUser.text = Utility.ConvertMoneyFormat(_data.GetLong("money_user"));
        textIdUser.text = _data.GetInt("id_user").ToString();

        // The sprite is replaced only when loading returns one; a null result leaves the previous
        // avatar in place.
        StartCoroutine(Utility.IELoadSprite(_data.GetUtfString("url_avatar"), resurt =>
        {
            if (resurt != null)
            {
                imageUser.sprite = resurt;
            }
        }));
        money_change = _data.GetInt("money_change");
    }

    public void OnClickSendCard()
    {
        ToolAdminController.instance.OpenPanelSendReward(this);
    }

    public void OnClickInforUser()
    {
        // The id is read back from the label written in SetInfor, so that text must stay a plain
        // integer for int.Parse.
        WatchInfoUser.instance.GetInfoUser(int.Parse(textIdUser.text));
    }


}
