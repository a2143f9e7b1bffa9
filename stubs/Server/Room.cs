// Stand-in for the game server extension: rooms of four seats that play on timers (fish, boss) and settle
// shots and catches. Money in a room is kept in the session and written back (one transaction) on leaving.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace FishServer
{
    class Room
    {
        public readonly Session[] Seats = new Session[4];
        public int Map;
        public readonly Dictionary<int, RoomFish> Fish = new Dictionary<int, RoomFish>();
        public readonly Dictionary<int, Shot> Shots = new Dictionary<int, Shot>();
        public int LastFishId, LastShotId;
        public double NextFish, NextBoss, BossStart;
        // Boss phase: 0 none, 1 announced (counting down), 2 swimming.
        public int BossPhase, BossType, BossMoney;
    }

    class RoomFish
    {
        public int Id, Type, Hits;
        public double End;
    }

    class Shot
    {
        public Session Shooter;
        public int Price;
        public double At;
    }

    public partial class GameServerApp
    {
        readonly List<Room> rooms = new List<Room>();

        double Now
        {
            get { return clock.Elapsed.TotalSeconds; }
        }

        void AddRoom()
        {
            On("AutoJoinRoom", JoinRoom);
            On("PlayerLeaveRoom", (s, p) => LeaveRoom(s));
            On("PlayerBuller", Shoot);
            On("PlayerShootFish", HitFish);
            On("PlayerChangeGun", (s, p) =>
            {
                if (s.Room != null)
                {
                    s.TypeGun = Math.Max(0, p.GetInt("TypeGun"));
                    ToRoom(s.Room, "PlayerChangeGun", Obj("InfoPlayer", Info(s)));
                }
            });
            On("PlayerChatting", (s, p) =>
            {
                if (s.Room != null)
                {
                    ToRoom(s.Room, "PlayerChatting", Obj("OrderUser", s.Order, "IsChatEmotion", p.GetBool("IsChatEmotion"),
                        "NameUser", s.Name, "IdUser", s.UserId, "Message", p.GetUtfString("Message") ?? ""));
                }
            });
        }

        static int Price(int typeGun)
        {
            return 10 * (typeGun + 1);
        }

        static SFSObject Info(Session s)
        {
            return Obj("OrderUser", s.Order, "IdUser", s.UserId, "NameUser", s.Name, "MoneyUser", s.Money,
                "UrlAvatarUser", s.UrlAvatar, "MoneyBullet", Price(s.TypeGun), "TypeGun", s.TypeGun);
        }

        static void ToRoom(Room r, string cmd, SFSObject data, Session except = null)
        {
            foreach (Session x in r.Seats)
            {
                if (x != null && x != except)
                {
                    x.Send(cmd, data);
                }
            }
        }

        void JoinRoom(Session s, SFSObject p)
        {
            LeaveRoom(s);
            Room r = rooms.Find(x => Array.IndexOf(x.Seats, null) >= 0);
            if (r == null)
            {
                r = new Room { Map = Settings.Random.Next(3), NextFish = Now + Settings.FishInterval, NextBoss = Now + Settings.BossInterval };
                rooms.Add(r);
            }
            s.Room = r;
            s.Order = Array.IndexOf(r.Seats, null);
            s.TypeGun = 0;
            s.Money = Money(s.UserId);
            s.RoomDelta = 0;
            r.Seats[s.Order] = s;
            SFSArray players = new SFSArray();
            foreach (Session x in r.Seats)
            {
                if (x != null)
                {
                    players.AddSFSObject(Info(x));
                }
            }
            s.Send("PlayerJoinRoom", Obj("MyOrder", s.Order, "id_map", r.Map, "Players", players));
            ToRoom(r, "PlayerJoinRoom", Info(s), s);
        }

        void LeaveRoom(Session s)
        {
            Room r = s.Room;
            if (r == null)
            {
                return;
            }
            s.Room = null;
            r.Seats[s.Order] = null;
            if (s.RoomDelta != 0)
            {
                AddMoney(s.UserId, s.RoomDelta, "Chơi phòng: tiền bắn và ăn cá");
                s.RoomDelta = 0;
            }
            ToRoom(r, "PlayerLeaveRoom", Obj("OrderUser", s.Order));
            if (Array.TrueForAll(r.Seats, x => x == null))
            {
                rooms.Remove(r);
            }
        }

        void Credit(Session s, long amount)
        {
            s.Money += amount;
            s.RoomDelta += amount;
        }

        void Shoot(Session s, SFSObject p)
        {
            Room r = s.Room;
            if (r == null)
            {
                return;
            }
            int price = Price(s.TypeGun);
            if (s.Money < price)
            {
                Notify(s, "Hết tiền", "Bạn không đủ tiền để bắn. Nạp thêm tiền?", 1);
                return;
            }
            Credit(s, -price);
            r.Shots[++r.LastShotId] = new Shot { Shooter = s, Price = price, At = Now };
            ToRoom(r, "PlayerBuller", Obj("IdBullet", r.LastShotId, "TypeGun", s.TypeGun, "x", p.GetFloat("x"),
                "y", p.GetFloat("y"), "z", p.GetFloat("z"), "InfoPlayer", Info(s)));
        }

        // Types 1-3 are caught by the first hit, type t > 3 by the (t - 2)th; a catch pays (type + 1) bullets.
        static int HitsNeeded(int type)
        {
            return type <= 3 ? 1 : type - 2;
        }

        void HitFish(Session s, SFSObject p)
        {
            Room r = s.Room;
            if (r == null || !r.Shots.Remove(p.GetInt("IdBullet"), out Shot shot) || shot.Shooter != s
                || !r.Fish.TryGetValue(p.GetInt("IdFish"), out RoomFish f))
            {
                return;
            }
            f.Hits++;
            if (f.Type < 100)
            {
                if (f.Hits >= HitsNeeded(f.Type))
                {
                    Catch(s, f, (f.Type + 1) * shot.Price);
                }
                return;
            }
            r.BossMoney += shot.Price;
            if (Settings.Random.Next(100) >= BossChance(s))
            {
                ToRoom(r, "UpdateBoss", Obj("Data", Obj("MoneyBoss", r.BossMoney)));
                return;
            }
            Catch(s, f, r.BossMoney);
            ToRoom(r, "EatBoss", Obj("InfoPlayer", Info(s), "BossFish", Obj("TypeBoss", f.Type, "MoneyBoss", r.BossMoney)));
            EndBoss(r);
        }

        void Catch(Session s, RoomFish f, int money)
        {
            s.Room.Fish.Remove(f.Id);
            Credit(s, money);
            ToRoom(s.Room, "PlayerEatFish", Obj("IdFish", f.Id, "Money", money, "InfoPlayer", Info(s)));
        }

        // Percent chance per hit, from the config: VIP users, users who never paid, everyone else.
        int BossChance(Session s)
        {
            SFSObject c = Config();
            if (Array.IndexOf(c.GetIntArray("KeyListUserVIP"), s.UserId) >= 0)
            {
                return c.GetInt("KeyPerVIPEatBoss");
            }
            SFSObject u = Db.Row("SELECT money_put_card + money_iap AS paid FROM user WHERE id_user = $u", "$u", s.UserId);
            return c.GetInt(u.GetInt("paid") == 0 ? "KeyPerNoPushMoneyEatBoss" : "KeyPerEatBoss");
        }

        void EndBoss(Room r)
        {
            r.BossPhase = 0;
            r.NextBoss = Now + Settings.BossInterval;
        }

        // A fish swims from one side (x = -9 or 9) to the other through random heights; the client plays the path
        // backwards. Escorts follow the boss's path a little above or below it.
        SFSObject NewFish(Room r, int type, bool fromLeft, float y0)
        {
            Random rnd = Settings.Random;
            float speed = type >= 100 ? 1f : 2.6f - 0.15f * type;
            SFSArray ways = new SFSArray();
            double length = 0;
            float px = 0, py = 0;
            for (int i = 0; i < 4; i++)
            {
                float x = (fromLeft ? -9f : 9f) * (1 - i * 2 / 3f);
                float y = Math.Clamp(y0 + (i == 0 ? 0 : (float)(rnd.NextDouble() * 2 - 1)), -5f, 5f);
                ways.AddSFSObject(Obj("x", x, "y", y));
                length += i == 0 ? 0 : Math.Sqrt((x - px) * (x - px) + (y - py) * (y - py));
                px = x;
                py = y;
            }
            RoomFish f = new RoomFish { Id = ++r.LastFishId, Type = type, End = Now + length / speed * 1.5 + 2 };
            r.Fish[f.Id] = f;
            return Obj("IdFish", f.Id, "TypeFish", type, "SpeedFish", speed,
                "ScaleFish", type >= 100 ? 1f : 0.8f + 0.4f * (float)rnd.NextDouble(), "Ways", ways);
        }

        float RandomY()
        {
            return (float)(Settings.Random.NextDouble() * 8 - 4);
        }

        void TickRoom(Room r)
        {
            double now = Now;
            foreach (RoomFish f in new List<RoomFish>(r.Fish.Values))
            {
                if (f.End < now)
                {
                    r.Fish.Remove(f.Id);
                    if (f.Type >= 100)
                    {
                        EndBoss(r);
                    }
                }
            }
            foreach (KeyValuePair<int, Shot> shot in new List<KeyValuePair<int, Shot>>(r.Shots))
            {
                if (shot.Value.At < now - 20 || shot.Value.Shooter.Room != r)
                {
                    r.Shots.Remove(shot.Key);
                }
            }
            if (Settings.FishInterval > 0 && now >= r.NextFish)
            {
                r.NextFish = now + Settings.FishInterval;
                for (int i = Config().GetBool("KeyMulFish") ? 2 : 1; i > 0; i--)
                {
                    ToRoom(r, "CreateFish", NewFish(r, Settings.Random.Next(1, 11), Settings.Random.Next(2) == 0, RandomY()));
                }
            }
            if (Settings.BossInterval > 0 && r.BossPhase == 0 && now >= r.NextBoss)
            {
                int time = Config().GetInt("TimeShowBoss");
                r.BossPhase = 1;
                r.BossType = Settings.Random.Next(100, 102);
                r.BossMoney = Settings.BossMoney;
                r.BossStart = now + time;
                ToRoom(r, "CreateBoss", Obj("NameBoss", r.BossType == 100 ? "Cá mập vàng" : "Rồng biển", "Time", time,
                    "MoneyBoss", r.BossMoney));
            }
            if (r.BossPhase == 1 && now >= r.BossStart)
            {
                r.BossPhase = 2;
                bool left = Settings.Random.Next(2) == 0;
                float y = RandomY();
                SFSArray group = new SFSArray();
                for (int i = 0; i < 4; i++)
                {
                    group.AddSFSObject(NewFish(r, Settings.Random.Next(1, 4), left, y + (i % 2 == 0 ? 1.5f : -1.5f)));
                }
                ToRoom(r, "StartBoss", Obj("BossFish", NewFish(r, r.BossType, left, y), "GroupFish", group));
            }
        }
    }
}
