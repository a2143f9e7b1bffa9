/*
 * Plays the room screen against the server. It covers seats and a second player joining and
 * leaving, fish paths, shooting and bullet bounces, gun steps, the boss countdown and catch, chat,
 * and losing the server. A Random whose draws are all 0.25 makes the server's spawns the same on
 * every run. A raw client connected to the same server acts as a second player. Its events are
 * processed once per stepped frame, so its replies only arrive while a test runs Frames or Until.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FishServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;
using static UnityEngine.Object;
using static FishServer.GameServerApp;

public class RoomTests
{
    const string Seat0 = "Players/Player0/UI/", Seat1 = "Players/Player1/UI/";
    const string Pop = "Canvas/Effects/TextEatFish(Clone)", Toast = "Canvas/Toast/PanelToast/TxtContent";
    const string Boss = "Canvas/InForBoss/InforBoss", Count = Boss + "/TextInforBoss", Prize = Boss + "/TextMoneyBoss";
    // Screen points: world (-6, 3), straight above my gun; 640 504 is (0, 2).
    const string Up = "press Aquarium 208 576";

    // Draws a quarter: fish type 3 from (9, -2.5) to (-9, -2), boss "Cá mập vàng" on the same path.
    class Quarter : System.Random
    {
        /// <summary>
        /// Every NextDouble returns 0.25, so the server's random choices come out the same on every
        /// run.
        /// </summary>
        protected override double Sample() => 0.25;
    }

    static GameManager Gm => GameManager.instance;

    /// <summary>
    /// The two intervals are in seconds, as the countdowns in these tests show.
    /// </summary>
    static ServerSettings Set(double fish, double boss) => new ServerSettings { FishInterval = fish, BossInterval = boss, Random = new Quarter() };

    static Game Join(ServerSettings settings = null, string config = null)
    {
        Game g = new Game(settings: settings);
        if (config != null)
        {
            g.Server.Db.Execute("UPDATE config SET " + config);
        }
        g.Login("Lan");
        g.Do("click Canvas/Home/ButtonJoin");
        // Waits until the game manager exists and reports the game started, then steps 30 frames
        // so the seats are drawn.
        g.Until(() => Gm != null && Gm.isStartGame);
        g.Frames(30);
        return g;
    }

    // A second player: a raw client that joins the room and hands on what it gets.
    static void Other(Game g, Action<SmartFox, string, SFSObject> on)
    {
        SmartFox sfs = new SmartFox();
        // The other player logs in with login type 1 under the name Binh, then asks to join a
        // room.
        sfs.AddEventListener(SFSEvent.CONNECTION, e => sfs.Send(new LoginRequest("Binh", "", "", Obj("type", 1, "name", "Binh"))));
        sfs.AddEventListener(SFSEvent.LOGIN, e => Send(sfs, "AutoJoinRoom"));
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => on(sfs, (string)e.Params["cmd"], (SFSObject)e.Params["params"]));
        sfs.Connect("127.0.0.1", g.Server.Port);
        // The pump loop runs as a coroutine on the sound manager, so the raw client handles its
        // events once per engine frame.
        SoundManager.Instance.StartCoroutine(Pump(sfs));
    }

    static IEnumerator Pump(SmartFox sfs)
    {
        while (true)
        {
            sfs.ProcessEvents();
            yield return null;
        }
    }

    // A room whose first fish comes one interval after it opens, and no other fish.
    static Game JoinForOneFish(out Fish fish)
    {
        ServerSettings settings = Set(2, 0);
        Game g = Join(settings);
        // 30 frames of 0.02 s is 0.6 s, less than the 2 s interval, so the room is still empty.
        Assert.Empty(Gm.listFish);
        g.Until(() => Gm.listFish.Count == 1);
        // The interval is changed on the same settings object the server was given, after the
        // first fish has come.
        settings.FishInterval = 0;
        fish = Gm.listFish[0];
        return g;
    }

    static void Send(SmartFox sfs, string cmd, params object[] pairs) => sfs.Send(new ExtensionRequest(cmd, Obj(pairs)));

    [Fact]
    public void JoinShowsTheSeatsOthersComeAndGoAndSeeMeLeave()
    {
        using Game g = Join();
        Assert.Equal("Player1", g.Text(Seat0 + "TextNameUser"));
        Assert.Equal("10", g.Text(Seat0 + "Gun/TextMoneyGun"));
        Assert.True(g.Active(Seat0 + "ButtonAddGun"));
        SFSObject joined = null;
        int left = -1;
        SmartFox other = null;
        Other(g, (o, cmd, p) =>
        {
            other = o;
            // Keeps only the first response Binh receives, which carries the room's map id.
            joined = joined ?? p;
            // Records the seat number in the latest PlayerLeaveRoom that Binh sees.
            left = cmd == "PlayerLeaveRoom" ? p.GetInt("OrderUser") : left;
        });
        g.Until(() => g.Active(Seat1 + "TextNameUser"));
        g.Frames(30);
        Assert.Same(Gm.sprMaps[joined.GetInt("id_map")], Gm.imgBackround.sprite);
        Assert.Equal("Binh", g.Text(Seat1 + "TextNameUser"));
        // Binh is also new, so Binh's first-day balance is 6.000.
        Assert.Equal("6.000", g.Text(Seat1 + "TextMoneyUser"));
        Assert.False(g.Active(Seat1 + "ButtonAddGun"));
        Assert.Equal("Binh vừa vào phòng", g.Text(Toast));

        g.Do("key Escape");
        // Escape leaves the room. Binh sees seat 0 leave and this client returns to Home.
        g.Until(() => left == 0 && g.Active("Canvas/Home"));
        g.Do("click Canvas/Home/ButtonJoin");
        g.Until(() => Gm != null && Gm.isStartGame && g.Active(Seat1 + "TextNameUser"));
        Send(other, "PlayerLeaveRoom");
        g.Until(() => !g.Active(Seat1 + "TextNameUser"));
        Assert.Equal("Binh vừa rời phòng", g.Text(Toast));
        g.Do("click Canvas/ButtonLeave");
        g.Until(() => g.Active("Canvas/Home"));
    }

    [Fact]
    public void FishSwimsItsPathBackwardsAndLeaves()
    {
        using Game g = JoinForOneFish(out Fish fish);
        g.Frames(1);
        Assert.StartsWith("Fish3", fish.name);
        // Checked to three decimals, like the y position below.
        Assert.Equal(0.9f, fish.transform.localScale.x, 3);
        float x = fish.transform.position.x;
        // The fish has already swum a little from x = 9.
        Assert.InRange(x, 6, 9);
        Assert.Equal(-2.5f, fish.transform.position.y, 3);
        g.Frames(50);
        // 50 frames × 0.02 s = 1 s of swimming covers 2 to 2.3 units to the left.
        Assert.InRange(fish.transform.position.x, x - 2.3f, x - 2);
        // 200 frames × 0.05 s = 10 s. At about 2.15 units per second, the 18-unit path takes about
        // 8.4 s.
        g.Frames(200, 0.05f);
        Assert.Empty(Gm.listFish);
        // Unity's == reports a destroyed object as null.
        Assert.True(fish == null);
    }

    [Fact]
    public void HoldingOnTheAquariumShootsAndTheGunFollows()
    {
        using Game g = Join();
        Player me = Gm.MyPlayer();
        g.Do("press Aquarium 640 504");
        g.Frames(48);
        g.Do("release Aquarium");
        // 48 frames of 0.02 s is 0.96 s of holding. The 40 coins spent are four shots from the
        // 10-coin gun.
        g.Until(() => Global.userLogin.Money == 5960);
        g.Frames(30);
        Assert.Equal("5.960", g.Text(Seat0 + "TextMoneyUser"));
        Assert.Equal(315, me.tfGun.eulerAngles.z, 1);
        // The last shot's bullet: the one least far along its way.
        Vector3 at = Array.ConvertAll(FindObjectsOfType<Bullet>(), b => b.transform.position).MinBy(p => p.x);
        // The check passes only if the last bullet is still near the gun's line of fire.
        Assert.True(at.x > -5 && at.y - at.x > -3.1f);
        Assert.Contains(SoundManager.Instance.shortSources, s => s.clip == SoundManager.Instance.audioGunFire[0]);

        // Pressing straight above the gun turns it back to 0°.
        g.Do(Up);
        g.Frames(2);
        Assert.Equal(0, me.tfGun.eulerAngles.z, 1);
    }

    [Fact]
    public void NoShotWithoutMoney()
    {
        using Game g = Join(new ServerSettings { FishInterval = 0, BossInterval = 0, StartMoney = 5, DailyBonus = 0 });
        g.Do(Up);
        g.Do("release Aquarium");
        g.Until(() => g.Alert != null);
        Assert.Contains("không đủ tiền", g.Alert);
        Assert.Null(FindObjectOfType<Bullet>());
    }

    [Fact]
    public void ABulletCatchesAFishAndBouncesOffTheBorders()
    {
        using Game g = JoinForOneFish(out Fish fish);
        // Waits for the fish to reach the gun's column near x = -6, so the bullets fired straight
        // up can hit it.
        g.Until(() => fish.transform.position.x < -5.6f);
        g.Do(Up);
        // A hit tints the fish, so its red channel drops below 1.
        g.Until(() => fish.spriteFish.color.r < 1);
        g.Until(() => g.Active(Pop));
        g.Do("release Aquarium");
        Assert.Equal("40", g.Text(Pop));
        g.Until(() => fish == null);
        g.Frames(30);
        // The seat's money text must match the balance after the catch.
        Assert.Equal(Utility.ConvertMoneyFormat(Global.userLogin.Money), g.Text(Seat0 + "TextMoneyUser"));

        // 510 frames of 0.02 s let every bullet left from the catch leave the screen.
        g.Frames(510);
        Assert.Null(FindObjectOfType<Bullet>());
        // A press at the right of the screen sends a shot toward the right border.
        g.Do("press Aquarium 1270 410");
        g.Do("release Aquarium");
        g.Until(() => FindObjectOfType<Bullet>() != null);
        Bullet bullet = FindObjectOfType<Bullet>();
        float angle = bullet.transform.eulerAngles.z;
        g.Until(() => bullet.transform.position.x > 8.5f);
        g.Frames(10);
        // A bounce off a vertical border mirrors the angle: for example, 60° comes back as 300°.
        Assert.Equal(360 - angle, bullet.transform.eulerAngles.z, 1);
        g.Frames(500);
        Assert.True(bullet == null);
    }

    [Fact]
    public void GunsStepAndWrap()
    {
        using Game g = Join();
        g.Do("click " + Seat0 + "ButtonAddGun");
        g.Until(() => g.Text(Seat0 + "Gun/TextMoneyGun") == "20");
        Assert.Contains(SoundManager.Instance.shortSources, s => s.clip == SoundManager.Instance.audioChangeGun);
        g.Do("click " + Seat0 + "ButtonSubGun");
        g.Do("click " + Seat0 + "ButtonSubGun");
        // Stepping down from 10 wraps to the top gun, 40, drawn with the sprite at index 3.
        // Stepping up from 40 wraps back to 10.
        g.Until(() => g.Text(Seat0 + "Gun/TextMoneyGun") == "40");
        Assert.Same(GlobalGame.instance.guns[3], Gm.MyPlayer().gunPlayer.imageGun.sprite);
        g.Do("click " + Seat0 + "ButtonAddGun");
        g.Until(() => g.Text(Seat0 + "Gun/TextMoneyGun") == "10");
    }

    [Fact]
    public void BossCountsDownSwimsAndIsCaught()
    {
        using Game g = Join(Set(0, 0.5), "time_show_boss = 1, per_no_push_money_eat_boss = 0");
        Animator anim = InForBoss.instance.GetComponent<Animator>();
        g.Until(() => g.Active(Count));
        Assert.Equal("Cá mập vàng xuất hiện trong 1s", g.Text(Count));
        Assert.Equal("Cá mập vàng\n5.000", g.Text(Prize));
        // The countdown is hidden once the fish list reaches five.
        g.Until(() => Gm.listFish.Count == 5);
        Assert.False(g.Active(Count));
        FishBoss boss = FindObjectOfType<FishBoss>();
        g.Until(() => boss.transform.position.x < -5.6f);
        g.Do(Up);
        // One 10-coin shot raises the boss prize from 5.000 to 5.010.
        g.Until(() => g.Text(Prize) == "Cá mập vàng\n5.010");
        // Raised to 100 before waiting for this player's catch.
        g.Server.Db.Execute("UPDATE config SET per_no_push_money_eat_boss = 100");
        g.Until(() => anim.lastTrigger == "ShowMyEatBoss");
        g.Do("release Aquarium");
        Assert.Equal("Player1", g.Text("Canvas/InForBoss/TextNameUser"));
        Assert.False(g.Active(Boss));
        g.Do("click Canvas/InForBoss/ButtonShare");
        g.Frames(1);
        // Sharing writes exactly one eatboss PNG to the persistent data folder. Single throws if
        // there are none or more than one.
        ComponentTests.Shared(Directory.GetFiles(Application.persistentDataPath, "eatboss*.png").Single());

        // Binh catches the next boss.
        int bossId = 0;
        Other(g, (o, cmd, p) =>
        {
            if (cmd == "StartBoss" && bossId == 0)
            {
                // Remembers only the first boss Binh sees and fires one bullet.
                bossId = p.GetSFSObject("BossFish").GetInt("IdFish");
                Send(o, "PlayerBuller", "x", 0f, "y", 0f, "z", 0f);
            }
            if (cmd == "PlayerBuller" && p.GetSFSObject("InfoPlayer").GetInt("OrderUser") == 1)
            {
                // The catch request needs the id of Binh's own bullet, taken from the server's
                // echo for seat 1.
                Send(o, "PlayerShootFish", "IdBullet", p.GetInt("IdBullet"), "IdFish", bossId);
            }
        });
        g.Until(() => anim.lastTrigger == "ShowEatFish");
        Assert.Equal("Binh", g.Text("Canvas/InForBoss/TextNameUser"));

        // The next boss swims to its path's end.
        g.Until(() => g.Active(Prize) && !g.Active(Count));
        // 300 frames × 0.1 s = 30 s, long enough for the uncaught boss to reach its path's end and
        // hide its info.
        g.Frames(300, 0.1f);
        Assert.False(g.Active(Boss));
    }

    [Fact]
    public void ChatReachesTheLogTheSeatAndTheCount()
    {
        using Game g = Join();
        const string Panel = "Canvas/Chat/PanelChat/";
        ChatController chat = FindObjectOfType<ChatController>();
        Transform log = Engine.FindPath(Panel + "Messages").transform;
        Func<int, string> row = i => log.GetChild(i).GetComponentInChildren<UnityEngine.UI.Text>(true).text;
        g.Do("click " + Panel + "ObjPanelChat/SimpleChats/SimpleChat(Clone)");
        g.Until(() => log.childCount == 1);
        Assert.Equal("Hay quá!", row(0));
        Assert.Equal("Hay quá!", chat.playerChats[0].txtContent.text);
        // 255 frames of 0.02 s = 5.1 s. By then the speech bubble's text is hidden.
        g.Frames(255);
        Assert.False(chat.playerChats[0].objTextChat.activeSelf);

        g.Do("click " + Panel + "ObjPanelChat/EmotionChats/EmotionChat(Clone)");
        g.Until(() => chat.playerChats[0].emotionChat.gameObject.activeSelf);
        Assert.Equal("emotion_1", chat.playerChats[0].emotionChat.sprite.name);

        g.Do("type " + Panel + "InputField a<b");
        g.Do("key Return");
        g.Until(() => log.childCount == 2);
        // A zero-width space follows the typed '<', so player text cannot open a rich-text tag in
        // the log.
        Assert.Equal("a<\u200Bb", row(1));
        // Sending with an empty field adds no row. Only "ok" brings the log to three.
        g.Do("click " + Panel + "ButtonSend");
        g.Do("type " + Panel + "InputField ok");
        g.Do("click " + Panel + "ButtonSend");
        g.Until(() => log.childCount == 3);
        Assert.Equal("ok", row(2));
        // The unread count stays 0 while the panel is open.
        Assert.Equal("0", chat.txtNumChat.text);

        // With the chat panel closed, Binh's message raises the unread count to 1.
        chat.panelChat.SetActive(false);
        SmartFox binh = null;
        Other(g, (o, cmd, p) =>
        {
            if (cmd == "PlayerJoinRoom")
            {
                binh = o;
                Send(o, "PlayerChatting", "IsChatEmotion", false, "Message", "hi");
            }
        });
        g.Until(() => log.childCount == 4);
        Assert.Equal("<size=30><color=blue>Binh: </color></size>hi", row(3));
        Assert.Equal("hi", chat.playerChats[1].txtContent.text);
        Assert.Equal("1", chat.txtNumChat.text);
        // An emoticon reaches a bubble that is hidden.
        chat.playerChats[1].gameObject.SetActive(false);
        Send(binh, "PlayerChatting", "IsChatEmotion", true, "Message", "emotion_1");
        // Receiving an emoticon makes the hidden bubble active again.
        g.Until(() => chat.playerChats[1].emotionChat.gameObject.activeInHierarchy);
    }

    [Fact]
    public void LosingTheServerInTheRoomGoesBackToLogin()
    {
        using Game g = Join();
        // Stopping the server while in the room must lead to the same alert and return to Login as
        // on the home screen.
        g.Server.Stop();
        g.Until(() => g.Alert == "Bạn bị mất kết nối");
        g.Do("click Canvas/AlertDialog/PanelAlerDialog/BtnOK");
        g.Until(() => g.Active("Canvas/PanelLogin"));
    }
}
