// Stand-in for the Unity engine: Object (fake null, Instantiate, Destroy), GameObject, Component, Behaviour,
// MonoBehaviour (messages, coroutines, Invoke) and the serialized-field cloning Instantiate relies on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string m_Name = "";

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        // Reference equality, so collections never mistake one destroyed object for another.
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed;
            bool bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.destroyQueue.Add((obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A target that is neither a GameObject nor a Component makes this cast throw
            // InvalidCastException; Unity accepts any Object here without throwing.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            if (go.transform.parentT is null)
            {
                go.dontDestroy = true;
            }
            else
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject gives an empty array here and
            // FindObjectOfType gives null, while Unity returns the active GameObjects.
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroy;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject here starts with a RectTransform, so a lookup for RectTransform
            // succeeds on any object; in Unity a plain new GameObject has only a Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag only compares strings; Unity throws when
        /// an undefined tag is assigned and reports an error when one is compared.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            if (value)
            {
                active = true;
                Engine.Activate(ActiveComponents());
            }
            else
            {
                List<Component> list = ActiveComponents();
                active = false;
                Engine.Deactivate(list);
            }
        }

        // Components of this object and its descendants that are active in the hierarchy, parents first.
        internal List<Component> ActiveComponents(bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            Collect(this, list, includeInactive);
            return list;
        }

        private static void Collect(GameObject go, List<Component> list, bool all)
        {
            if (!all && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.components);
            foreach (Transform c in go.transform.children)
            {
                Collect(c.gameObject, list, all);
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillEvents(c);
            Attach(c);
            Engine.Activate(new List<Component> { c });
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => ActiveComponents(includeInactive).OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            // Every ancestor is searched, active or not; Unity's GetComponentInParent without
            // includeInactive returns only components on active GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                if (g.activeInHierarchy && (g.name == name || name.Contains('/') && ("/" + Engine.PathOf(g)).EndsWith("/" + name.TrimStart('/'))))
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        internal bool live;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (value)
                {
                    Engine.Activate(new List<Component> { this });
                }
                else
                {
                    Engine.Deactivate(new List<Component> { this });
                }
            }
        }

        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no matching parameterless method leaves m null, and the Invoke on the
            // next line then throws NullReferenceException; Unity logs that the coroutine couldn't
            // be started and returns null.
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.done = true;
                }
            }
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool done;
        public bool isDone => done;
    }

    // A running coroutine: a stack of iterators (nested IEnumerators run inline) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int frame;
        private float until;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= frame;
            }
            if (endOfFrame || Time.frameCount <= frame)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _:
                    return Time.time >= until;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.done;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                frame = wait is WaitForEndOfFrame && Engine.endOfFrame ? Time.frameCount + 1 : Time.frameCount;
                if (wait is WaitForSeconds w)
                {
                    until = Time.time + w.seconds;
                }
                return;
            }
        }
    }

    // Finds and sends the messages Unity calls by name (private methods too, the most derived one wins).
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            }
            return cache[(type, name, args)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour mb))
            {
                return;
            }
            MethodInfo m = Find(c.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(c.GetType(), name, 0) : null);
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    // Instantiate: clones a hierarchy and copies serialized fields, remapping references into the clone.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place = null)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // A null original gets here and then throws NullReferenceException at
            // original.GetType(); Unity's Instantiate throws ArgumentException for a null object.
            if (src == null)
            {
                Object copy = (Object)Copy(original, original.GetType(), new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Engine.defer++;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(src, map);
            foreach (KeyValuePair<Object, Object> p in map.ToList())
            {
                if (p.Key is Component && !(p.Key is Transform))
                {
                    CopyFields(p.Key, p.Value, p.Key.GetType(), map);
                }
            }
            clone.name = src.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldStays);
            }
            place?.Invoke(clone.transform);
            Engine.Activate(clone.ActiveComponents(true));
            Engine.EndDefer();
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name) { active = src.active, tag = src.tag };
            map[src] = g;
            ((RectTransform)g.transform).CopyFrom((RectTransform)src.transform);
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Reparent(g.transform);
            }
            return g;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                // Nested containers such as int[][] or a List of List of int pass this check and
                // are copied; Unity does not serialize them, so its clone keeps the new instance's
                // initial value for such fields.
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Every value type passes, and so do fields declared as object; Unity skips structs
            // that lack the Serializable attribute (its own types such as Vector3 aside) and all
            // object-typed fields, so its clone keeps their initial values.
            return t.IsValueType || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(type))
            {
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, false));
            }
        }

        private static object Copy(object v, Type type, Dictionary<Object, Object> map, bool top)
        {
            switch (v)
            {
                case null:
                    // A null field stays null in the clone; Unity's serializer turns a null
                    // string, array or list into an empty one and a null serializable class field
                    // into a new instance.
                    return null;
                case Object o when !top:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case string _:
                case ValueType _:
                    return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        na.SetValue(Copy(a.GetValue(i), null, map, false), i);
                    }
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l)
                    {
                        nl.Add(Copy(e, null, map, false));
                    }
                    return nl;
            }
            if (!top && !Serializable(v.GetType()))
            {
                return v;
            }
            object n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, v.GetType(), map);
            return n;
        }

        // Unity's serializer never leaves an event field null; a component created in code gets empty events.
        internal static void FillEvents(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// HeaderAttribute, TooltipAttribute and RangeAttribute drop their arguments here; Unity's
    /// versions keep them in public fields (header, tooltip, min and max).
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
