/*
 * Shows the money leaderboard. LoadDataRanking opens the panel, fills in the player's own name,
 * money and avatar, and sends a RequestDB message tagged RankingMoney. HomeController's
 * extension-response handler routes the RankingMoney reply to ShowRankUser, which rebuilds the
 * list rows. QueryMyRank sends the same packet as QueryTop20.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

public class Ranking : MonoBehaviour
{
    public static Ranking instance = null;
    public GameObject panelRanking;
    public GameObject prefabItem;
    public Transform parentItem;
    [Header("my info")]
    public Text textMyName, textMyMoney;
    public Image imageAvatar;
    private void Awake()
    {
        instance = this;
    }

    public void LoadDataRanking()
    {

        QueryTop20();
        panelRanking.SetActive(true);
        textMyName.text = Global.userLogin.UserName;
        textMyMoney.text = Utility.ConvertMoneyFormat(Global.userLogin.Money);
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
    }

    public void QueryTop20()
    {

        SFSObject dataPacket = new SFSObject();
        // The server extension receives this query text, which asks for the top 20 users by money
        // in descending order; the TypeRequest tag is what HomeController matches in the reply.
        dataPacket.PutUtfString("sql", "SELECT * FROM `user` ORDER BY `user`.`money_user` DESC limit 20");
        dataPacket.PutUtfString("TypeRequest", "RankingMoney");
        SmartFoxConnection.SendReadyMsg("RequestDB", dataPacket);


    }

    public void QueryMyRank()
    {

        SFSObject dataPacket = new SFSObject();
        dataPacket.PutUtfString("sql", "SELECT * FROM `user` ORDER BY `user`.`money_user` DESC limit 20");
        dataPacket.PutUtfString("TypeRequest", "RankingMoney");
        SmartFoxConnection.SendReadyMsg("RequestDB", dataPacket);
    }

    public void ShowRankUser(SFSObject data)
    {
        // Destroy takes effect at the end of the frame, so old rows stay under the parent until
        // the new ones have been added.
        foreach (Transform child in parentItem)
        {
            Destroy(child.gameObject);
             
        }
        ISFSArray arr = data.GetSFSArray("data");
        // Ranks are numbered from 1 in the order of the reply, so the third element shows "3".
        int i = 0;
        foreach (SFSObject rankData in arr)
        {
            i++;
            GameObject item = Instantiate(prefabItem);
            item.transform.Find("TextRank").GetComponent<Text>().text = i.ToString();
            item.transform.Find("Text_Money_User").GetComponent<Text>().text = Utility.ConvertMoneyFormat(rankData.GetLong("money_user"));
            item.transform.Find("Infor User/TextNameUser").GetComponent<Text>().text = rankData.GetUtfString("name_user");

            // Each avatar loads asynchronously; the foreach-scoped item gives every callback its
            // own row.
            StartCoroutine(Utility.IELoadSprite(rankData.GetUtfString("url_avatar"), (Sprite resurt) =>
            {
                if (resurt != null)
                {
                    item.transform.Find("Infor User/ImageAvatar").GetComponent<Image>().sprite = resurt;
                }
                else
                {
                    Debug.Log("don't get image  : " + Global.userLogin.UrlAvatar);
                }
            }));

            // SetParent keeps the world position by default, so the scale is reset to 1 and z is
            // set to 0 afterwards.
            item.transform.SetParent(parentItem.transform);
            item.SetActive(true);
            item.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
            item.transform.position = new UnityEngine.Vector3(item.transform.position.x, item.transform.position.y, 0f);
        }
    }
    public void MyRank()
    {
    }
}
