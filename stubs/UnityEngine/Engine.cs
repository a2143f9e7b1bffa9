// Stand-in for the Unity engine's player loop (not Unity API): scenes, the frame step, destroy queue,
// and the text commands a headless run is driven by.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;
        internal static bool endOfFrame;
        internal static int defer;
        private static readonly List<Component> deferred = new List<Component>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static volatile bool running;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void Activate(List<Component> list)
        {
            if (defer > 0)
            {
                deferred.AddRange(list);
                return;
            }
            foreach (Component c in list)
            {
                if (!c.awoken && c.go.activeInHierarchy && !c.destroyed)
                {
                    c.awoken = true;
                    Messages.Send(c, "Awake");
                }
            }
            foreach (Component c in list)
            {
                if (c is Behaviour b && b.enabled && !b.live && b.awoken && b.go.activeInHierarchy && !b.destroyed)
                {
                    b.live = true;
                    Messages.Send(b, "OnEnable");
                }
            }
        }

        internal static void EndDefer()
        {
            if (--defer == 0)
            {
                List<Component> list = deferred.ToList();
                deferred.Clear();
                Activate(list);
            }
        }

        internal static void Deactivate(List<Component> list)
        {
            foreach (Component c in list)
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    Messages.Send(b, "OnDisable");
                }
                if (c is MonoBehaviour mb && !c.go.activeInHierarchy)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            List<Component> list = go is object ? go.ActiveComponents(true) : obj is Component c ? new List<Component> { c } : new List<Component>();
            if (messages)
            {
                Deactivate(list);
                foreach (Component x in list)
                {
                    if (x.awoken)
                    {
                        Messages.Send(x, "OnDestroy");
                    }
                }
            }
            obj.destroyed = true;
            foreach (Component x in list)
            {
                x.destroyed = true;
                behaviours.Remove(x as MonoBehaviour);
                coroutines.ForEach(co => co.done |= ReferenceEquals(co.owner, x));
                invokes.RemoveAll(i => ReferenceEquals(i.owner, x));
                if (go is null)
                {
                    x.go.components.Remove(x);
                }
                else if (x is Transform)
                {
                    x.go.destroyed = true;
                    objects.Remove(x.go);
                }
            }
            go?.transform.Reparent(null);
        }

        /// <summary>
        /// Unlike Unity, this frame has no FixedUpdate or LateUpdate, and physics runs once per
        /// Step after Update and coroutines, using the variable deltaTime, not in fixed steps ahead
        /// of Update.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            if (pendingScene != null)
            {
                LoadPending();
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.live)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.live)
                {
                    Messages.Send(b, "Update");
                }
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.time >= i.due && invokes.Contains(i))
                {
                    if (i.rate > 0)
                    {
                        i.due += i.rate;
                    }
                    else
                    {
                        invokes.Remove(i);
                    }
                    Messages.Send(i.owner, i.method);
                }
            }
            RunCoroutines();
            Physics();
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            foreach ((Object obj, float time) d in destroyQueue.ToArray())
            {
                if (Time.time >= d.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj, true);
                }
            }
            Input.EndFrame();
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready(endOfFrame))
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Bodies move by velocity alone, with no gravity, mass or collision response, though
        /// Unity's Rigidbody2D falls under gravity by default. Overlap is tested on bounds boxes
        /// and isTrigger is not checked. Only OnTriggerEnter2D is ever sent, never the Stay, Exit
        /// or collision messages Unity sends.
        /// </summary>
        private static void Physics()
        {
            GameObject[] active = objects.Where(g => g.activeInHierarchy).ToArray();
            foreach (Rigidbody2D rb in active.SelectMany(g => g.GetComponents<Rigidbody2D>()))
            {
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            }
            Collider2D[] cols = active.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> enter = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i];
                    Collider2D b = cols[j];
                    if (a.go != b.go && (a.attachedRigidbody != null || b.attachedRigidbody != null) && a.bounds.Intersects(b.bounds))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            enter.Add((a, b));
                        }
                    }
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in enter)
            {
                foreach (Component c in a.go.components.ToArray())
                {
                    Messages.Send(c, "OnTriggerEnter2D", b);
                }
                foreach (Component c in b.go.components.ToArray())
                {
                    Messages.Send(c, "OnTriggerEnter2D", a);
                }
            }
        }

        private static void LoadPending()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null;
            pendingOp = null;
            foreach (GameObject g in objects.Where(g => g.transform.parentT is null && !g.dontDestroy).ToArray())
            {
                DestroyNow(g, true);
            }
            destroyQueue.RemoveAll(d => !d.obj);
            defer++;
            try
            {
                scenes[name]();
            }
            finally
            {
                EndDefer();
            }
            if (op != null)
            {
                op.done = true;
            }
        }

        internal static void RequestScene(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
            pendingOp = op;
        }

        internal static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parentT is null);

        internal static string PathOf(GameObject g) => g.transform.parentT is null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        // Names may repeat (clones): the first active match wins.
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            IEnumerable<GameObject> found = Roots.Where(g => g.name == parts[0]);
            foreach (string part in parts.Skip(1))
            {
                found = found.SelectMany(g => g.transform.children).Where(t => t.name == part).Select(t => t.gameObject);
            }
            return found.FirstOrDefault(g => g.activeInHierarchy);
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                DestroyNow(g, false);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            touching.Clear();
            defer = 0;
            pendingScene = null;
            pendingOp = null;
            Time.Reset();
            Input.Reset();
            Debug.logged.Clear();
            AndroidJavaObject.calls.Clear();
            Application.lastOpenedURL = null;
        }

        public static void Run(TextReader input)
        {
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            Thread reader = new Thread(() =>
            {
                string l;
                while ((l = input.ReadLine()) != null)
                {
                    lines.Enqueue(l);
                }
            }) { IsBackground = true };
            reader.Start();
            running = true;
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (running)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                while (running && lines.TryDequeue(out string line))
                {
                    string output = Execute(line);
                    if (output.Length > 0)
                    {
                        Console.WriteLine(output);
                    }
                }
                int wait = (int)((last + 1.0 / 60 - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        // click PATH | type PATH TEXT | key NAME | press PATH X Y | release PATH | show | quit.
        // A PATH is object names from a root joined by '/'; the result is what the command prints.
        public static string Execute(string line)
        {
            string[] p = line.Trim().Split(new[] { ' ' }, 2);
            string cmd = p[0];
            string arg = p.Length > 1 ? p[1].Trim() : "";
            if (cmd == "")
            {
                return "";
            }
            if (cmd == "quit")
            {
                running = false;
                return "";
            }
            if (cmd == "show")
            {
                return string.Join(Environment.NewLine, Roots.SelectMany(g => g.ActiveComponents())
                    .Where(c => c is Text || c is InputField)
                    .Select(c => PathOf(c.go) + ": " + (c is Text t ? t.text : ((InputField)c).text)));
            }
            if (cmd == "key")
            {
                if (!Enum.TryParse(arg, out KeyCode k))
                {
                    return "error: unknown key '" + arg + "'";
                }
                Input.Press(k);
                return "";
            }
            if (cmd != "click" && cmd != "type" && cmd != "press" && cmd != "release")
            {
                return "error: unknown command '" + cmd + "'";
            }
            string path = arg;
            string rest = "";
            if (cmd != "click" && cmd != "release")
            {
                string[] a = arg.Split(new[] { ' ' }, 2);
                path = a[0];
                rest = a.Length > 1 ? a[1] : "";
            }
            GameObject go = FindPath(path);
            if (go == null)
            {
                return "error: no active object at '" + path + "'";
            }
            try
            {
                return Command(cmd, go, rest);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "error: " + e.Message;
            }
        }

        /// <summary>
        /// Not Unity API: pointer events go straight to handlers on the named object, with no
        /// raycast and an empty PointerEventData. Unlike Unity's event system, a click is not
        /// passed up to a handler on a parent object.
        /// </summary>
        private static string Command(string cmd, GameObject go, string rest)
        {
            PointerEventData data = new PointerEventData();
            switch (cmd)
            {
                case "click":
                    IPointerClickHandler[] h = go.GetComponents<IPointerClickHandler>();
                    if (h.Length == 0)
                    {
                        return "error: nothing to click at '" + PathOf(go) + "'";
                    }
                    foreach (IPointerClickHandler x in h)
                    {
                        x.OnPointerClick(data);
                    }
                    return "";
                case "type":
                    InputField f = go.GetComponent<InputField>();
                    if (f == null)
                    {
                        return "error: no InputField at '" + PathOf(go) + "'";
                    }
                    f.text = rest;
                    f.onEndEdit.Invoke(rest);
                    return "";
                case "press":
                    string[] xy = rest.Split(' ');
                    if (xy.Length < 2 || !float.TryParse(xy[0], CultureInfo.InvariantCulture, out float x0) || !float.TryParse(xy[1], CultureInfo.InvariantCulture, out float y0))
                    {
                        return "error: press needs PATH X Y";
                    }
                    Input.mousePosition = new Vector3(x0, y0, 0);
                    Array.ForEach(go.GetComponents<IPointerEnterHandler>(), e => e.OnPointerEnter(data));
                    Array.ForEach(go.GetComponents<IPointerDownHandler>(), e => e.OnPointerDown(data));
                    return "";
                default:
                    Array.ForEach(go.GetComponents<IPointerUpHandler>(), e => e.OnPointerUp(data));
                    Array.ForEach(go.GetComponents<IPointerExitHandler>(), e => e.OnPointerExit(data));
                    return "";
            }
        }
    }
}
