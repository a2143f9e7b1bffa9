/*
 * Shows one card-exchange reward and sends the exchange request when the player confirms. SetData
 * copies a server record into the properties, whose setters update the icon and texts. TypeTel
 * picks its sprite from RewardController.Instance.listSpriteTel, so that controller must already
 * be set. OnSelectCard sends UserRequestReward with the stored IdReward only from the dialog's
 * confirm callback.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class ItemChangeCard : MonoBehaviour
{
    public Image imgTypetelcom;
    public Text textNameChange;
    public Text textMoneyChange;
    int idReward;
    string typeTel;
    public int IdReward { 
        get { return idReward; }
        set { idReward = value; }
    }

    public string TypeTel
    {
        get { return typeTel; }
        set
        {
            typeTel = value;
            // Matching is exact and case-sensitive, and any other string leaves the current sprite
            // in place. Indexes 0, 1 and 2 need listSpriteTel to hold at least three sprites.
            if (value.Equals("vietel"))
            {
                imgTypetelcom.sprite = RewardController.Instance.listSpriteTel[0];
            }
            else if (value.Equals("mobi"))
            {
                imgTypetelcom.sprite = RewardController.Instance.listSpriteTel[1];
            }
            else if (value.Equals("vina"))
            {
                imgTypetelcom.sprite = RewardController.Instance.listSpriteTel[2];
            }
        }
    }

    int valueReward;
    public int ValueReward
    {
        get { return valueReward; }
        set
        {
            valueReward = value;
            // Integer division drops the remainder, so 50000 shows as 50K and 12500 as 12K.
            textNameChange.text = "Thẻ nạp \n" + (value / 1000) + "K";
        }
    }

    int moneyChange;
    public int MoneyChange
    {
        get { return moneyChange; }
        set {
            moneyChange = value;
            textMoneyChange.text = Utility.ConvertMoneyFormat(moneyChange) + " coin";
        }
    }


    string nameCard;

    public void SetData(SFSObject _data)
    {
        IdReward = _data.GetInt("id_reward");
        ValueReward = _data.GetInt("value_reward");
        TypeTel = _data.GetUtfString("name_telcom");
        MoneyChange = _data.GetInt("money_change");
        nameCard = _data.GetUtfString("name_card");
    }


    public void SetSprite(Sprite spr)
    {
        imgTypetelcom.sprite = spr;
    }
   
    public void OnSelectCard()
    {
        // The request is built inside the callback passed to the dialog, so nothing is sent unless
        // that callback runs.
        AlertDialog.Instance.ShowAlerDialog("Đổi thẻ", "Bạn có muốn dùng " + Utility.ConvertMoneyFormat(MoneyChange) + " để đổi thẻ cào "+ nameCard+ " không?", () =>
        {

            SFSObject obj = new SFSObject();
            obj.PutInt("IdUser", Global.userLogin.IdUser);
            obj.PutInt("IdReward", IdReward);
            SmartFoxConnection.SendReadyMsg("UserRequestReward", obj);
        });
    }
}
