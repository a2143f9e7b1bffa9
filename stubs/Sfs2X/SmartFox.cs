// Stand-in for the SmartFox client API (Sfs2X): the connection. A background thread connects over TCP and reads
// Wire frames; what happens is queued as events that ProcessEvents delivers on the caller's thread, in order.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        readonly object sendLock = new object();
        TcpClient client;
        NetworkStream stream;
        volatile bool connected;
        volatile bool manual;

        public bool IsConnected { get { return connected; } }

        public void Connect(ConfigData cfg)
        {
            // Only Host and Port are used and cfg.Zone is not kept, so a LoginRequest without a
            // zone name sends a null zone; the real client falls back to the configured zone.
            Connect(cfg.Host, cfg.Port);
        }

        public void Connect(string host, int port)
        {
            if (client != null)
            {
                return;
            }
            client = new TcpClient();
            manual = false;
            Thread reader = new Thread(() => Run(host, port));
            reader.IsBackground = true;
            reader.Start();
        }

        void Run(string host, int port)
        {
            try
            {
                client.Connect(host, port);
                stream = client.GetStream();
                connected = true;
            }
            catch (Exception e)
            {
                client = null;
                Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
                return;
            }
            Enqueue(SFSEvent.CONNECTION, "success", true);
            try
            {
                while (Wire.Read(stream, out byte kind, out string text, out SFSObject data))
                {
                    Receive(kind, text, data);
                }
            }
            catch (Exception)
            {
            }
            connected = false;
            client.Close();
            client = null;
            Enqueue(SFSEvent.CONNECTION_LOST, "reason", manual ? "manual" : "unknown");
        }

        void Receive(byte kind, string text, SFSObject data)
        {
            switch (kind)
            {
                case Wire.LoginOk:
                    // Only "data" is passed on, and the id and user name that come with LoginOk
                    // are dropped; the real LOGIN event also carries the logged-in "user".
                    Enqueue(SFSEvent.LOGIN, "data", data.GetSFSObject("data"));
                    break;
                case Wire.LoginError:
                    Enqueue(SFSEvent.LOGIN_ERROR, "errorMessage", text, "errorCode", (short)data.GetInt("code"));
                    break;
                case Wire.Logout:
                    Enqueue(SFSEvent.LOGOUT);
                    break;
                case Wire.Extension:
                    Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", text, "params", data);
                    break;
            }
        }

        void Enqueue(string type, params object[] pairs)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                args[(string)pairs[i]] = pairs[i + 1];
            }
            lock (queue)
            {
                queue.Enqueue(new SFSEvent(type, args));
            }
        }

        public void Send(IRequest request)
        {
            if (!connected)
            {
                return;
            }
            try
            {
                lock (sendLock)
                {
                    Wire.Write(stream, request.Kind, request.Text, request.Data);
                }
            }
            catch (Exception)
            {
                // The reader thread sees the broken socket and reports CONNECTION_LOST.
            }
        }

        public void Disconnect()
        {
            TcpClient c = client;
            if (c != null && connected)
            {
                manual = true;
                connected = false;
                c.Client.Shutdown(SocketShutdown.Both);
            }
        }

        public void AddEventListener(string type, EventListenerDelegate listener)
        {
            if (!listeners.TryGetValue(type, out List<EventListenerDelegate> list))
            {
                listeners[type] = list = new List<EventListenerDelegate>();
            }
            list.Add(listener);
        }

        public void RemoveEventListener(string type, EventListenerDelegate listener)
        {
            if (listeners.TryGetValue(type, out List<EventListenerDelegate> list))
            {
                list.Remove(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            listeners.Clear();
        }

        public void ProcessEvents()
        {
            BaseEvent[] events;
            lock (queue)
            {
                events = queue.ToArray();
                queue.Clear();
            }
            foreach (BaseEvent evt in events)
            {
                if (!listeners.TryGetValue(evt.Type, out List<EventListenerDelegate> list))
                {
                    continue;
                }
                foreach (EventListenerDelegate listener in list.ToArray())
                {
                    // A listener removed by an earlier one during this dispatch is not called.
                    if (listeners.TryGetValue(evt.Type, out List<EventListenerDelegate> now) && now.Contains(listener))
                    {
                        listener(evt);
                    }
                }
            }
        }
    }
}
