// Stand-in for the game's SmartFox server: accepts clients, reads their Wire frames on one thread each and runs
// every request under one lock, so handlers, room timers and the database never race.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace FishServer
{
    class Session
    {
        public TcpClient Client;
        public int UserId;
        public string Name = "";
        public string UrlAvatar = "";
        // While seated: the room, the seat, the gun, and the money held in the room (written back on leaving).
        public Room Room;
        public int Order;
        public int TypeGun;
        public long Money;
        public long RoomDelta;

        public void Write(byte kind, string text, ISFSObject data)
        {
            try
            {
                lock (this)
                {
                    Wire.Write(Client.GetStream(), kind, text, data);
                }
            }
            catch (Exception)
            {
                // A dead socket is noticed by its reader thread.
            }
        }

        public void Send(string cmd, ISFSObject data)
        {
            Write(Wire.Extension, cmd, data);
        }
    }

    public partial class GameServerApp
    {
        public Db Db { get; }
        public ServerSettings Settings { get; }
        public CardProvider Cards { get; } = new CardProvider();
        public int Port { get; private set; }

        readonly object sync = new object();
        readonly List<Session> sessions = new List<Session>();
        readonly Dictionary<string, Action<Session, SFSObject>> handlers = new Dictionary<string, Action<Session, SFSObject>>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        TcpListener listener;
        volatile bool stopped;

        internal GameServerApp(Db db, ServerSettings settings)
        {
            Db = db;
            Settings = settings;
            AddLobby();
            AddAdmin();
            AddRoom();
        }

        // Sends a command to a user's open sessions, as the real server's own services (purchases, notices) do.
        public void Push(int idUser, string cmd, SFSObject data)
        {
            lock (sync)
            {
                foreach (Session s in Online(idUser))
                {
                    s.Send(cmd, data);
                }
            }
        }

        void On(string cmd, Action<Session, SFSObject> handler)
        {
            handlers[cmd] = handler;
        }

        internal void Listen(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Tick) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            lock (sync)
            {
                stopped = true;
                listener.Stop();
                foreach (Session s in sessions.ToArray())
                {
                    Drop(s);
                    s.Client.Close();
                }
            }
        }

        void Accept()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Session s = new Session { Client = client };
                lock (sync)
                {
                    sessions.Add(s);
                }
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }

        void Serve(Session s)
        {
            try
            {
                while (Wire.Read(s.Client.GetStream(), out byte kind, out string text, out SFSObject data))
                {
                    lock (sync)
                    {
                        if (!stopped)
                        {
                            Handle(s, kind, text, data);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (sync)
            {
                if (!stopped)
                {
                    Drop(s);
                }
            }
            s.Client.Close();
        }

        void Drop(Session s)
        {
            LeaveRoom(s);
            sessions.Remove(s);
        }

        void Handle(Session s, byte kind, string text, SFSObject data)
        {
            try
            {
                if (kind == Wire.Login)
                {
                    Login(s, text, (SFSObject)data.GetSFSObject("params"));
                }
                else if (kind == Wire.Logout)
                {
                    LeaveRoom(s);
                    s.UserId = 0;
                    s.Write(Wire.Logout, "", null);
                }
                else if (kind == Wire.Extension && s.UserId != 0 && handlers.TryGetValue(text, out var handler))
                {
                    handler(s, data);
                }
                else
                {
                    Console.WriteLine("Ignored request " + kind + " " + text + (s.UserId == 0 ? " (not logged in)" : ""));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Request " + text + " failed: " + e.Message);
                Notify(s, "Lỗi", e.Message, 0);
            }
        }

        void Tick()
        {
            while (!stopped)
            {
                Thread.Sleep(50);
                lock (sync)
                {
                    if (stopped)
                    {
                        return;
                    }
                    foreach (Room room in rooms.ToArray())
                    {
                        TickRoom(room);
                    }
                }
            }
        }

        // Small helpers every handler file uses (Obj also the tests).
        public static SFSObject Obj(params object[] pairs)
        {
            SFSObject o = new SFSObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                o.Put((string)pairs[i], pairs[i + 1]);
            }
            return o;
        }

        static void Notify(Session s, string title, string message, int type)
        {
            s.Send("SendNotifycation", Obj("TitleMessage", title, "Messager", message, "TypeNotify", type));
        }

        IEnumerable<Session> Online(int idUser)
        {
            return sessions.FindAll(x => x.UserId == idUser && idUser != 0);
        }

        long NowMs
        {
            get { return new DateTimeOffset(Settings.Now()).ToUnixTimeMilliseconds(); }
        }

        // Changes a user's money; the money_log trigger writes the transaction row with this reason.
        long AddMoney(int idUser, long delta, string why)
        {
            Db.Execute("INSERT INTO money_reason VALUES ($why, $at); "
                + "UPDATE user SET money_user = money_user + $d WHERE id_user = $id; DELETE FROM money_reason;",
                "$why", why, "$at", NowMs, "$d", delta, "$id", idUser);
            return Money(idUser);
        }

        long Money(int idUser)
        {
            return Db.Row("SELECT money_user FROM user WHERE id_user = $id", "$id", idUser).GetLong("money_user");
        }

        void Mail(int idUser, string title, string content)
        {
            Db.Execute("INSERT INTO mail (id_user, title, content, name_user_send, is_admin, time_send_mail) "
                + "VALUES ($u, $t, $c, 'Admin', 1, $at)", "$u", idUser, "$t", title, "$c", content, "$at", NowMs);
            foreach (Session x in Online(idUser))
            {
                x.Send("NewMail", new SFSObject());
            }
        }
    }
}
