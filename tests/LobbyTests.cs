/*
 * Checks the lobby after a device login: the home buttons, mail, ranking, event codes, the reward
 * shop, ad rewards, pushed notices, card top-up and settings. Each test seeds the database through
 * Home, drives clicks and typing, then checks UI text and database rows. When a test changes
 * values straight in the database, it logs in again to make the client load them. Money texts use
 * a dot as the thousands separator. The balance after the first day's bonus is 6.000.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FishServer.GameServerApp;

public class LobbyTests
{
    const string Panel = "Canvas/AlertDialog/PanelAlerDialog/";

    static Game Home(string setup = null)
    {
        // The setup SQL runs after the server starts but before login, so the client loads the
        // seeded rows at login.
        Game game = new Game();
        if (setup != null)
        {
            game.Server.Db.Execute(setup);
        }
        game.Login("Lan");
        // Dismisses the daily-bonus alert that a first login shows.
        game.Do("click " + Panel + "BtnOK");
        // 120 frames give the home screen time to settle after the dialog. The shown balance
        // becomes 6.000, not 5.000.
        game.Frames(120);
        return game;
    }

    static void Relogin(Game game)
    {
        // Logging out and in again makes the client fetch values that a test changed in the
        // database.
        game.Do("click Canvas/Setting/ButtonLogout");
        game.Until(() => game.Active("Canvas/PanelLogin"));
        game.Login("Lan");
    }

    static int Rows(string path)
    {
        int count = 0;
        foreach (Transform row in Engine.FindPath(path).transform)
        {
            // Only active rows count, so hidden list items do not add to the total.
            count += row.gameObject.activeSelf ? 1 : 0;
        }
        return count;
    }

    [Fact]
    public void HomeShowsTheUserAndItsButtons()
    {
        using (Game game = Home())
        {
            // Waits for this log line before checking the buttons, so the home screen has done its
            // loading.
            game.Until(() => Debug.logged.Exists(l => l.StartsWith("don't get image")));
            Assert.True(game.Active("Canvas/Home/ButtonShop"));
            Assert.Equal(Color.white, HomeController.instance.imgButtonAds.color);
            // Turns off card rewards and raises the balance to 20000. After the relogin the shop
            // button is hidden and the ad button turns gray.
            game.Server.Db.Execute("UPDATE config SET is_active_get_card = 0; UPDATE user SET money_user = 20000");
            Relogin(game);
            Assert.False(game.Active("Canvas/Home/ButtonShop"));
            Assert.Equal(Color.gray, HomeController.instance.imgButtonAds.color);
        }
    }

    [Fact]
    public void MailIsListedReadOnceDeletedAndReloadedOnNewMail()
    {
        string insert = "INSERT INTO mail (id_user, title, content, name_user_send, is_admin, time_send_mail) VALUES ";
        // Two unread admin mails for user 1 with equal send times.
        using (Game game = Home(insert + "(1, 'A', 'a', 'Admin', 1, 0), (1, 'B', 'b', 'Admin', 1, 0)"))
        {
            const string list = "Canvas/BoxMail/PanelMail/ParentListMail";
            Assert.Equal("2", game.Text("Canvas/Home/TextMailUnread"));
            game.Do("click Canvas/Home/ButtonMail");
            game.Do("click " + list + "/ItemMail(Clone)");
            // The first row holds mail B, the later insert.
            Assert.Equal("B", game.Text("Canvas/BoxMail/PanelMail/TextTitleMail"));
            game.Do("click " + list + "/ItemMail(Clone)");
            // The unread counter is checked after the second click on the row. It falls from 2 to
            // 1.
            Assert.Equal("1", game.Text("Canvas/Home/TextMailUnread"));
            // Reading the mail also marks it read in the database, and this waits for that write.
            game.Until(() => game.Server.Db.Row("SELECT status_mail FROM mail WHERE title = 'B'").GetInt("status_mail") == 1);

            game.Do("click Canvas/BoxMail/PanelMail/BtnDeleteMail");
            game.Do("click " + Panel + "BtnOK");
            // One frame is enough for the row to leave the list. The database delete is then
            // awaited on its own.
            game.Frames(1);
            Assert.Equal(1, Rows(list));
            game.Until(() => game.Server.Db.Query("SELECT * FROM mail").Count == 1);

            game.Server.Db.Execute(insert + "(1, 'C', 'c', 'Admin', 1, 0)");
            // A pushed NewMail reloads the list. The new row for mail C brings it back to two, and
            // the mail sound plays.
            game.Server.Push(1, "NewMail", Obj());
            game.Until(() => Rows(list) == 2);
            Assert.Contains(SoundManager.Instance.shortSources, s => s.isPlaying && s.clip == SoundManager.Instance.audioMail);
        }
    }

    [Fact]
    public void RankingShowsTheTwentyRichest()
    {
        // The recursive query makes users u1 to u25 with money i × 1000. U25 is the richest, with
        // 25000.
        string users = "INSERT INTO user (id_login, type_login, name_user, money_user) "
            + "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 25) SELECT 'u' || i, 1, 'U' || i, i * 1000 FROM n";
        using (Game game = Home(users))
        {
            const string row = "Canvas/Ranking/PanelRanking/ParentItem/ItemRanking(Clone)/";
            game.Do("click Canvas/Home/ButtonRanking");
            game.Until(() => Rows("Canvas/Ranking/PanelRanking/ParentItem") == 20);
            // Reads the first active ranking row.
            Assert.Equal("1", game.Text(row + "TextRank"));
            Assert.Equal("U25", game.Text(row + "Infor User/TextNameUser"));
            Assert.Equal("25.000", game.Text(row + "Text_Money_User"));
            // The user logged in here is created after the 25 seeded users, so it is user 26. The
            // name shows as Player26 and the money as 6.000: 5000 plus the first day's bonus.
            Assert.Equal("Player26", game.Text("Canvas/Ranking/PanelRanking/TextMyName"));
            Assert.Equal("6.000", game.Text("Canvas/Ranking/PanelRanking/TextMyMoney"));
        }
    }

    [Fact]
    public void EventCodeGivesItsMoneyOnce()
    {
        // The event ends three days from now, in Unix milliseconds, so it is running during the
        // test.
        long end = DateTimeOffset.Now.AddDays(3).ToUnixTimeMilliseconds();
        using (Game game = Home("INSERT INTO event (name_event, content_event, url_event, money_event, time_event) "
            + "VALUES ('Tết', 'Nhập mã', 'http://example.com/code', 3000, " + end + "); INSERT INTO event_code (id_event, code) VALUES (1, 'ABC')"))
        {
            const string panel = "Canvas/Event/PanelEvent/";
            Assert.True(game.Active("Canvas/Event/BtnEvent"));
            Assert.Equal("Tết", game.Text(panel + "TextNameEvent"));
            game.Do("type " + panel + "InputGirlCode ABC");
            game.Do("click " + panel + "BtnUserSendCode");
            game.Until(() => game.Alert == "Phần thưởng bạn nhận được : 3000");
            game.Frames(120);
            // 6000 plus the event's 3000.
            Assert.Equal("9.000", game.Text("Canvas/Home/TextMoneyUser"));
            // A second send of the same code is refused.
            game.Do("click " + panel + "BtnUserSendCode");
            game.Until(() => game.Alert == "Mã đã được sử dụng");
            game.Do("click " + panel + "BtnUserFindCode");
            // The find-code button opens the event's stored URL.
            Assert.Equal("http://example.com/code", Application.lastOpenedURL);
            game.Do("click " + panel + "ButtonClose");
            game.Do("click Canvas/Event/BtnEvent");
            Assert.True(game.Active("Canvas/Event/PanelEvent"));
        }
    }

    [Fact]
    public void RewardShopFiltersAndTakesThePriceWhenThereIsEnough()
    {
        using (Game game = Home())
        {
            const string shop = "Canvas/Reward/PanelReward/";
            game.Do("click Canvas/Home/ButtonShop");
            // The full shop has nine items before any filter.
            game.Until(() => Rows(shop + "ParentChange") == 9);
            Assert.Equal("Thẻ nạp \n10K", game.Text(shop + "ParentChange/ItemChangeCard(Clone)/TextNameChange"));
            Assert.Equal("100.000 coin", game.Text(shop + "ParentChange/ItemChangeCard(Clone)/TextMoneyChange"));
            game.Do("click " + shop + "ButtonMobi");
            // The filter leaves three items.
            Assert.Equal(3, Rows(shop + "ParentChange"));
            game.Do("click " + shop + "ParentChange/ItemChangeCard(Clone)");
            game.Do("click " + Panel + "BtnOK");
            // With 6000 coins against the item's 100000 price, the purchase is refused and no
            // request row is written.
            game.Until(() => game.Alert != null && game.Alert.StartsWith("Bạn không đủ tiền"));
            Assert.Empty(game.Server.Db.Query("SELECT * FROM reward_request"));

            // No relogin here, so the server reads the new balance itself.
            game.Server.Db.Execute("UPDATE user SET money_user = 500000");
            game.Do("click " + shop + "ParentChange/ItemChangeCard(Clone)");
            game.Do("click " + Panel + "BtnOK");
            // 500000 minus the 100000 price gives 400.000.
            game.Until(() => game.Text("Canvas/Home/TextMoneyUser") == "400.000");
            Assert.Equal("mobi", game.Server.Db.Row("SELECT name_telcom FROM reward_request JOIN reward USING (id_reward)").GetUtfString("name_telcom"));
        }
    }

    [Fact]
    public void WatchingAnAdCreditsItsCoinsUntilTheLimits()
    {
        using (Game game = Home())
        {
            game.Do("click Canvas/Home/ButtonAds");
            // One ad adds 500: 6000 becomes 6.500.
            game.Until(() => game.Text("Canvas/Home/TextMoneyUser") == "6.500");
            Assert.Equal(1, game.Server.Db.Row("SELECT num_ads FROM user").GetInt("num_ads"));

            game.Server.Db.Execute("UPDATE user SET num_ads = 5");
            Relogin(game);
            game.Do("click Canvas/Home/ButtonAds");
            // Checked right after the click with no frame stepped, so this refusal needs no reply
            // from the server. The same holds for the balance refusal below.
            Assert.Equal("Bạn đã xem quá 5 lần trong ngày", game.Alert);
            game.Server.Db.Execute("UPDATE user SET money_user = 20000");
            Relogin(game);
            game.Do("click Canvas/Home/ButtonAds");
            Assert.Equal("Số tiền bạn phải nhỏ hơn 10000", game.Alert);
        }
    }

    [Fact]
    public void NoticesShowAlertsTopNoticesPurchasesAndMoney()
    {
        using (Game game = Home())
        {
            // A notice of type 1 shows its message as an alert. Confirming it opens the purchase
            // panel.
            game.Server.Push(1, "SendNotifycation", Obj("TitleMessage", "T", "Messager", "Hết tiền", "TypeNotify", 1));
            game.Until(() => game.Alert == "Hết tiền");
            game.Do("click " + Panel + "BtnOK");
            Assert.True(game.Active("Canvas/Purchase/PanelPurchase"));

            game.Server.Push(1, "SendNotifyTop", Obj("Content", "Khuyến mãi", "Url", "http://example.com/top", "Type", 1, "Count", 2));
            game.Until(() => game.Active("Canvas/TopNotify/PanelNotify"));
            Assert.Equal("Khuyến mãi", game.Text("Canvas/TopNotify/PanelNotify/TextContent"));
            game.Do("click Canvas/TopNotify/PanelNotify");
            Assert.Equal("http://example.com/top", Application.lastOpenedURL);

            // money_user is the new total, not an increment: the shown balance becomes 16.000, not
            // 22.000.
            game.Server.Push(1, "CreateIAP", Obj("money_user", 16000L));
            game.Until(() => game.Alert == "Nạp tiền thành công: 16.000");
            game.Frames(120);
            Assert.Equal("16.000", game.Text("Canvas/Home/TextMoneyUser"));
        }
    }

    [Fact]
    public void CardTopUpIsRefusedUnlessTheCardIsPaid()
    {
        using (Game game = Home())
        {
            const string form = "Canvas/Purchase/PanelPurchase/";
            game.Do("click Canvas/Setting/ButtonPurchase");
            game.Do("type " + form + "InputTypeCard vietel");
            game.Do("type " + form + "InputSeriCard 111");
            game.Do("type " + form + "InputNumberCard 222");
            game.Do("click " + form + "ButtonSend");
            // The card is refused until it is marked paid.
            game.Until(() => game.Alert == "Thẻ không hợp lệ hoặc chưa được thanh toán");
            // 50000 is the card's value. Reopening the form and sending again, with the fields
            // still filled, adds it: 6000 becomes 56.000.
            game.Server.Cards.MarkPaid("111", "222", 50000);
            game.Do("click Canvas/Home/ButtonPurchase");
            game.Do("click " + form + "ButtonSend");
            game.Until(() => game.Text("Canvas/Home/TextMoneyUser") == "56.000");
        }
    }

    [Fact]
    public void SettingsSwitchesPersistAndLinksOpen()
    {
        using (Game game = Home())
        {
            Assert.True(Engine.FindPath("Canvas/Setting/ToggleSound").GetComponent<Toggle>().isOn);
            game.Do("click Canvas/Setting/ToggleSound");
            // The toggle state is stored in PlayerPrefs and read back after the relogin.
            Assert.Equal(0, PlayerPrefs.GetInt("KeyEnableSound"));
            Relogin(game);
            Assert.False(Engine.FindPath("Canvas/Setting/ToggleSound").GetComponent<Toggle>().isOn);
            game.Do("click Canvas/Setting/ToggleSound");
            Assert.Equal(1, PlayerPrefs.GetInt("KeyEnableSound"));

            game.Do("click Canvas/Home/ButtonRating");
            // The rating link is built from the application identifier.
            Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.identifier, Application.lastOpenedURL);
            game.Do("click Canvas/Home/ButtonFanpage");
            Assert.StartsWith("https://www.facebook.com/", Application.lastOpenedURL);
        }
    }
}
