using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Tells the player of an in-app purchase the server confirmed and shows the new money in Home.
/// </summary>
public class IAPManager : MonoBehaviour
{
    public static IAPManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SendIAPSuccess(SFSObject data)
    {
        long money = data.GetLong("money_user");
        AlertDialog.Instance.ShowAlerDialog("Nạp tiền thành công: " + Utility.ConvertMoneyFormat(money));
        if (Scenes.CURRENTSCENE.Equals("Home"))
        {
            HomeController.instance.EffectAddMoney(money);
        }
    }
}
