// Stand-in for the game's SmartFox server extension: a console program that listens on 127.0.0.1 at
// GAME_SERVER_PORT (default 9933) and keeps its state in SQLite (GAME_SERVER_DB, default server.db beside it).
using System;
using System.IO;
using System.Threading;

namespace FishServer
{
    // Tunables of the stand-in; tests shorten the timers and shift the day clock.
    public class ServerSettings
    {
        public Func<DateTime> Now = () => DateTime.Now;
        public Random Random = new Random();
        public long StartMoney = 5000;
        public long DailyBonus = 1000;
        public int DailyBonusMaxDays = 7;
        public int AdsCoins = 500;
        public int AdsPerDay = 5;
        public long AdsMaxMoney = 10000;
        // Seconds between fish, and between the end of a boss and the next CreateBoss; 0 or less turns them off.
        public double FishInterval = 1.5;
        public double BossInterval = 90;
        public int BossMoney = 5000;
    }

    public static class ServerHost
    {
        // Port 0 binds any free port (see GameServerApp.Port). dbPath ":memory:" keeps nothing on disk.
        public static GameServerApp Start(int port, string dbPath, ServerSettings settings = null)
        {
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
            GameServerApp app = new GameServerApp(new Db(dbPath, schema), settings ?? new ServerSettings());
            app.Listen(port);
            return app;
        }

        static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9933");
            string db = Environment.GetEnvironmentVariable("GAME_SERVER_DB") ?? Path.Combine(AppContext.BaseDirectory, "server.db");
            GameServerApp app = Start(port, db);
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + app.Port + ", database " + db);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
