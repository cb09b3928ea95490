// Stand-in for the Unity player loop (not part of Unity's API): the objects alive, their lifecycle messages
// by reflection, coroutines, Invoke, Destroy at the end of the frame, Instantiate, scenes and the frame step.
// A host program or a test drives it: build a scene's objects, then Step or Run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float DefaultFrame = 1f / 60f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
        static int _deferDepth;

        /// <summary>Exceptions that scripts threw into the loop (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Called once per frame after Update and after LateUpdate, and after each fixed step.</summary>
        internal static event Action<float> AfterUpdate, AfterLateUpdate, AfterFixedStep;
        internal static event Action OnReset;
        /// <summary>Called when a component that is not a MonoBehaviour may have been enabled or disabled (as Unity's OnEnable/OnDisable time).</summary>
        internal static event Action<Component> ComponentRefreshed;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            go.sceneHandle = SceneManager.activeHandle;
            _objects.Add(go);
        }

        internal static List<GameObject> LiveObjects() => _objects.Where(g => !g.destroyed).ToList();

        internal static int RootIndex(Transform t) => _objects.Where(g => !g.destroyed && g.transform.parent == null).ToList().IndexOf(t.gameObject);

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject))
                    yield return g;
        }

        internal static Scene SceneOf(GameObject go) => new Scene(go.transform.root.gameObject.sceneHandle);

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object is not refused here: its whole root is moved to the kept scene, where
            // Unity instead warns that DontDestroyOnLoad works only for root GameObjects or
            // components on them.
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManager.DontDestroyHandle;
        }

        internal static void Reparented(Transform t)
        {
            if (t.parent == null) t.gameObject.sceneHandle = SceneManager.activeHandle;
        }

        // ---- lifecycle ----

        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerialized(c, 0);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        /// <summary>Runs build with Awake and OnEnable held back until it returns, as a scene load sets
        /// serialized fields before its objects wake.</summary>
        public static void Build(Action build)
        {
            _deferDepth++;
            try { build(); }
            finally
            {
                _deferDepth--;
                if (_deferDepth == 0)
                    foreach (var go in LiveObjects()) RefreshObject(go);
            }
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            if (_deferDepth > 0) return;
            foreach (var go in Hierarchy(root).ToList()) RefreshObject(go);
        }

        static void RefreshObject(GameObject go)
        {
            foreach (var c in go.components.ToList()) Refresh(c);
        }

        internal static void Refresh(Component c)
        {
            if (_deferDepth == 0 && !(c is MonoBehaviour) && !c.destroyed && c.go != null) ComponentRefreshed?.Invoke(c);
            if (_deferDepth > 0 || !(c is MonoBehaviour mb) || mb.destroyed || mb.go == null) return;
            var active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake", null, false);
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            var enable = active && mb.enabled;
            if (enable && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    _startQueue.Add(mb);
                }
                Message(mb, "OnEnable", null, false);
            }
            else if (!enable && mb.onEnabled)
            {
                mb.onEnabled = false;
                Message(mb, "OnDisable", null, false);
            }
            if (!active) StopCoroutines(mb, co => true);
        }

        static void RunStarts()
        {
            while (_startQueue.Count > 0)
            {
                var batch = _startQueue.ToList();
                _startQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Message(mb, "Start", null, false);
                }
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] FindMethods(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var found)) return found;
            found = new MethodInfo[0];
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !m.ContainsGenericParameters).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            _methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls target's method by name as Unity sends a message; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Message(object target, string name, object arg, bool allowArg)
        {
            var ms = FindMethods(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = null;
            if (allowArg && arg != null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            if (m == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null && allowArg) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            if (m == null) return false;
            var result = Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
            // Any message whose method returns IEnumerator starts a coroutine here, Awake and
            // Update included; Unity allows that for Start and some event messages but reports an
            // error for Awake, Update, LateUpdate and FixedUpdate.
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, name);
            return true;
        }

        internal static object CallForResult(object target, string name, object arg)
        {
            var ms = FindMethods(target.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms.FirstOrDefault();
            if (m == null) { Debug.LogError("Method " + name + " not found on " + target); return null; }
            return Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.finished) return;
                bool moved;
                try { moved = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; }
                if (co.finished) return;
                if (!moved) { Finish(co); return; }
                var current = co.routine.Current;
                co.yieldFrame = Time.frameCount;
                co.waitingOn = current;
                switch (current)
                {
                    case null:
                        co.wait = Coroutine.Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Scaled;
                        co.resumeAt = Time.now + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Coroutine.Wait.Fixed;
                        return;
                    case Coroutine child:
                        if (child.finished) continue;
                        co.wait = Coroutine.Wait.Child;
                        child.waiters.Add(co);
                        return;
                    case AsyncOperation _:
                        co.wait = Coroutine.Wait.Async;
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        co.wait = Coroutine.Wait.Custom;
                        return;
                    case IEnumerator nested:
                        var sub = new Coroutine { owner = co.owner, routine = nested };
                        _coroutines.Add(sub);
                        Advance(sub);
                        if (sub.finished) continue;
                        co.wait = Coroutine.Wait.Child;
                        co.waitingOn = sub;
                        sub.waiters.Add(co);
                        return;
                    default:
                        co.wait = Coroutine.Wait.Frame;
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            _coroutines.Remove(co);
            foreach (var w in co.waiters.ToList())
                if (!w.finished && w.waitingOn == co) Advance(w);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in _coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
            {
                co.finished = true;
                _coroutines.Remove(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= Time.frameCount && co.wait != Coroutine.Wait.Async) return false;
            switch (co.wait)
            {
                case Coroutine.Wait.Frame: return true;
                case Coroutine.Wait.Scaled: return Time.now >= co.resumeAt - 1e-6;
                case Coroutine.Wait.Async: return ((AsyncOperation)co.waitingOn).isDone;
                case Coroutine.Wait.Custom: return !((CustomYieldInstruction)co.waitingOn).keepWaiting;
                default: return false;
            }
        }

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.finished = true;
                    _coroutines.Remove(co);
                    continue;
                }
                if (ready(co)) Advance(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            _invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.now + time, rate = rate });

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            _invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            _invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in _invokes.OrderBy(i => i.at).ToList())
            {
                if (!_invokes.Contains(inv)) continue;
                if (inv.owner.destroyed) { _invokes.Remove(inv); continue; }
                if (Time.now < inv.at - 1e-6) continue;
                if (inv.rate > 0f) inv.at += inv.rate;
                else _invokes.Remove(inv);
                // A method name that matches nothing is dropped here without a message, where
                // Unity logs an error that the invoked method couldn't be called.
                Message(inv.owner, inv.method, null, false);
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            _destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void RunDestroys()
        {
            foreach (var entry in _destroyQueue.ToList())
            {
                if (entry.Value > Time.now + 1e-6) continue;
                _destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    var all = Hierarchy(go).ToList();
                    foreach (var g in all)
                        foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                            if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable", null, false); }
                    foreach (var g in all)
                        foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                            if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy", null, false);
                    go.transform.parentTransform?.children.Remove(go.transform);
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) Forget(c);
                        g.destroyed = true;
                        _objects.Remove(g);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        if (b.onEnabled) { b.onEnabled = false; Message(b, "OnDisable", null, false); }
                        if (b.awoken) Message(b, "OnDestroy", null, false);
                    }
                    Forget(c);
                    c.go?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(new RefComparer());
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root;
            _deferDepth++;
            try
            {
                root = CloneObject(sourceGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                root.name = sourceGo.name + "(Clone)";
                var rt = root.transform;
                if (parent != null && position == null) rt.SetParent(parent, worldPositionStays);
                else
                {
                    if (parent != null) rt.SetParent(parent, false);
                    rt.position = position ?? sourceGo.transform.position;
                    rt.rotation = rotation ?? sourceGo.transform.rotation;
                }
            }
            finally { _deferDepth--; }
            RefreshHierarchy(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            if (src.transform is RectTransform) dst.ReplaceTransform(new RectTransform());
            dst.transform.CopyFrom(src.transform);
            dst.transform.parentTransform = null;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfFlag = src.activeSelfFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.ToList())
            {
                if (c is Transform || c.destroyed) continue;
                var nc = CreateComponent(c.GetType(), dst);
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToList())
            {
                var cc = CloneObject(child.gameObject, map);
                cc.transform.parentTransform = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        static readonly Assembly StubAssembly = typeof(EngineHost).Assembly;
        static readonly HashSet<Type> EngineBases = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !EngineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsCopied(f)) f.SetValue(dst, MapValue(f.GetValue(src), map));
        }

        static bool IsCopied(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == StubAssembly) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(f.FieldType);
        }

        /// <summary>Unity's serializer leaves no serialized string, array, list or serializable class null.</summary>
        internal static void FillSerialized(object o, int depth)
        {
            if (depth > 7) return;
            for (var t = o.GetType(); t != null && !EngineBases.Contains(t) && t != typeof(object) && t.Assembly != StubAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsCopied(f) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        var value = Activator.CreateInstance(ft, true);
                        FillSerialized(value, depth + 1);
                        f.SetValue(o, value);
                    }
                }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or List whose elements are themselves arrays or Lists passes this check,
            // for example int[][] or List<List<int>>; Unity's serializer skips such nested
            // collections, so Instantiate copies them here but not in Unity.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsSerializable && !t.IsGenericTypeDefinition && (t.IsValueType || t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            // The copy takes the value's runtime type, so an element or field declared as a base
            // class keeps its subclass and that subclass's fields; Unity's serializer uses the
            // declared type and drops them.
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            if (!t.IsSerializable || typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return value;
            var boxed = t.IsValueType ? value : CreateBlank(t);
            // Recording the copy before its fields are filled keeps shared and cyclic references
            // shared in the clone; Unity's serializer stores plain classes by value, so two fields
            // pointing to one instance come out as two separate copies.
            if (!t.IsValueType) map[value] = boxed;
            // Inside a copied class or struct, every field that is not const, a delegate or
            // NonSerialized is copied, private and readonly ones included; Unity copies only the
            // fields it serializes there.
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized)
                        f.SetValue(boxed, MapValue(f.GetValue(value), map));
            return boxed;
        }

        static object CreateBlank(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        // ---- scenes ----

        internal class SceneEntry
        {
            public string name;
            public Action build;
        }

        internal static readonly List<SceneEntry> BuildList = new List<SceneEntry>();

        /// <summary>Appends a scene to the build list; build creates its objects (null: a scene with none).</summary>
        public static void AddScene(string name, Action build = null) => BuildList.Add(new SceneEntry { name = name, build = build });

        public static bool HasObjects(string sceneName) => BuildList.Any(s => s.name == sceneName && s.build != null);

        internal static void LoadNow(int buildIndex, bool additive)
        {
            if (!additive)
            {
                foreach (var go in LiveObjects().Where(g => g.transform.parent == null && g.sceneHandle != SceneManager.DontDestroyHandle))
                    DestroyNow(go);
                EventSystems.EventSystem.ForgetPointers();
            }
            _destroyQueue.RemoveAll(e => e.Key.destroyed);
            var scene = SceneManager.Open(buildIndex, !additive);
            Time.levelLoadAt = Time.now;
            var build = BuildList[buildIndex].build;
            if (build != null) Build(build);
            SceneManager.RaiseLoaded(scene, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }

        // ---- frames ----

        /// <summary>Runs one frame of dt seconds of real time, in Unity's order.</summary>
        public static void Step(float dt = DefaultFrame)
        {
            Time.Advance(dt);
            SceneManager.RunPendingLoads();
            RunStarts();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    ForEachRunning("FixedUpdate");
                    AfterFixedStep?.Invoke(Time.fixedDeltaTime);
                    RunCoroutines(co => co.wait == Coroutine.Wait.Fixed);
                }
                finally { Time.inFixedStep = false; }
            }
            ForEachRunning("Update");
            AfterUpdate?.Invoke(Time.deltaTime);
            RunInvokes();
            RunCoroutines(Ready);
            ForEachRunning("LateUpdate");
            AfterLateUpdate?.Invoke(Time.deltaTime);
            RunCoroutines(co => co.wait == Coroutine.Wait.EndOfFrame);
            // Pending destroys run last, after WaitForEndOfFrame coroutines have resumed; Unity
            // destroys objects before the frame is rendered, so those coroutines there no longer
            // see them.
            RunDestroys();
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds, float dt = DefaultFrame)
        {
            var frames = Mathf.CeilToInt(seconds / dt - 1e-4f);
            for (var i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>Runs frames until condition holds or maxSeconds of real time pass; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float dt = DefaultFrame)
        {
            for (var elapsed = 0f; elapsed < maxSeconds; elapsed += dt)
            {
                if (condition()) return true;
                Step(dt);
            }
            return condition();
        }

        static void ForEachRunning(string message)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                        Message(mb, message, null, false);
            }
        }

        /// <summary>Sends a message to every MonoBehaviour on an active object, as the player sends
        /// OnApplicationPause, OnApplicationFocus and OnApplicationQuit.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (!mb.destroyed) Message(mb, message, arg, true);
        }

        /// <summary>Forgets every object, coroutine, scene, setting and saved value, like a new start of the
        /// player, and seeds Random the same each time so that runs repeat.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToList()) { foreach (var c in go.components) c.destroyed = true; go.destroyed = true; }
            _objects.Clear();
            _startQueue.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _deferDepth = 0;
            Errors.Clear();
            BuildList.Clear();
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
            Debug.Reset();
            Random.InitState(0);
            OnReset?.Invoke();
        }
    }
}
