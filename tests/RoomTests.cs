using System;
using System.Collections.Generic;
using FishServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

public class RoomTests
{
    const string Seat0 = "Players/Player0/UI/";
    const string Seat1 = "Players/Player1/UI/";
    const string Toast = "Canvas/Toast/PanelToast/TxtContent";
    const string Boss = "Canvas/InForBoss/InforBoss/";
    // Screen points of world (-6, 3), straight above my seat's gun, and (0, 2).
    const string Up = "press Aquarium 208 576";

    // Every draw gives a quarter: fish type 3 from (9, -2.5) to (-9, -2), the boss "Cá mập vàng" on the same path.
    class Quarter : System.Random
    {
        protected override double Sample() => 0.25;
    }

    static ServerSettings Set(double fish, double boss) => new ServerSettings { FishInterval = fish, BossInterval = boss, Random = new Quarter() };

    static Game Join(ServerSettings settings = null, string config = null)
    {
        Game game = new Game(settings: settings);
        if (config != null)
        {
            game.Server.Db.Execute("UPDATE config SET " + config);
        }
        game.Login("Lan");
        game.Do("click Canvas/Home/ButtonJoin");
        game.Until(() => Scenes.CURRENTSCENE == "GamePlay" && GameManager.instance != null && GameManager.instance.isStartGame);
        game.Frames(30);
        return game;
    }

