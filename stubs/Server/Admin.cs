// Stand-in for the game server extension: the admin commands (reward requests, game config, VIP users, top
// notices, mail, events and codes). No rights check: the client shows these tools to admins only.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace FishServer
{
    public partial class GameServerApp
    {
        void AddAdmin()
        {
            On("GetListRequestReward", (s, p) => SendRequestList(s));
            On("AutoReward", (s, p) => Db.Execute("UPDATE config SET auto_reward = $a", "$a", p.GetBool("isAutoReward")));
            On("AdminAcceptReward", AcceptReward);
            On(ToolConfig, (s, p) => s.Send(ToolConfig, Config()));
            On("ReloadInforGame", (s, p) =>
            {
                Db.Execute("UPDATE config SET per_eat_boss = $a, per_no_push_money_eat_boss = $b, per_vip_eat_boss = $c, "
                    + "time_show_boss = $d, is_active_get_card = $e, is_active_push_card = $f, is_active_iap = $g, mul_fish = $h",
                    "$a", p.GetInt("KeyPerEatBoss"), "$b", p.GetInt("KeyPerNoPushMoneyEatBoss"), "$c", p.GetInt("KeyPerVIPEatBoss"),
                    "$d", p.GetInt("TimeShowBoss"), "$e", p.GetBool("IsActiveGetCard"), "$f", p.GetBool("IsActivePushCard"),
                    "$g", p.GetBool("IsActiveIAP"), "$h", p.GetBool("KeyMulFish"));
                s.Send(ToolConfig, Config());
            });
            On("CmdAddUserVIP", (s, p) =>
            {
                Db.Execute("INSERT OR IGNORE INTO vip VALUES ($u)", "$u", p.GetInt("IdUser"));
                s.Send(ToolConfig, Config());
            });
            On("CmdRemoveUserVIP", (s, p) =>
            {
                Db.Execute("DELETE FROM vip WHERE id_user = $u", "$u", p.GetInt("IdUser"));
                s.Send(ToolConfig, Config());
            });
            On("SendNotifyTop", (s, p) =>
            {
                SFSObject top = Obj("Content", p.GetUtfString("Content"), "Url", p.GetUtfString("Url"),
                    "Type", p.GetInt("Type"), "Count", p.GetInt("Count"));
                foreach (Session x in sessions)
                {
                    if (x.UserId != 0)
                    {
                        x.Send("SendNotifyTop", top);
                    }
                }
            });
            On("SendMail", (s, p) => Mail(p.GetInt("IdUser"), p.GetUtfString("Title"), p.GetUtfString("Content")));
            On("CreateEvent", (s, p) =>
            {
                Db.Execute("INSERT INTO event (name_event, content_event, url_event, money_event, time_event) "
                    + "VALUES ($n, $c, $u, $m, $t)", "$n", p.GetUtfString("KeyNameEvent"), "$c", p.GetUtfString("KeyContentEvent"),
                    "$u", p.GetUtfString("KeyURLEvent"), "$m", p.GetInt("KeyMoneyEvent"), "$t", p.GetLong("KeyTimeEvent"));
                s.Send("GetAllEvent", AllEvents());
            });
            On("DeleteEvent", (s, p) =>
            {
                Db.Execute("DELETE FROM event WHERE id_event = $e; DELETE FROM event_code WHERE id_event = $e",
                    "$e", p.GetInt("KeyIdEvent"));
                s.Send("GetAllEvent", AllEvents());
            });
            On("AdminCreateCode", (s, p) =>
            {
                const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
                char[] code = new char[8];
                for (int i = 0; i < code.Length; i++)
                {
                    code[i] = letters[Settings.Random.Next(letters.Length)];
                }
                Db.Execute("INSERT INTO event_code (id_event, code) VALUES ($e, $c)", "$e", p.GetInt("KeyIdEvent"), "$c", new string(code));
                SendCodes(s, p.GetInt("KeyIdEvent"));
            });
            On("GetAllCode", (s, p) => SendCodes(s, p.GetInt("KeyIdEvent")));
        }

        const string ToolConfig = "CmdLoadDataConfig";

        SFSObject Config()
        {
            SFSObject c = Db.Row("SELECT * FROM config");
            List<int> vip = new List<int>();
            foreach (SFSObject row in Db.Query("SELECT id_user FROM vip ORDER BY id_user"))
            {
                vip.Add(row.GetInt("id_user"));
            }
            return Obj("KeyPerEatBoss", c.GetInt("per_eat_boss"), "KeyPerNoPushMoneyEatBoss", c.GetInt("per_no_push_money_eat_boss"),
                "KeyPerVIPEatBoss", c.GetInt("per_vip_eat_boss"), "TimeShowBoss", c.GetInt("time_show_boss"),
                "KeyListUserVIP", vip.ToArray(), "IsActiveGetCard", c.GetInt("is_active_get_card") != 0,
                "IsActivePushCard", c.GetInt("is_active_push_card") != 0, "IsActiveIAP", c.GetInt("is_active_iap") != 0,
                "KeyMulFish", c.GetInt("mul_fish") != 0, "isAutoReward", c.GetInt("auto_reward") != 0);
        }

        void SendCodes(Session s, int idEvent)
        {
            s.Send("GetAllCode", Obj("KeyListCodeEvent", Db.Query("SELECT code AS KeyCodeEvent, id_user AS IdUser FROM event_code "
                + "WHERE id_event = $e ORDER BY id_code", "$e", idEvent)));
        }

        void SendRequestList(Session s)
        {
            s.Send("GetListRequestReward", Obj("Data", Db.Query("SELECT q.id_request_reward, w.name_card, q.time_reward, "
                + "u.name_user, u.money_user, u.id_user, u.url_avatar, w.money_change FROM reward_request q "
                + "JOIN user u ON u.id_user = q.id_user JOIN reward w ON w.id_reward = q.id_reward "
                + "WHERE q.state = 0 ORDER BY q.id_request_reward"), "isAutoReward", Config().GetBool("isAutoReward")));
        }

        // TypeAccept -1 refuses (the coins go back), 0 gives the card the admin typed, 1 buys one from the provider.
        void AcceptReward(Session s, SFSObject p)
        {
            SFSObject q = Db.Row("SELECT q.id_request_reward, q.id_user, w.* FROM reward_request q JOIN reward w "
                + "ON w.id_reward = q.id_reward WHERE q.id_request_reward = $q AND q.state = 0", "$q", p.GetInt("IdReward"));
            int type = p.GetInt("TypeAccept");
            string content = p.GetUtfString("ContentAccept");
            if (q == null)
            {
                Notify(s, "Trao thưởng", "Yêu cầu không còn chờ xử lý", 0);
            }
            else if (type == -1)
            {
                Db.Execute("UPDATE reward_request SET state = -1 WHERE id_request_reward = $q", "$q", q.GetInt("id_request_reward"));
                long money = AddMoney(q.GetInt("id_user"), q.GetInt("money_change"), "Hoàn trả đổi thẻ " + q.GetUtfString("name_card"));
                Push(q.GetInt("id_user"), "CharngingCard", Obj("money_user", money));
                Mail(q.GetInt("id_user"), "Hủy đổi thẻ", content);
            }
            else
            {
                string[] card = type == 0 ? new[] { p.GetUtfString("SeriCard"), p.GetUtfString("NumberCard") }
                    : Cards.Buy(q.GetUtfString("name_telcom"), q.GetInt("value_reward"));
                if (card == null)
                {
                    Notify(s, "Trao thưởng", "Mua thẻ tự động thất bại: nhà cung cấp chưa thanh toán", 0);
                }
                else
                {
                    GiveCard(q.GetInt("id_request_reward"), content, card[0], card[1]);
                }
            }
            SendRequestList(s);
        }

        void GiveCard(int request, string content, string seri, string number)
        {
            SFSObject q = Db.Row("SELECT q.id_user, w.value_reward FROM reward_request q JOIN reward w ON w.id_reward = q.id_reward "
                + "WHERE q.id_request_reward = $q", "$q", request);
            Db.Execute("UPDATE reward_request SET state = 1, seri_card = $s, number_card = $n WHERE id_request_reward = $q; "
                + "UPDATE user SET money_get_card = money_get_card + $v WHERE id_user = $u",
                "$s", seri, "$n", number, "$q", request, "$v", q.GetInt("value_reward"), "$u", q.GetInt("id_user"));
            Mail(q.GetInt("id_user"), "Đổi thẻ thành công", content + "\nSeri: " + seri + "\nMã thẻ: " + number);
        }
    }
}
