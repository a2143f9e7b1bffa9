// Stand-in for the game server extension: login, daily bonus and the lobby commands (mail, events and codes,
// reward shop, ads, card top-up, the client's own SQL statements).
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace FishServer
{
    public partial class GameServerApp
    {
        void AddLobby()
        {
            On("RequestDB", RequestDB);
            On("UpdateDB", UpdateDB);
            On("GetMail", GetMail);
            On("ReadMail", (s, p) => Db.Execute("UPDATE mail SET status_mail = 1 WHERE id_mail = $m AND id_user = $u",
                "$m", p.GetInt("IdMail"), "$u", s.UserId));
            On("DeleteMail", (s, p) => Db.Execute("DELETE FROM mail WHERE id_mail = $m AND id_user = $u",
                "$m", p.GetInt("IdMail"), "$u", s.UserId));
            On("GetAllEvent", (s, p) => s.Send("GetAllEvent", AllEvents()));
            On("UserPutCode", UserPutCode);
            On("GetInfoReward", (s, p) => s.Send("GetInfoReward", Obj("Data", Db.Query(
                "SELECT id_reward, value_reward, name_telcom, money_change, name_card FROM reward ORDER BY id_reward"))));
            On("UserRequestReward", UserRequestReward);
            On("CheckAds", (s, p) =>
            {
                if (AdsAllowed(s))
                {
                    s.Send("WatchADS", new SFSObject());
                }
            });
            On("WatchADSComple", WatchAdsComplete);
            On("CharngingCard", ChargeCard);
        }

        void Login(Session s, string idLogin, SFSObject p)
        {
            int type = p.ContainsKey("type") ? p.GetInt("type") : 1;
            string name = p.GetUtfString("name") ?? "";
            if (string.IsNullOrEmpty(idLogin) || s.UserId != 0)
            {
                s.Write(Wire.LoginError, s.UserId != 0 ? "Đã đăng nhập" : "Tài khoản không hợp lệ", Obj("code", 2));
                return;
            }
            SFSObject user = Db.Row("SELECT * FROM user WHERE id_login = $l", "$l", idLogin);
            int id;
            if (user == null)
            {
                // The stand-in knows no pictures: every new user's avatar address stays empty.
                id = (int)Db.Insert("INSERT INTO user (id_login, type_login, name_user) VALUES ($l, $t, $n)",
                    "$l", idLogin, "$t", type, "$n", name);
                if (name == "")
                {
                    Db.Execute("UPDATE user SET name_user = $n WHERE id_user = $id", "$n", "Player" + id, "$id", id);
                }
                AddMoney(id, Settings.StartMoney, "Tiền tặng tài khoản mới");
            }
            else
            {
                id = user.GetInt("id_user");
                if (name != "")
                {
                    Db.Execute("UPDATE user SET name_user = $n WHERE id_user = $id", "$n", name, "$id", id);
                }
            }
            user = Db.Row("SELECT * FROM user WHERE id_user = $id", "$id", id);

            // The first login of a day pays the bonus: consecutive days count on from yesterday, else restart at 1.
            DateTime today = Settings.Now().Date;
            long last = user.GetLong("last_login");
            DateTime lastDay = last == 0 ? DateTime.MinValue : DateTimeOffset.FromUnixTimeMilliseconds(last).LocalDateTime.Date;
            int days = user.GetInt("login_count");
            int numAds = user.GetInt("num_ads");
            long bonus = 0;
            if (lastDay < today)
            {
                days = lastDay == today.AddDays(-1) ? days + 1 : 1;
                numAds = 0;
                bonus = Settings.DailyBonus * Math.Min(days, Settings.DailyBonusMaxDays);
                AddMoney(id, bonus, "Thưởng đăng nhập " + days + " ngày liên tiếp");
            }
            Db.Execute("UPDATE user SET last_login = $t, login_count = $c, num_ads = $a WHERE id_user = $id",
                "$t", NowMs, "$c", days, "$a", numAds, "$id", id);

            s.UserId = id;
            s.Name = user.GetUtfString("name_user");
            s.UrlAvatar = user.GetUtfString("url_avatar");
            // Home counts the bonus up from the money before it.
            SFSObject data = Obj("IdUser", id, "UserName", s.Name, "Money", Money(id) - bonus, "UrlAvatar", s.UrlAvatar,
                "NumAds", numAds, "MoneyDailyBonus", bonus, "LoginCountConsecutive", days,
                "IsActiveGetCard", Config().GetBool("IsActiveGetCard"));
            s.Write(Wire.LoginOk, s.Name, Obj("id", id, "data", data));
        }

        // Only the statements the ranking and the admin user lookup send are run, any other SQL is refused; their
        // values come apart from the text, under the names of their parameters ($id, $money).
        static readonly string[] Statements =
        {
            "SELECT * FROM `user` ORDER BY `user`.`money_user` DESC limit 20",
            "SELECT * FROM `user` WHERE id_user = $id",
            "SELECT * FROM `transation` WHERE id_user = $id ORDER BY date_transaction DESC  limit 100",
            "SELECT * FROM `iap_request` WHERE id_user = $id ORDER BY time_create DESC  limit 100",
            "UPDATE user SET money_user = money_user + $money WHERE `user`.`id_user` = $id"
        };

        static string Statement(SFSObject p, out object[] args)
        {
            string sql = p.GetUtfString("sql");
            if (Array.IndexOf(Statements, sql) < 0)
            {
                throw new InvalidOperationException("Câu lệnh không được phép");
            }
            args = p.GetKeys().Where(k => k.StartsWith("$")).SelectMany(k => new[] { k, p.Get(k) }).ToArray();
            return sql;
        }

        void RequestDB(Session s, SFSObject p)
        {
            s.Send("RequestDB", Obj("TypeRequest", p.GetUtfString("TypeRequest"), "data", Db.Query(Statement(p, out object[] args), args)));
        }

        void UpdateDB(Session s, SFSObject p)
        {
            int rows = Db.Execute(Statement(p, out object[] args), args);
            s.Send("UpdateDB", Obj("TypeRequest", p.GetUtfString("TypeRequest"), "IsUpdate", rows > 0));
        }

        void GetMail(Session s, SFSObject p)
        {
            s.Send("GetMail", Obj("Data", Db.Query("SELECT id_mail, title, content, status_mail, name_user_send, is_admin, "
                + "time_send_mail FROM mail WHERE id_user = $u ORDER BY id_mail DESC", "$u", s.UserId)));
        }

        SFSObject AllEvents()
        {
            return Obj("KeyAllEvent", Db.Query("SELECT id_event AS KeyIdEvent, name_event AS KeyNameEvent, "
                + "content_event AS KeyContentEvent, url_event AS KeyURLEvent, money_event AS KeyMoneyEvent, "
                + "time_event AS KeyTimeEvent FROM event ORDER BY id_event"));
        }

        void UserPutCode(Session s, SFSObject p)
        {
            SFSObject ev = Db.Row("SELECT * FROM event WHERE id_event = $e", "$e", p.GetInt("KeyIdEvent"));
            SFSObject code = Db.Row("SELECT * FROM event_code WHERE id_event = $e AND code = $c",
                "$e", p.GetInt("KeyIdEvent"), "$c", (p.GetUtfString("KeyCodeEvent") ?? "").Trim());
            string error = ev == null || code == null ? "Mã không đúng"
                : code.GetInt("id_user") != 0 ? "Mã đã được sử dụng"
                : ev.GetLong("time_event") < NowMs ? "Sự kiện đã kết thúc" : null;
            if (error != null)
            {
                Notify(s, "Nhập mã", error, 0);
                return;
            }
            Db.Execute("UPDATE event_code SET id_user = $u WHERE id_code = $c", "$u", s.UserId, "$c", code.GetInt("id_code"));
            int add = ev.GetInt("money_event");
            long money = AddMoney(s.UserId, add, "Mã sự kiện " + ev.GetUtfString("name_event"));
            s.Send("UserPutCode", Obj("money_user", money, "MoneyAdd", add));
        }

        void UserRequestReward(Session s, SFSObject p)
        {
            SFSObject reward = Db.Row("SELECT * FROM reward WHERE id_reward = $r", "$r", p.GetInt("IdReward"));
            if (reward == null || !Config().GetBool("IsActiveGetCard"))
            {
                Notify(s, "Đổi thẻ", "Chức năng đổi thẻ không có sẵn", 0);
                return;
            }
            int price = reward.GetInt("money_change");
            if (Money(s.UserId) < price)
            {
                Notify(s, "Đổi thẻ", "Bạn không đủ tiền để đổi thẻ " + reward.GetUtfString("name_card"), 0);
                return;
            }
            long money = AddMoney(s.UserId, -price, "Đổi thẻ " + reward.GetUtfString("name_card"));
            int request = (int)Db.Insert("INSERT INTO reward_request (id_user, id_reward, time_reward) VALUES ($u, $r, $t)",
                "$u", s.UserId, "$r", reward.GetInt("id_reward"), "$t", NowMs);
            // CharngingCard is the client's notice of a new balance, shown in Home.
            s.Send("CharngingCard", Obj("money_user", money));
            Notify(s, "Đổi thẻ", "Yêu cầu đổi thẻ " + reward.GetUtfString("name_card") + " đã được ghi nhận", 0);
            if (Config().GetBool("isAutoReward"))
            {
                string[] card = Cards.Buy(reward.GetUtfString("name_telcom"), reward.GetInt("value_reward"));
                if (card != null)
                {
                    GiveCard(request, "Hệ thống trao thưởng cho bạn thẻ cào " + reward.GetUtfString("name_card"), card[0], card[1]);
                }
            }
        }

        bool AdsAllowed(Session s)
        {
            SFSObject user = Db.Row("SELECT money_user, num_ads FROM user WHERE id_user = $u", "$u", s.UserId);
            string error = user.GetLong("money_user") >= Settings.AdsMaxMoney ? "Số tiền bạn phải nhỏ hơn " + Settings.AdsMaxMoney
                : user.GetInt("num_ads") >= Settings.AdsPerDay ? "Bạn đã xem quá " + Settings.AdsPerDay + " lần trong ngày" : null;
            if (error != null)
            {
                Notify(s, "Xem quảng cáo", error, 0);
            }
            return error == null;
        }

        void WatchAdsComplete(Session s, SFSObject p)
        {
            if (!AdsAllowed(s))
            {
                return;
            }
            Db.Execute("UPDATE user SET num_ads = num_ads + 1 WHERE id_user = $u", "$u", s.UserId);
            long money = AddMoney(s.UserId, Settings.AdsCoins, "Xem quảng cáo");
            s.Send("CharngingCard", Obj("money_user", money));
        }

        void ChargeCard(Session s, SFSObject p)
        {
            int value = Config().GetBool("IsActivePushCard")
                ? Cards.Charge(p.GetUtfString("type_card"), p.GetUtfString("seri_card"), p.GetUtfString("number_card")) : 0;
            if (value == 0)
            {
                Notify(s, "Nạp thẻ", "Thẻ không hợp lệ hoặc chưa được thanh toán", 0);
                return;
            }
            Db.Execute("UPDATE user SET money_put_card = money_put_card + $v WHERE id_user = $u", "$v", value, "$u", s.UserId);
            long money = AddMoney(s.UserId, value, "Nạp thẻ " + p.GetUtfString("type_card") + " " + value);
            s.Send("CharngingCard", Obj("money_user", money));
        }
    }
}
