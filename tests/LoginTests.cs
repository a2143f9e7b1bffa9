/*
 * Covers the paths into and out of the home screen. It checks device login with and without a
 * server, that the same name maps back to the same user, the account-based login, the daily login
 * bonus over two days, and the return to Login when the server stops. Each test starts its own
 * Game. The bonus test gives the server a clock that the test moves forward.
 */
using System;
using Facebook.Unity;
using FishServer;
using Xunit;

public class LoginTests
{
    const string Content = "Canvas/AlertDialog/PanelAlerDialog/TxtContent";
    const string Ok = "Canvas/AlertDialog/PanelAlerDialog/BtnOK";

    [Fact]
    public void DeviceLoginWithNoServerShowsCannotConnect()
    {
        // With no server, the Game points the client at port 1, so the connection fails.
        using (Game game = new Game(server: false))
        {
            game.Do("type Canvas/PanelLogin/InputName Lan");
            game.Do("click Canvas/PanelLogin/ButtonDevice");
            game.Until(() => game.Alert != null);
            Assert.Equal(GlobalGame.messErroConect, game.Alert);
            // The scene stays Login after the failed connection.
            Assert.Equal("Login", Scenes.CURRENTSCENE);
        }
    }

    [Fact]
    public void DeviceLoginShowsTheUserAndTheSameNameIsTheSameUser()
    {
        using (Game game = new Game())
        {
            game.Login("Lan");
            // The first user gets id 1 and the name Player1. The money still reads 5.000 because
            // the bonus alert has not been dismissed.
            Assert.Equal("Player1", game.Text("Canvas/Home/TextNameUser"));
            Assert.Equal("ID: 1", game.Text("Canvas/Home/TextIDUser"));
            Assert.Equal("5.000", game.Text("Canvas/Home/TextMoneyUser"));

            // H11: Settings -> Logout -> Login, and the same name logs in to the same user again.
            game.Do("click Canvas/Setting/ButtonLogout");
            game.Until(() => Scenes.CURRENTSCENE == "Login" && game.Active("Canvas/PanelLogin"));
            // Changed while logged out. The next login must show it, which proves the name found
            // the same row.
            game.Server.Db.Execute("UPDATE user SET money_user = 1234567 WHERE id_user = 1");
            game.Login("Lan");
            Assert.Equal("ID: 1", game.Text("Canvas/Home/TextIDUser"));
            Assert.Equal("1.234.567", game.Text("Canvas/Home/TextMoneyUser"));
        }
    }

    [Fact]
    public void FacebookLoginNeedsTheSignedInAccount()
    {
        using (Game game = new Game())
        {
            // An empty account string means no signed-in account, so clicking starts no
            // connection.
            FB.StandInAccount = "";
            game.Do("click Canvas/PanelLogin/ButtonFacebook");
            game.Frames(10);
            Assert.Null(SmartFoxConnection.Connection);

            // The string holds an id and a name: id_login 10001 and the shown name Lan Anh come
            // from it.
            FB.StandInAccount = "10001:Lan Anh";
            game.Do("click Canvas/PanelLogin/ButtonFacebook");
            game.Until(() => HomeController.instance != null && game.Active("Canvas/Home"));
            game.Frames(5);
            Assert.Equal("Lan Anh", game.Text("Canvas/Home/TextNameUser"));
            // Type 2 marks this login kind. Device logins store 1.
            Assert.Equal(2, game.Server.Db.Row("SELECT type_login FROM user WHERE id_login = '10001'").GetInt("type_login"));
            // Cleared so later tests see no signed-in account.
            FB.StandInAccount = null;
        }
    }

    [Fact]
    public void FirstLoginOfADayGivesTheDailyBonus()
    {
        DateTime now = DateTime.Now;
        // The lambda captures the local now, so changing that variable later moves the server's
        // clock.
        ServerSettings settings = new ServerSettings { FishInterval = 0, BossInterval = 0, Now = () => now };
        using (Game game = new Game(settings: settings))
        {
            game.Login("Lan");
            Assert.Contains("1 ngày", game.Alert);
            game.Do("click " + Ok);
            game.Frames(120);
            // The first day's bonus of 1000 takes 5000 to 6.000.
            Assert.Equal("6.000", game.Text("Canvas/Home/TextMoneyUser"));

            game.Do("click Canvas/Setting/ButtonLogout");
            game.Until(() => game.Active("Canvas/PanelLogin"));
            game.Login("Lan");
            // A second login on the same day shows no bonus alert.
            Assert.Null(game.Alert);

            // One day later counts as a second day in a row. The alert names day 2 and a bonus of
            // 2000.
            now = now.AddDays(1);
            game.Do("click Canvas/Setting/ButtonLogout");
            game.Until(() => game.Active("Canvas/PanelLogin"));
            game.Login("Lan");
            Assert.Contains("2 ngày", game.Text(Content));
            Assert.Contains("2000", game.Text(Content));
        }
    }

    [Fact]
    public void LosingTheServerInHomeGoesBackToLogin()
    {
        using (Game game = new Game())
        {
            game.Login("Lan");
            game.Server.Stop();
            // Stopping the server while on the home screen makes the client show its
            // lost-connection alert.
            game.Until(() => game.Alert == "Bạn bị mất kết nối");
            game.Do("click " + Ok);
            game.Until(() => Scenes.CURRENTSCENE == "Login" && game.Active("Canvas/PanelLogin"));
        }
    }
}
