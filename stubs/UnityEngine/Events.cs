// Stand-in for the Unity engine: UnityEvent with persistent (editor-wired, cloned by Instantiate) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        // Not Unity API: wires a listener the way the editor does, so Instantiate copies it.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void RemoveAllListeners() => m_Calls.Clear();
        protected void AddCall(Delegate d) => m_Calls.Add(d);

        protected void InvokeAll(object[] args, Action<Delegate> run)
        {
            foreach (PersistentCall pc in m_PersistentCalls.ToArray())
            {
                if (pc.target == null)
                {
                    continue;
                }
                MethodInfo m = null;
                for (Type t = pc.target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == pc.methodName && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (pc.argument != null || args.Length > 0 ? 1 : 0) ? 0 : 1).FirstOrDefault();
                }
                if (m == null)
                {
                    Debug.LogError("Missing method " + pc.methodName + " on " + pc.target);
                    continue;
                }
                object[] a = m.GetParameters().Length == 0 ? null : new[] { pc.argument ?? (args.Length > 0 ? args[0] : null) };
                try
                {
                    m.Invoke(pc.target, a);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (Delegate d in m_Calls.ToArray())
            {
                run(d);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, this one has no AddListener, so only persistent calls
    /// can reach its Invoke; runtime listeners fit only the argument-less UnityEvent.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
