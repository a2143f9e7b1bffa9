/*
 * Connects server commands to GameManager handlers and builds the outgoing game messages.
 * ExcuteCMD handles incoming commands: it logs each command name and dispatches on the exact
 * string, so an unknown name goes no further than the log. The other static methods pack their
 * fields into an SFSObject and send it through SmartFoxConnection.SendReadyMsg.
 */
using Sfs2X.Entities.Data;
using UnityEngine;


public class SFSResponse
{


    public static void ExcuteCMD(SFSObject dataObj, string cmd, GameManager game)
    {
        Debug.Log(cmd);
        switch (cmd)
        {
            case "PlayerJoinRoom":
                game.EventPlayerJoinRoom(dataObj);
                break;

            case "CreateFish":
                game.EventCreateFish(dataObj);
                break;

            case "PlayerBuller":
                game.EventPlayerBuller(dataObj);
                break;

            case "PlayerEatFish":
                game.EventPlayerEatFish(dataObj);
                break;

            case "PlayerLeaveRoom":
                game.EventPlayerLeaveRoom(dataObj);
                break;

            case "PlayerChangeGun":
                game.EventPlayerChangeGun(dataObj);
                break;

            case "CreateBoss":
                game.EventCreateBoss(dataObj);
                break;

            case "StartBoss":
                game.EventStartBoss(dataObj);
                break;

            case "UpdateBoss":
                game.EventUpdateBoss(dataObj);
                break;

            // The server's EatBoss command is handled by EventBossDie.
            case "EatBoss":
                game.EventBossDie(dataObj);
                break;

        }
    }


    public static void LeaveRoom()
    {
        SmartFoxConnection.SendReadyMsg("PlayerLeaveRoom", new SFSObject());
    }
    /// <summary>
    /// Sends a shot toward pos as separate float x, y and z fields, along with the bullet type and
    /// the local seat order from GameManager.MyOrder.
    /// </summary>
    public static void PlayerBullet(Vector3 pos, int type)
    {
        SFSObject objData = new SFSObject();
        objData.PutInt("TypeBullet", type);
        objData.PutFloat("x", pos.x);
        objData.PutFloat("y", pos.y);
        objData.PutFloat("z", pos.z);
        objData.PutInt("OrderUser", GameManager.instance.MyOrder);
        SmartFoxConnection.SendReadyMsg("PlayerBuller", objData);
    }

    public static void PlayerShootFish(Bullet bullet, Fish fish)
    {
        // Only the client whose seat fired the bullet reports the hit; bullets from other seats
        // that touch a fish on this client send nothing.
        if (GameManager.instance.MyOrder == bullet.player.orderPlayer)
        {
            SFSObject objData = new SFSObject();
            objData.PutInt("IdBullet", bullet.idBullet);
            objData.PutInt("IdFish", fish.idFish);
            SmartFoxConnection.SendReadyMsg("PlayerShootFish", objData);
        }
    }


    public static void PlayerChangeGun(int typeGun)
    {
        SFSObject objData = new SFSObject();
        objData.PutInt("TypeGun", typeGun);
        SmartFoxConnection.SendReadyMsg("PlayerChangeGun", objData);
    }

    public static void SendCharngingCard(string typeCard, string seriCard, string numberCard)
    {
        SFSObject objData = new SFSObject();
        objData.PutUtfString("type_card", typeCard);
        objData.PutUtfString("seri_card", seriCard);
        objData.PutUtfString("number_card", numberCard);
        // The three card fields go out as strings together with the logged-in user's id.
        objData.PutInt("IdUser", Global.userLogin.IdUser);
        SmartFoxConnection.SendReadyMsg("CharngingCard", objData);
    }



}
