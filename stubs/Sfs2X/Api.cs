// Stand-in for the SmartFox client API (Sfs2X): events, requests and connection settings.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; }
        public Dictionary<string, object> Params { get; }

        public BaseEvent(string type, Dictionary<string, object> args)
        {
            Type = type;
            Params = args ?? new Dictionary<string, object>();
        }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        /// <summary>
        /// This stub never raises OBJECT_MESSAGE, CONNECTION_RESUME, CONNECTION_RETRY or PING_PONG;
        /// the real client raises them for object messages, for reconnection and for lag
        /// monitoring.
        /// </summary>
        public const string OBJECT_MESSAGE = "objectMessage";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string PING_PONG = "pingPong";

        public SFSEvent(string type, Dictionary<string, object> args) : base(type, args)
        {
        }
    }
}

namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string Zone;
    }
}

namespace Sfs2X.Requests
{
    // A request is one Wire message: its kind, text and data.
    public interface IRequest
    {
        byte Kind { get; }
        string Text { get; }
        ISFSObject Data { get; }
    }

    public class LoginRequest : IRequest
    {
        public byte Kind { get { return Wire.Login; } }
        public string Text { get; }
        public ISFSObject Data { get; } = new SFSObject();

        public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
        {
            Text = userName;
            Data.PutUtfString("password", password);
            Data.PutUtfString("zone", zoneName);
            Data.PutSFSObject("params", parameters ?? new SFSObject());
        }
    }

    public class LogoutRequest : IRequest
    {
        public byte Kind { get { return Wire.Logout; } }
        public string Text { get { return ""; } }
        public ISFSObject Data { get { return null; } }
    }

    public class ExtensionRequest : IRequest
    {
        public byte Kind { get { return Wire.Extension; } }
        public string Text { get; }
        public ISFSObject Data { get; }

        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            Text = extCmd;
            Data = parameters;
        }
    }
}
