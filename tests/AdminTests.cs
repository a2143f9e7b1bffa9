/*
 * Drives the admin tool end to end. Each test builds a Game with admin rights, may seed the server
 * database with raw SQL, and opens the admin panel through Open. From then on it acts only through
 * "click" and "type" command strings sent by game.Do. Results are read from the scene, by walking
 * Transform paths built from the constants below to Text, InputField and Toggle components, and
 * from the server, by scalar SQL through Db. Checks on lists, money and database rows are wrapped
 * in game.Until, while validation alerts are asserted straight after the click that raises them.
 */
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdminTests
{
    /// <summary>
    /// Paths nest by concatenation: R is the reward panel under P, L is its list parent and A is
    /// the accept sub-panel. So A + "ButtonBaseAccept" names
    /// "Canvas/ToolAdmin/PanelAdmin/PanelReward/PanelAcceptReward/ButtonBaseAccept". L has no
    /// trailing slash, unlike the others, so callers add "/" before a child name.
    /// </summary>
    const string P = "Canvas/ToolAdmin/PanelAdmin/", R = P + "PanelReward/", L = R + "TfParentReward", A = R + "PanelAcceptReward/";
    const string C = P + "PanelConfig/", N = P + "PanelNotifyTop/", E = P + "PanelEvent/", Ok = "Canvas/AlertDialog/PanelAlerDialog/BtnOK";
    /// <summary>
    /// Minh seeds a player with 1000 coins and no explicit id. Requests is a statement prefix that
    /// callers finish with value tuples in the order (id_user, id_reward, time_reward).
    /// </summary>
    const string Minh = "INSERT INTO user (id_login, type_login, name_user, money_user) VALUES ('m', 1, 'Minh', 1000);";
    const string Requests = "INSERT INTO reward_request (id_user, id_reward, time_reward) VALUES ";

    /// <summary>
    /// Logs in, dismisses the alert that follows with OK and opens the admin tool. It then waits
    /// until the reward list is active and the boss-eat field has text, so every test starts with
    /// both the request list and the config shown. Two more frames pass before the caller acts.
    /// </summary>
    static void Open(Game game, string name = "Lan")
    {
        game.Login(name);
        Click(game, Ok);
        Click(game, "Canvas/ToolAdmin/ButtonAdmin");
        game.Until(() => game.Active(L) && ToolAdminController.instance.inputPerEatBoss.text != "");
        game.Frames(2);
    }

    static void Click(Game game, string path)
    {
        game.Do("click " + path);
    }

    /// <summary>
    /// The text is appended in its ToString form after a space, so Type(game, path, 111) sends
    /// "type &lt;path&gt; 111"; passing "" leaves the command ending in that space.
    /// </summary>
    static void Type(Game game, string path, object text)
    {
        game.Do("type " + path + " " + text);
    }

    static Transform Kids(string path)
    {
        return Engine.FindPath(path).transform;
    }

    /// <summary>
    /// Row is the row-th child of the list, and name goes through Transform.Find, which splits on
    /// '/' and gives null when a segment is missing. A wrong name therefore throws a
    /// NullReferenceException here rather than failing an assert.
    /// </summary>
    static string Cell(string list, int row, string name)
    {
        return Kids(list).GetChild(row).Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// The lock serialises the query with any other code that locks the same Db object.
    /// Convert.ToInt64 turns a null scalar, as from a query that matches no rows, into 0, so such a
    /// query reads as 0 rather than throwing.
    /// </summary>
    static long Db(Game game, string sql)
    {
        lock (game.Server.Db)
        {
            SqliteCommand c = game.Server.Db.Connection.CreateCommand();
            c.CommandText = sql;
            return Convert.ToInt64(c.ExecuteScalar());
        }
    }

    /// <summary>
    /// Reads the Text on the first child of the newest child under Canvas/AlertDialog, which is
    /// where the config checks expect their floating messages.
    /// </summary>
    static string Float()
    {
        Transform t = Kids("Canvas/AlertDialog");
        return t.GetChild(t.childCount - 1).GetChild(0).GetComponent<Text>().text;
    }

    /// <summary>
    /// Fills every event field and submits. Money "" leaves the form incomplete, and a negative
    /// days puts the time in the past; these are the two rejections EventsAndCodes checks. The
    /// invariant culture keeps '/' as the date separator in the typed time.
    /// </summary>
    static void Event(Game game, string money, int days)
    {
        Click(game, P + "TabEvent");
        Type(game, E + "InputNameEvent", "Tết");
        Type(game, E + "InputContentEvent", "Lì xì");
        Type(game, E + "InputUrlEvent", "http://tet");
        Type(game, E + "InputMoneyBonus", money);
        Type(game, E + "TimePicker/InputTime", DateTime.Now.AddDays(days).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture));
        Click(game, E + "ButtonCreateEvent");
    }

    /// <summary>
    /// Seeds three pending requests for users 1 and 2. Per the comment below, user 2 is the admin,
    /// so Minh, inserted first, is user 1 and heads the list. ButtonSendCard is reached through
    /// Transform.Find, which takes the first child named ItemReward(Clone), so the three rounds act
    /// on requests 1, 2 and 3 in turn: accepted with a card, refused, and auto-accepted.
    /// </summary>
    [Fact]
    public void RewardRequests()
    {
        using (Game game = new Game(admin: true))
        {
            game.Server.Db.Execute(Minh + Requests + "(1, 1, 0), (2, 2, 0), (1, 3, 0)");
            Open(game);
            Assert.Equal(3, Kids(L).childCount);
            Assert.Equal("Minh", Cell(L, 0, "TextNameUser"));
            Click(game, R + "ToggleAutoReward");
            game.Until(() => Db(game, "SELECT auto_reward FROM config") == 1);

            Click(game, L + "/ItemReward(Clone)/ButtonSendCard");
            Assert.Contains("Minh.\nHệ thống trao thưởng cho bạn thẻ cào vietel 10K", Engine.FindPath(A + "InputContentReward").GetComponent<InputField>().text);
            Click(game, A + "ButtonBaseAccept");
            // The accept button asks for the card number, then the serial, then the content, each
            // alert appearing only once the earlier fields are filled. The refuse button instead
            // asks for a reason while the content is empty.
            Assert.Equal("Mã thẻ chưa có", game.Alert);
            Type(game, A + "InputNumberCardReward", 111);
            Click(game, A + "ButtonBaseAccept");
            Assert.Equal("Số seri chưa có", game.Alert);
            Type(game, A + "InputSeriReward", 222);
            Type(game, A + "InputContentReward", "");
            Click(game, A + "ButtonBaseAccept");
            Assert.Equal("Nhập nội dung trao thưởng", game.Alert);
            Click(game, A + "ButtonNotAccept");
            Assert.Equal("Nhập lý do không gởi mã thẻ", game.Alert);
            Type(game, A + "InputContentReward", "Thẻ");
            Click(game, A + "ButtonBaseAccept");
            Click(game, Ok);
            game.Until(() => Kids(L).childCount == 2);
            Assert.Equal(1, Db(game, "SELECT state FROM reward_request WHERE id_request_reward = 1"));
            Assert.Equal(1, Db(game, "SELECT COUNT(*) FROM mail WHERE id_user = 1 AND content LIKE '%Seri: 222%'"));

            // The refused request is the admin's own: Home shows the refund at once.
            long refunded = Db(game, "SELECT money_user + money_change FROM user, reward WHERE id_user = 2 AND id_reward = 2");
            Click(game, L + "/ItemReward(Clone)/ButtonSendCard");
            Click(game, A + "ButtonQuickCancel");
            Click(game, A + "ButtonNotAccept");
            Click(game, Ok);
            game.Until(() => Kids(L).childCount == 1);
            Assert.Equal(-1, Db(game, "SELECT state FROM reward_request WHERE id_request_reward = 2"));
            game.Until(() => game.Text("Canvas/Home/TextMoneyUser") == Utility.ConvertMoneyFormat(refunded));

            Click(game, L + "/ItemReward(Clone)/ButtonSendCard");
            Click(game, A + "ButtonAutoAccept");
            Click(game, Ok);
            // Auto-accepting request 3 must end in an alert containing "thất bại" and leave the
            // request at state 0.
            game.Until(() => game.Alert != null && game.Alert.Contains("thất bại"));
            Assert.Equal(0, Db(game, "SELECT state FROM reward_request WHERE id_request_reward = 3"));
        }
    }

    /// <summary>
    /// Seeds VIP user 7. Two reloads are rejected: 101 is over the limit of 100, and 50 fails
    /// against the VIP field's 10. After the 20 frames per_eat_boss must still be 5, so neither
    /// rejected reload reached the database.
    /// </summary>
    [Fact]
    public void GameConfigAndVipUsers()
    {
        using (Game game = new Game(admin: true))
        {
            game.Server.Db.Execute("INSERT INTO vip VALUES (7)");
            Open(game);
            Click(game, P + "TabConfig");
            Assert.Equal("10", Engine.FindPath(C + "InputPerEatBossVIP").GetComponent<InputField>().text);
            Assert.Equal("7", Cell(C + "ParentUserVip", 0, "TextIdUser"));
            Assert.True(Engine.FindPath(C + "ToggleActiveIAP").GetComponent<Toggle>().isOn);
            Type(game, C + "InputPerEatBoss", 101);
            Click(game, C + "ButtonReload");
            Assert.Equal("không được lớn hơn 100", Float());
            Type(game, C + "InputPerEatBoss", 50);
            Click(game, C + "ButtonReload");
            Assert.Equal("VIP < user", Float());
            Click(game, C + "ButtonAddVIP");
            Assert.Equal("Chưa nhập id user vip", game.Alert);
            game.Frames(20);
            Assert.Equal(5, Db(game, "SELECT per_eat_boss FROM config"));
            Type(game, C + "InputPerEatBoss", 20);
            Type(game, C + "InputPerEatBossVIP", 30);
            Click(game, C + "ToggleMulFish");
            Click(game, C + "ButtonReload");
            // Packs three settings into one number so a single Until checks them together: 20 *
            // 1000 + 30 * 10 + 1 = 20301, with mul_fish set to 1 by the toggle. The packing stays
            // unambiguous while mul_fish is one digit and per_vip_eat_boss is under 100.
            game.Until(() => Db(game, "SELECT per_eat_boss * 1000 + per_vip_eat_boss * 10 + mul_fish FROM config") == 20301);

            Type(game, C + "InputIdUserVIP", 9);
            Click(game, C + "ButtonAddVIP");
            game.Until(() => Kids(C + "ParentUserVip").childCount == 2);
            Assert.Equal("9", Cell(C + "ParentUserVip", 1, "TextIdUser"));
            // The first remove button found belongs to row 0, user 7. Hence the confirmation names
            // user 7, and the list is left holding only 9.
            Click(game, C + "ParentUserVip/ItemUserVIP(Clone)/ButtonRemove");
            Assert.Equal("bạn có muốn xóa user 7", game.Alert);
            Click(game, Ok);
            game.Until(() => Kids(C + "ParentUserVip").childCount == 1 && Cell(C + "ParentUserVip", 0, "TextIdUser") == "9");
        }
    }

    /// <summary>
    /// A send with no content or no URL is refused, and 20 frames later the top notice is still
    /// hidden. With the URL and count set, the notice shows the typed content.
    /// </summary>
    [Fact]
    public void TopNotice()
    {
        using (Game game = new Game(admin: true))
        {
            Open(game);
            Click(game, P + "TabNotifyTop");
            Click(game, N + "ButtonSendNotify");
            Assert.Equal("Vui lòng nhập nội dung", game.Alert);
            Type(game, N + "InputContent", "Khuyến mãi");
            Click(game, N + "ButtonSendNotify");
            Assert.Equal("Vui lòng nhập URL", game.Alert);
            game.Frames(20);
            Assert.False(game.Active("Canvas/TopNotify/PanelNotify"));
            Type(game, N + "InputUrl", "http://km");
            Type(game, N + "InputCount", 1);
            Click(game, N + "ButtonSendNotify");
            game.Until(() => game.Active("Canvas/TopNotify/PanelNotify"));
            Assert.Equal("Khuyến mãi", game.Text("Canvas/TopNotify/PanelNotify/TextContent"));
        }
    }

    /// <summary>
    /// The user row gets the fixed id 32238 and an id_login made of the device identifier plus
    /// "Khoa", the name Open then logs in with. The mail button must leave that user one unread
    /// mail with the fixed title.
    /// </summary>
    [Fact]
    public void MailToTheFixedUser()
    {
        using (Game game = new Game(admin: true))
        {
            game.Server.Db.Execute("INSERT INTO user (id_user, id_login, type_login, name_user) VALUES (32238, $l, 1, 'Khoa')",
                "$l", SystemInfo.deviceUniqueIdentifier + "Khoa");
            Open(game, "Khoa");
            Click(game, P + "TabNotifyTop");
            Click(game, N + "ButtonSendEmail");
            game.Until(() => game.Text("Canvas/Home/TextMailUnread") == "1");
            Assert.Equal(1, Db(game, "SELECT COUNT(*) FROM mail WHERE id_user = 32238 AND title = 'Khôi Phục mã thẻ'"));
        }
    }

    [Fact]
    public void EventsAndCodes()
    {
        using (Game game = new Game(admin: true))
        {
            Open(game);
            Event(game, "", 2);
            Assert.Equal("Nhập chưa đầy đủ thông tin", game.Alert);
            Event(game, "5000", -1);
            Assert.Equal("Thời gian phải lớn hơn thời gian hiện tại", game.Alert);
            Event(game, "5000", 2);
            game.Until(() => game.Text(E + "TextNameEvent") == "Tết");
            // Money is shown with dots as thousands separators, so 5000 appears as "5.000".
            Assert.Equal("5.000", game.Text(E + "TextMoneyEvent"));
            Assert.Equal("http://tet", game.Text(E + "TextLinkEvent"));
            Assert.Equal("Lì xì", game.Text(E + "TextContentEvent"));
            Assert.Equal(1, Db(game, "SELECT COUNT(*) FROM event"));

            Click(game, E + "BtnCreateGirlCode");
            Click(game, E + "BtnCreateGirlCode");
            game.Until(() => Db(game, "SELECT COUNT(*) FROM event_code") == 2);
            game.Server.Db.Execute("UPDATE event_code SET id_user = 1 WHERE id_code = 1");
            Click(game, E + "ButtonListCode");
            string list = E + "PanelListCode/ParentListCode";
            // Code 1 is marked as given to user 1 and appears in row 1, so the list puts code 2
            // first; row 0's code box is compared with code 2 read straight from the database.
            game.Until(() => Kids(list).childCount == 2 && Cell(list, 1, "TextIdUserGiven") == "1");
            Assert.Equal(game.Server.Db.Row("SELECT code FROM event_code WHERE id_code = 2").GetUtfString("code"),
                Kids(list).GetChild(0).Find("TextCode").GetComponent<InputField>().text);

            Click(game, E + "BtnDeleteEvent");
            Click(game, Ok);
            game.Until(() => Kids(E + "ParentEvent").childCount == 0);
            Assert.Equal(0, Db(game, "SELECT COUNT(*) FROM event"));
        }
    }

    /// <summary>
    /// The UPDATE has no WHERE clause, so every user row, Minh's included, gets 2000. Minh also
    /// gets one reward request, which puts his row in the list to reach ButtonInforUser, and one
    /// IAP row for product 'gold'. Adding 500 must raise the shown balance to "2.500", and a search
    /// for id 99 finds no user.
    /// </summary>
    [Fact]
    public void UserLookupAndAddMoney()
    {
        using (Game game = new Game(admin: true))
        {
            game.Server.Db.Execute(Minh + "UPDATE user SET money_user = 2000; " + Requests + "(1, 1, 0); INSERT INTO iap_request "
                + "(id_product_iap, time_create, time_success, state_iap, id_transaction, data, id_user) VALUES ('gold', 0, 0, 1, 'T1', '', 1)");
            Open(game);
            const string W = P + "PanelWatchInforUser/";
            Click(game, L + "/ItemReward(Clone)/ButtonInforUser");
            game.Until(() => game.Active(W + "TextNameUser") && game.Text(W + "TextNameUser") == "Minh" && Kids(W + "TrParentIAP").childCount == 1);
            Assert.Equal("2.000", game.Text(W + "TextMoneyUser"));
            game.Until(() => Kids(W + "TrParenTransaction").childCount == 1);
            Assert.Equal("2.000", Cell(W + "TrParenTransaction", 0, "TextMoneyNew"));
            Assert.Equal("gold", Cell(W + "TrParentIAP", 0, "id_product_iap"));

            Type(game, W + "InputMoney", 500);
            Click(game, W + "ButtonAddMoney");
            Click(game, Ok);
            game.Until(() => game.Alert == "Cộng tiền thành công" && game.Text(W + "TextMoneyUser") == "2.500");

            Click(game, P + "TabUser");
            Type(game, P + "PanelUser/InputIDUser", 99);
            Click(game, P + "PanelUser/ButtonSearch");
            game.Until(() => game.Alert == "Không tìm thấy user");
        }
    }

    /// <summary>
    /// Clicking each tab must leave exactly the panel of the same name active among the five
    /// checked. Ending on Reward also covers returning to the first tab after others.
    /// </summary>
    [Fact]
    public void DropdownShowsOnePanel()
    {
        using (Game game = new Game(admin: true))
        {
            Open(game);
            foreach (string tab in new[] { "User", "Config", "Reward" })
            {
                Click(game, P + "Tab" + tab);
                foreach (string panel in new[] { "Reward", "Config", "NotifyTop", "Event", "User" })
                {
                    Assert.Equal(panel == tab, game.Active(P + "Panel" + panel));
                }
            }
        }
    }
}
