using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Dalsalor.Util;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.Advertisements;






public class HomeController : MonoBehaviour
{
    public Text textNameUser;
    public Text textMoneyUser;
    public Text textIDUser;
    public Text textMailUnread;
    public Image imageAvatar;
    public GameObject buttonGetCardCard;
    public static HomeController instance = null;
    public Image imgButtonAds;


    private string urlFanPage = "https://www.facebook.com/ExampleFanPage-1000000000000000";
    int maxMoneyAds = 10000;
    int numAdsMax = 5;

    [Header("Raiting app")]
    const string AndroidRatingURI = "http://play.google.com/store/apps/details?id={0}";
    [Tooltip("iOS App ID (number), example: 1122334455")]
    public string iOSAppID = "";
    const string iOSRatingURI = "itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";

    [Header("Event game")]
    public GameObject panelEvent;
    public InputField inputGame;
    public GameObject panelInviteUser;
    public InputField inputUserInvite;

    private void Awake()
    {
        instance = this;
        if (SmartFoxConnection.Connection != null)
        {
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            SmartFoxConnection.Connection.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        }
        else
        {
            Scenes.LoadSeneceLogin();
        }
        CheckShowADS();
    }

    void OnDestroy()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            SmartFoxConnection.Connection.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        }
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        String cmd = evt.Params["cmd"] as string;

        Debug.Log("cmd = " + cmd);
        var response = evt.Params["params"] as SFSObject;
        switch (cmd)
        {
            case "PlayerJoinRoom":
                {
                    SmartFoxConnection.PersistentData = response;
                    Scenes.LoadSeneceGamePlay();

                    break;
                }
            case "RequestDB":
                {
                    String TypeRequest = response.GetUtfString("TypeRequest");
                    switch (TypeRequest)
                    {
                        case "RankingMoney":
                            {
                                Ranking.instance.ShowRankUser(response);
                                break;
                            }
                    }
                    break;
                }
            case "GetAllEvent":
                {
                    EventManager.instance.ShowAllEvent(response);
                    break;
                }
            case "UserPutCode":
                {
                    long money_user = response.GetLong("money_user");
                    int MoneyAdd = response.GetInt("MoneyAdd");
                    AlertDialog.Instance.ShowAlerDialog("Phần thưởng bạn nhận được : " + MoneyAdd);
                    StartCoroutine(IEEffectAddMoney(money_user - MoneyAdd, MoneyAdd));
                    break;
                }
            case "WatchADS":
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions
                    {
                        resultCallback = (ShowResult result) =>
                        {
                            if (result == ShowResult.Finished)
                            {
                                CheckADS();
                            }
                        }
                    });
                    break;
                }
            default:
                return;

        }
        LoadingController.Instance.IsLoading = false;
    }

    public void CheckADS()
    {
        Debug.Log("Watch ads complet");
        Debug.Log("Send add money to user");
        SFSObject dataPacket = new SFSObject();
        dataPacket.PutInt("IdUser", Global.userLogin.IdUser);
        SmartFoxConnection.SendReadyMsg("WatchADSComple", dataPacket);
    }

    public void OnClickWatchADs()
    {

        if (Global.userLogin.Money >= maxMoneyAds)
        {
            AlertDialog.Instance.ShowAlerDialog("Số tiền bạn phải nhỏ hơn " + maxMoneyAds);
            return;
        }
        if (Global.userLogin.NumAds >= numAdsMax)
        {
            AlertDialog.Instance.ShowAlerDialog("Bạn đã xem quá " + numAdsMax + " lần trong ngày");
            return;
        }
        else
        {
            SFSObject dataPacket = new SFSObject();
            dataPacket.PutInt("IdUser", Global.userLogin.IdUser);
            SmartFoxConnection.SendReadyMsg("CheckAds", dataPacket);
        }
    }

    public void CheckShowADS()
    {
        if (Global.userLogin.Money < maxMoneyAds && Global.userLogin.NumAds < numAdsMax)
        {
            imgButtonAds.color = Color.white;

        }
        else
        {
            imgButtonAds.color = Color.gray;
        }
    }

    //Lắng nghe khi connecti bị lost
    private void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("Connection was lost, Reason: " + (string)evt.Params["reason"]);
        Debug.Log("RemoveAllEventListeners");
        SmartFoxConnection.Connection.RemoveAllEventListeners();
        SmartFoxConnection.Connection = null;
        AlertDialog.Instance.ShowDisconect("Mất kết nối", "Bạn bị mất kết nối",
        () =>
        {
            Scenes.LoadSeneceLogin();
        });
    }

    private string RandomString(int Size)
    {
        System.Random rd = new System.Random((int)DateTime.Now.Ticks);
        StringBuilder builder = new StringBuilder();
        char ch;
        for (int i = 0; i < Size; i++)
        {
            ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * rd.NextDouble() + 65)));
            builder.Append(ch);
        }
        return builder.ToString();
    }
    private void Start()
    {
        textNameUser.text = Global.userLogin.UserName;
        textMoneyUser.text = Utility.ConvertMoneyFormat(Global.userLogin.Money);
        textIDUser.text = "ID: " + Global.userLogin.IdUser;

        StartCoroutine(Utility.IELoadSprite(Global.userLogin.UrlAvatar, (Sprite resurt) =>
        {
            if (resurt != null)
            {
                imageAvatar.sprite = resurt;
            }
            else
            {
                Debug.Log("don't get image  : " + Global.userLogin.UrlAvatar);
            }
        }));
        if (Global.moneyDailyBonus > 0)
        {
            DalyBonus();
        }
        BoxMailController.instance.GetMail();
        BoxMailController.instance.eventNumMailUnread.AddListener(() =>
        {
            if (BoxMailController.instance.NumMailUnread == 0)
            {
                textMailUnread.text = "";
            }
            else
            {
                textMailUnread.text = BoxMailController.instance.NumMailUnread.ToString();
            }
        });

        buttonGetCardCard.SetActive(Global.isActiveGetCard);

    }
    //Sử lí thưởng duy ngày đăng nhập
    public void DalyBonus()
    {
        AlertDialog.Instance.DalyBonus(
            "Bạn đăng nhập " + Global.loginCountConsecutive + " ngày. Phần thưởng bạn nhận được " + Global.moneyDailyBonus + "  ",
             () =>
             {
                 StartCoroutine(IEEffectAddMoney(Global.userLogin.Money, Global.moneyDailyBonus));
                 Global.moneyDailyBonus = 0;
             });
    }
    public void OpenMail()
    {
        BoxMailController.instance.OpenPanelMail();
    }

    public void EffectAddMoney(long moneyAdd)
    {
        StartCoroutine(IEEffectAddMoney(Global.userLogin.Money, moneyAdd - Global.userLogin.Money));
    }
    IEnumerator IEEffectAddMoney(long moneyStart, long moneyAdd)
    {
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForSeconds(0.01f);
            textMoneyUser.text = Utility.ConvertMoneyFormat(moneyStart + (moneyAdd * i) / 100);
        }
        textMoneyUser.text = Utility.ConvertMoneyFormat(moneyStart + moneyAdd);
        Global.moneyDailyBonus = 0;
        Global.userLogin.Money = moneyStart + moneyAdd;
    }

    public void EffectHome()
    {

    }

    public void PlayerJoinRoom(int typeRoom)
    {
        SFSObject dataPacket = new SFSObject();
        dataPacket.PutInt("IdUser", Global.userLogin.IdUser);
        SmartFoxConnection.SendReadyMsg("AutoJoinRoom", dataPacket);
        LoadingController.Instance.IsLoading = true;
    }
    public void ShowPuchase()
    {
        Purchase.Instance.Open();
    }
    public void ShowReward()
    {
        RewardController.Instance.OpenReward();
    }

    public void OnRatingApp()
    {
        string uri = "";
#if UNITY_IOS
        uri = iOSRatingURI.Replace("{0}", iOSAppID);
#else
        uri = AndroidRatingURI.Replace("{0}", Application.identifier);
#endif
        if (!string.IsNullOrEmpty(uri))
        {
            Application.OpenURL(uri);
        }
        else
        {
            Debug.LogWarning("Unable to open URL, invalid OS");
        }
    }


    public void ShareFacebook()
    {

    }
    public void OnClickFanpage()
    {
        Application.OpenURL(urlFanPage);
    }
    public void ShowEvent()
    {

    }
    public void SendGirlCode()
    {
    }

    public void OnClickInviteUser()
    {
        int.Parse(inputUserInvite.text);
    }

}
