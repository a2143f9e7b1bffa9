/*
 * Represents one seat at the table. PlayerJoinRoom shows the seat's UI, marks whether it is the
 * local user and fills it from server data through PlayerSetInfor. PlayerShoot and SetOriented aim
 * the gun at a point, and PlayerShoot hands the firing to Gun. The property setters do the UI
 * work: IsMyPlayer toggles objMyPlayers, MoneyPlayer animates the money text and copies the local
 * user's balance into Global.userLogin, and UrlAvarta loads the avatar sprite.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Player : MonoBehaviour
{
    /// <summary>
    /// These objects are shown only on the local user's seat and are toggled through IsMyPlayer.
    /// </summary>
    public List<GameObject> objMyPlayers;
    int idPlayer;
    long moneyPlayer;
    Coroutine corChangeMoney;
    bool isMyPlayer;
    string urlAvatar;
    string namePlayer;
    /// <summary>
    /// timeChangeMoney is the total animation time in seconds and per is the step count, so each
    /// step waits 0.05 s.
    /// </summary>
    float timeChangeMoney = 0.5f;
    int per = 10;
    public int orderPlayer;


    [Header("Main")]
    public GameObject UI;

    [Header("gun")]
    public Gun gunPlayer;
    public GameObject objFire;

    [Header("infor user")]
    public Image imageAvataUser;
    public Text textNameUser;
    public Text textMoneyUser;

    public int IdPlayer
    {
        get { return idPlayer; }
    }
    public long MoneyPlayer
    {
        get { return moneyPlayer; }
        set
        {
            // Stopping the running animation keeps two coroutines from writing the money text at
            // the same time.
            if (corChangeMoney != null) StopCoroutine(corChangeMoney);


            // The coroutine starts before moneyPlayer is replaced, so it counts from the old
            // balance to the new one.
            corChangeMoney = StartCoroutine(IEEffectChangeMoney(moneyPlayer, value));
            moneyPlayer = value;

            if (IsMyPlayer)
            {
                Global.userLogin.Money = value;
            }

        }
    }
    public bool IsMyPlayer
    {
        get { return isMyPlayer; }
        set
        {
            isMyPlayer = value;
            foreach (var item in objMyPlayers)
            {
                item.SetActive(value);
            }
        }
    }

    IEnumerator IEEffectChangeMoney(long moneyBegin, long moneyEnd)
    {
        // Integer division can leave a remainder: from 1000 to 1234 the step is 23 and the tenth
        // step shows 1230, so the line after the loop sets the exact 1234.
        long moneyStep = (moneyEnd - moneyBegin) / per;

        for (int i = 0; i < per; i++)
        {
            yield return new WaitForSeconds(timeChangeMoney / per);
            textMoneyUser.text = Utility.ConvertMoneyFormat(moneyBegin + moneyStep * (i + 1));
        }
        textMoneyUser.text = Utility.ConvertMoneyFormat(moneyEnd);
    }

    public string UrlAvarta
    {
        get { return urlAvatar; }
        set
        {
            // A sprite is loaded only when the URL changes, so sending the same avatar again
            // starts no new load.
            if (urlAvatar != value)
            {
                urlAvatar = value;
                StartCoroutine(Utility.IELoadSprite(urlAvatar, delegate (Sprite resurt)
                {
                    if (resurt != null)
                    {
                        imageAvataUser.sprite = resurt;
                    }
                    else
                    {
                        Debug.Log("don't get image  : " + urlAvatar);
                    }
                }));
            }
        }
    }
    public string NamePlayer
    {
        get { return namePlayer; }
        set
        {
            namePlayer = value;
            textNameUser.text = value;
        }
    }
    public Transform tfGun;



    public void PlayerShoot(Vector3 touchPosition, int idBullet, int typeGun)
    {

        // The shot and SetOriented both turn tfGun from this seat's position toward the given
        // point.
        tfGun.rotation = Utility.EulerQuaternion(transform.position, touchPosition);
        gunPlayer.GunFire(touchPosition, this, idBullet, typeGun);

    }

    public void SetOriented(Vector3 oriented)
    {
        tfGun.rotation = Utility.EulerQuaternion(transform.position, oriented);
    }

    /// <summary>
    /// IsMyPlayer is set before the info, so the first MoneyPlayer write already knows whose seat
    /// it is.
    /// </summary>
    public void PlayerJoinRoom(ISFSObject data, bool _isMyPlayer)
    {
        UI.SetActive(true);

        IsMyPlayer = _isMyPlayer;

        PlayerSetInfor(data);

        // The arrival toast is shown only for other players, and only once GameManager reports
        // that the game has started.
        if (isMyPlayer == false && GameManager.instance.isStartGame)
        {
            Toast.instance.ShowToast(data.GetUtfString("NameUser") + " vừa vào phòng");
        }
    }

    public void PlayerSetInfor(ISFSObject data)
    {
        idPlayer = data.GetInt("IdUser");
        NamePlayer = data.GetUtfString("NameUser");
        MoneyPlayer = data.GetLong("MoneyUser");
        orderPlayer = data.GetInt("OrderUser");
        UrlAvarta = data.GetUtfString("UrlAvatarUser");
        gunPlayer.textMoneyGun.text = data.GetInt("MoneyBullet").ToString();
        gunPlayer.TypeGun = data.GetInt("TypeGun");
    }

    public void PlayerLeaveRoom(SFSObject data)
    {
        UI.SetActive(false);
        Toast.instance.ShowToast(NamePlayer + " vừa rời phòng");

    }





}
