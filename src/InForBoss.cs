/*
 * Drives the boss panel. CreateBoss counts down to the boss's arrival and then shows the prize,
 * and UpdateInforBoss animates prize changes. BossStart hides the countdown, and BossEndMove hides
 * the whole panel. BossEat fills in the winner card, fires an Animator trigger that depends on
 * whether the local user won, and hides the panel. The share button captures the screen and sends
 * it through an Android share intent.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class InForBoss : MonoBehaviour
{
    public Text textInforBoss;
    public GameObject effectBoss;
    public Text textMoneyBoss;
    public GameObject inforBoss;
    int moneyBoss;
    string nameBoss;
    public static InForBoss instance;
    bool isCreate;
    Coroutine corEffectMoney;

    [Header("EatFish")]
    public Text textMoneyEat;
    public Image imgAvatar, imgBoss;
    public Text textNameUser;

    void Awake()
    {
        instance = this;
    }


    public void CreateBoss(SFSObject data)
    {
        StartCoroutine(IECreateBoss(data));
        // StartCoroutine runs the coroutine up to its first yield, so the panel and the prize
        // label are already set when this line runs.
        isCreate = true;
    }

    IEnumerator IECreateBoss(SFSObject data)
    {
        inforBoss.SetActive(true);
        textInforBoss.gameObject.SetActive(true);
        effectBoss.SetActive(true);

        nameBoss = data.GetUtfString("NameBoss");
        int time = data.GetInt("Time");
        moneyBoss = data.GetInt("MoneyBoss");

        textMoneyBoss.text = nameBoss + "\n" + Utility.ConvertMoneyFormat(moneyBoss);

        // Time 3 shows 3, 2 and 1 at one-second steps; ShowMoney then starts from moneyBoss, which
        // equals the target, so the label just settles.
        for (int i = time; i > 0; i--)
        {
            textInforBoss.text = nameBoss + " xuất hiện trong " + i + "s";
            yield return new WaitForSeconds(1);
        }

        ShowMoney(moneyBoss);
    }

    public void ShowMoney(int money)
    {
        if (corEffectMoney != null)
        {
            StopCoroutine(corEffectMoney);
        }
        // Stopping the previous animation means a new update restarts the count from the stored
        // moneyBoss.
        corEffectMoney = StartCoroutine(EffectMoneyBoss(money));
    }

    IEnumerator EffectMoneyBoss(int money)
    {
        int moneyTemp = moneyBoss;
        for (int i = 0; i < 10; i++)
        {
            // Integer interpolation over ten steps: going from 1000 to 2000 shows 1000, 1100 and
            // so on up to 1900 at 0.1 s intervals, and the line after the loop shows exactly 2000.
            textMoneyBoss.text = nameBoss + "\n" + Utility.ConvertMoneyFormat(moneyTemp + (money - moneyTemp) * i / 10);
            yield return new WaitForSeconds(0.1f);
        }
        textMoneyBoss.text = nameBoss + "\n" + Utility.ConvertMoneyFormat(money);
    }

    public void UpdateInforBoss(SFSObject data)
    {
        // The animation reads the old prize as it starts, so the new one is stored after it and
        // the label counts up.
        ShowMoney(data.GetInt("MoneyBoss"));
        moneyBoss = data.GetInt("MoneyBoss");
    }

    public void BossStart(SFSObject data)
    {
        textInforBoss.gameObject.SetActive(false);
    }

    public void BossEndMove()
    {
        textInforBoss.gameObject.SetActive(false);
        effectBoss.SetActive(false);
        inforBoss.SetActive(false);
    }

    public void BossEat(SFSObject data)
    {
        ISFSObject infoPlayer = data.GetSFSObject("InfoPlayer");
        ISFSObject infoBoss = data.GetSFSObject("BossFish");

        int typeBoss = infoBoss.GetInt("TypeBoss");
        long money = infoBoss.GetInt("MoneyBoss");

        textMoneyEat.text = Utility.ConvertMoneyFormat(money);
        textNameUser.text =  infoPlayer.GetUtfString("NameUser");
        // The avatar arrives asynchronously; if it fails to load, the previous sprite stays.
        StartCoroutine(Utility.IELoadSprite(infoPlayer.GetUtfString("UrlAvatarUser"), (resurt) =>
        {
            if (resurt != null)
            {
                imgAvatar.sprite = resurt;
            }
            else
            {
                Debug.Log("don't get image  : " + Global.userLogin.UrlAvatar);
            }
        }));

        // The boss type must be registered in GlobalGame's lookup.
        imgBoss.sprite = GlobalGame.instance.GetFish(typeBoss).spriteFish.sprite;
        if(infoPlayer.GetInt("IdUser") == Global.userLogin.IdUser)
        {
            // The local user's win and another player's win use different Animator triggers;
            // OnClickCloseShowEatBoss closes the first.
            gameObject.GetComponent<Animator>().SetTrigger("ShowMyEatBoss");
        }
        else
        {
            gameObject.GetComponent<Animator>().SetTrigger("ShowEatFish");
        }
        BossEndMove();
    }

    public void OnClickCloseShowEatBoss()
    {
        gameObject.GetComponent<Animator>().SetTrigger("CloseMyEatBoss");
    }
    public void OnClickShare()
    {
        StartCoroutine(ShareScreenEatBoss());
    }

    public IEnumerator ShareScreenEatBoss()
    {
        // ReadPixels copies from the render target that is active at call time, at full screen
        // size: the frame can be read only once it is drawn.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
       
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        byte[] imageByte = texture.EncodeToPNG();
        Destroy(texture);
        // Ticks give each capture a distinct file name.
        string path = Application.persistentDataPath + "/eatboss" + System.DateTime.Now.Ticks + ".png";
        File.WriteAllBytes(path, imageByte);
        // The intent is built through Unity's Java bridge, so this runs only on Android.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The file goes through the app's FileProvider (Plugins/Android), as a content address the receiver may read.
        AndroidJavaClass uriClass = new AndroidJavaClass("androidx.core.content.FileProvider");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity,
            Application.identifier + ".fileprovider", new AndroidJavaObject("java.io.File", path));
        intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Color Shoot");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Diệt boss");
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        // Starts the send intent from the current Unity activity.
        currentActivity.Call("startActivity", intentObject);
    }
}