    // A second player: a raw client that logs in, joins the room and hands on what the server sends it.
    static SmartFox Other(Game game, Action<string, SFSObject> on)
    {
        SmartFox sfs = new SmartFox();
        sfs.AddEventListener(SFSEvent.CONNECTION, e =>
        {
            SFSObject p = new SFSObject();
            p.PutInt("type", 1);
            p.PutUtfString("name", "Binh");
            sfs.Send(new LoginRequest("Binh", "", "", p));
        });
        sfs.AddEventListener(SFSEvent.LOGIN, e => sfs.Send(new ExtensionRequest("AutoJoinRoom", new SFSObject())));
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => on((string)e.Params["cmd"], (SFSObject)e.Params["params"]));
        sfs.Connect("127.0.0.1", game.Server.Port);
        return sfs;
    }

    static void Until(Game game, SmartFox other, Func<bool> condition)
    {
        game.Until(() =>
        {
            other.ProcessEvents();
            return condition();
        });
    }

    static void Send(SmartFox sfs, string cmd, params object[] pairs)
    {
        SFSObject p = new SFSObject();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            p.Put((string)pairs[i], pairs[i + 1]);
        }
        sfs.Send(new ExtensionRequest(cmd, p));
    }

    [Fact]
    public void JoinShowsTheSeatsAndOthersComeAndGo()
    {
        using (Game game = Join())
        {
            GameManager gm = GameManager.instance;
            Assert.Equal("Player1", game.Text(Seat0 + "TextNameUser"));
            Assert.Equal("6.000", game.Text(Seat0 + "TextMoneyUser"));
            Assert.Equal("10", game.Text(Seat0 + "Gun/TextMoneyGun"));
            Assert.True(game.Active(Seat0 + "ButtonAddGun"));
            Assert.False(game.Active(Seat1 + "TextNameUser"));

            SFSObject joined = null;
            SmartFox other = Other(game, (cmd, p) => joined = joined ?? p);
            Until(game, other, () => game.Active(Seat1 + "TextNameUser"));
            game.Frames(30);
            Assert.Same(gm.sprMaps[joined.GetInt("id_map")], gm.imgBackround.sprite);
            Assert.Equal(1, joined.GetInt("MyOrder"));
            Assert.Equal("Binh", game.Text(Seat1 + "TextNameUser"));
            Assert.Equal("6.000", game.Text(Seat1 + "TextMoneyUser"));
            Assert.False(game.Active(Seat1 + "ButtonAddGun"));
            Assert.Equal("Binh vừa vào phòng", game.Text(Toast));

            Send(other, "PlayerLeaveRoom");
            game.Until(() => !game.Active(Seat1 + "TextNameUser"));
            Assert.Equal("Binh vừa rời phòng", game.Text(Toast));
            other.Disconnect();
        }
    }

    [Fact]
    public void FishSwimsItsPathBackwardsAndLeaves()
    {
        using (Game game = Join(Set(60, 0)))
        {
            List<Fish> fishes = GameManager.instance.listFish;
            game.Until(() => fishes.Count == 1);
            Fish fish = fishes[0];
            game.Frames(1);
            Assert.Equal(3, fish.typeFish);
            Assert.True(fish.name.StartsWith("Fish3"));
            Assert.Equal(0.9f, fish.transform.localScale.x, 3);
            float x = fish.transform.position.x;
            Assert.InRange(x, 6, 9);
            Assert.Equal(-2.5f, fish.transform.position.y, 3);
            game.Frames(50);
            Assert.InRange(fish.transform.position.x, x - 2.3f, x - 2);
            game.Frames(200, 0.05f);
            Assert.Empty(fishes);
            Assert.True(fish == null);
        }
    }

    [Fact]
    public void HoldingOnTheAquariumShootsAndTheGunFollows()
    {
        using (Game game = Join())
        {
            Player me = GameManager.instance.MyPlayer();
            game.Do("press Aquarium 640 504");
            game.Frames(48);
            game.Do("release Aquarium");
            game.Until(() => Global.userLogin.Money == 5960);
            game.Frames(30);
            Assert.Equal(5960, Global.userLogin.Money);
            Assert.Equal("5.960", game.Text(Seat0 + "TextMoneyUser"));
            Assert.Equal(315, me.tfGun.eulerAngles.z, 1);
            Bullet bullet = UnityEngine.Object.FindObjectOfType<Bullet>();
            Assert.True(bullet.transform.position.x > -5 && bullet.transform.position.y - bullet.transform.position.x > -3.1f);
            Assert.Contains(SoundManager.Instance.shortSources, s => s.clip == SoundManager.Instance.audioGunFire[0]);

            game.Do(Up);
            game.Frames(2);
            Assert.Equal(0, me.tfGun.eulerAngles.z, 1);
            game.Do("release Aquarium");
        }
        using (Game game = Join(new ServerSettings { FishInterval = 0, BossInterval = 0, StartMoney = 5, DailyBonus = 0 }))
        {
            game.Do(Up);
            game.Do("release Aquarium");
            game.Until(() => game.Alert != null);
            Assert.Contains("không đủ tiền", game.Alert);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Bullet>());
        }
    }

    [Fact]
    public void ABulletCatchesAFishAndBouncesOffTheBorders()
    {
        using (Game game = Join(Set(60, 0)))
        {
            List<Fish> fishes = GameManager.instance.listFish;
            game.Until(() => fishes.Count == 1);
            Fish fish = fishes[0];
            game.Until(() => fish.transform.position.x < -5.6f);
            game.Do(Up);
            game.Until(() => fish.spriteFish.color.r < 1);
            game.Until(() => game.Active("Canvas/Effects/TextEatFish(Clone)"));
            game.Do("release Aquarium");
            Assert.Equal("40", game.Text("Canvas/Effects/TextEatFish(Clone)"));
            game.Until(() => fish == null);
            Assert.Empty(fishes);
            game.Frames(30);
            Assert.Equal(Utility.ConvertMoneyFormat(Global.userLogin.Money), game.Text(Seat0 + "TextMoneyUser"));
            Assert.Equal(0, (6000 - Global.userLogin.Money + 40) % 10);

            game.Frames(510);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Bullet>());
            game.Do("press Aquarium 1270 410");
            game.Do("release Aquarium");
            game.Until(() => UnityEngine.Object.FindObjectOfType<Bullet>() != null);
            Bullet bullet = UnityEngine.Object.FindObjectOfType<Bullet>();
            float angle = bullet.transform.eulerAngles.z;
            game.Until(() => bullet.transform.position.x > 8.5f);
            game.Frames(10);
            Assert.Equal(360 - angle, bullet.transform.eulerAngles.z, 1);
            game.Frames(500);
            Assert.True(bullet == null);
        }
    }

    [Fact]
    public void GunsStepAndWrap()
    {
        using (Game game = Join())
        {
            Gun gun = GameManager.instance.MyPlayer().gunPlayer;
            game.Do("click " + Seat0 + "ButtonAddGun");
            game.Until(() => game.Text(Seat0 + "Gun/TextMoneyGun") == "20");
            Assert.Contains(SoundManager.Instance.shortSources, s => s.clip == SoundManager.Instance.audioChangeGun);
            game.Do("click " + Seat0 + "ButtonSubGun");
            game.Do("click " + Seat0 + "ButtonSubGun");
            game.Until(() => game.Text(Seat0 + "Gun/TextMoneyGun") == "40");
            Assert.Same(GlobalGame.instance.guns[3], gun.imageGun.sprite);
            game.Do("click " + Seat0 + "ButtonAddGun");
            game.Until(() => game.Text(Seat0 + "Gun/TextMoneyGun") == "10");
            Assert.Equal(0, gun.TypeGun);
        }
    }

    [Fact]
    public void BossCountsDownSwimsAndIsCaught()
    {
        using (Game game = Join(Set(0, 0.5), "time_show_boss = 1, per_no_push_money_eat_boss = 0"))
        {
            Animator anim = InForBoss.instance.GetComponent<Animator>();
            game.Until(() => game.Active(Boss + "TextInforBoss"));
            Assert.Equal("Cá mập vàng xuất hiện trong 1s", game.Text(Boss + "TextInforBoss"));
            Assert.Equal("Cá mập vàng\n5.000", game.Text(Boss + "TextMoneyBoss"));
            game.Until(() => GameManager.instance.listFish.Count == 5);
            Assert.False(game.Active(Boss + "TextInforBoss"));
            FishBoss boss = UnityEngine.Object.FindObjectOfType<FishBoss>();
            game.Until(() => boss.transform.position.x < -5.6f);
            game.Do(Up);
            game.Until(() => game.Text(Boss + "TextMoneyBoss") == "Cá mập vàng\n5.010");
            game.Server.Db.Execute("UPDATE config SET per_no_push_money_eat_boss = 100");
            game.Until(() => anim.lastTrigger == "ShowMyEatBoss");
            game.Do("release Aquarium");
            Assert.Equal("Player1", game.Text("Canvas/InForBoss/TextNameUser"));
            Assert.False(game.Active(Boss.TrimEnd('/')));
            game.Do("click Canvas/InForBoss/ButtonShare");
            Assert.Contains(AndroidJavaObject.calls, c => c.Contains("startActivity"));

            // Binh catches the next boss with his first hit.
            int bossId = 0;
            SmartFox other = null;
            other = Other(game, (cmd, p) =>
            {
                if (cmd == "StartBoss" && bossId == 0)
                {
                    bossId = p.GetSFSObject("BossFish").GetInt("IdFish");
                    Send(other, "PlayerBuller", "x", 0f, "y", 0f, "z", 0f);
                }
                if (cmd == "PlayerBuller" && p.GetSFSObject("InfoPlayer").GetInt("OrderUser") == 1)
                {
                    Send(other, "PlayerShootFish", "IdBullet", p.GetInt("IdBullet"), "IdFish", bossId);
                }
            });
            Until(game, other, () => anim.lastTrigger == "ShowEatFish");
            Assert.Equal("Binh", game.Text("Canvas/InForBoss/TextNameUser"));

            // The next boss swims to its path's end.
            Until(game, other, () => game.Active(Boss + "TextMoneyBoss") && !game.Active(Boss + "TextInforBoss"));
            game.Frames(300, 0.1f);
            Assert.False(game.Active(Boss.TrimEnd('/')));
            other.Disconnect();
        }
    }
}
