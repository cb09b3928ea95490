// Stand-in for UnityEngine.Events: UnityEvent and UnityEvent<T0> with their listeners, and the UnityAction delegates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Persistent listeners are found by name through reflection on each Invoke, searching the
    /// target's type and then its base types, and they run before the runtime listeners, each over
    /// a copy of its list; an exception from a persistent listener is rethrown as itself, so it
    /// ends that Invoke and no later listener runs.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        public void Invoke(object[] args)
        {
            if (target == null) return;
            var useArg = argument != null;
            var given = useArg ? new[] { argument } : args;
            MethodInfo method = null;
            for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), given))
                    ?? t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && !useArg && m.GetParameters().Length == 0);
            if (method == null)
            {
                Debug.LogError("Persistent listener " + methodName + " not found on " + target);
                return;
            }
            try { method.Invoke(method.IsStatic ? null : target, method.GetParameters().Length == 0 ? new object[0] : given); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        }

        static bool Fits(ParameterInfo[] ps, object[] args) =>
            ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(x => x);
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> m_Calls;

        List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());
        List<PersistentCall> Persistent => m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>());

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        internal void RemoveCall(Delegate call) => Calls.RemoveAll(c => c.Equals(call));

        public void RemoveAllListeners() => Calls.Clear();

        /// <summary>Stand-in only: a listener set as in the inspector (kept by Instantiate, its target mapped to the copy);
        /// methodName is called on target with argument, or with the event's own argument when argument is null.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            Persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        internal void InvokeAll(object[] args, Action<Delegate> call)
        {
            foreach (var p in Persistent.ToArray()) p.Invoke(args);
            foreach (var c in Calls.ToArray()) call(c);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(new object[0], c => ((UnityAction)c)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, c => ((UnityAction<T0>)c)(arg0));
    }
}
