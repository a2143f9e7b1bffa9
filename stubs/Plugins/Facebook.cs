// Stand-in for the Facebook SDK for Unity (sign-in, Graph API calls, app requests) and its MiniJSON parser.
// The signed-in account comes from FB.StandInAccount or the env var FB_STANDIN_ACCOUNT ("id:name");
// with none, login fails and nothing is signed in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; init; }
        public string RawResult { get; init; }
        public IDictionary<string, object> ResultDictionary => RawResult == null ? null : MiniJSON.Json.Deserialize(RawResult) as IDictionary<string, object>;

        public static Result Of(Dictionary<string, string> values) => new Result { RawResult = JsonSerializer.Serialize(values) };
    }

    public record FormPost(string Query, string[] Fields, int Bytes);

    public static class FB
    {
        static string account;
        static bool loggedIn;

        // The signed-in account as id and name; a login lasts while the setting names an account.
        static string[] user
        {
            get
            {
                string acc = StandInAccount;
                int i = acc.IndexOf(':');
                return new[] { i < 0 ? acc : acc[..i], i < 0 ? acc : acc[(i + 1)..] };
            }
        }

        public static string StandInAccount
        {
            get => account ?? Environment.GetEnvironmentVariable("FB_STANDIN_ACCOUNT");
            set => account = value;
        }

        public static bool IsLoggedIn => loggedIn && !string.IsNullOrEmpty(StandInAccount);

        public static List<FormPost> Posts { get; } = new List<FormPost>();

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            Debug.Log("[FB] init");
            // Calls onInitComplete at once and ignores onHideUnity; the Facebook SDK finishes
            // initialising asynchronously.
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string acc = StandInAccount;
            Debug.Log("[FB] login (" + string.Join(",", permissions) + ") as " + (acc ?? "nobody"));
            if (string.IsNullOrEmpty(acc))
            {
                callback(new Result { Error = "not signed in" });
                return;
            }
            loggedIn = true;
            callback(Result.Of(new Dictionary<string, string> { ["user_id"] = user[0] }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            Debug.Log("[FB] API " + method + " " + query);
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "not signed in" });
            }
            else if (method == HttpMethod.POST)
            {
                byte[] data = formData?.data ?? new byte[0];
                // A POST is only recorded in Posts with the form's field names and byte count;
                // nothing is sent to Facebook.
                string[] fields = Regex.Matches(Encoding.Latin1.GetString(data), "\\bname=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
                Posts.Add(new FormPost(query, fields, data.Length));
                callback(Result.Of(new Dictionary<string, string> { ["id"] = Posts.Count.ToString() }));
            }
            else
            {
                callback(Result.Of(new Dictionary<string, string> { ["id"] = user[0], ["name"] = user[1], ["first_name"] = user[1].Split(' ')[0] }));
            }
        }

        public static void AppRequest(string message, string title = "")
        {
            // Only logs, whereas the SDK's AppRequest opens the request dialog.
            Debug.Log("[FB] app request \"" + title + "\": " + message);
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // JSON objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
        public static object Deserialize(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return Convert(doc.RootElement);
        }

        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? (object)l : e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}
