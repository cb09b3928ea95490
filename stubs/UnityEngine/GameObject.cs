// Stand-in for UnityEngine.GameObject: components, hierarchy through its Transform, active flags, tags, layers, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal int sceneHandle;
        Transform _transform;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            base.SetName(name);
            _transform = components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? new RectTransform() : new Transform();
            _transform.go = this;
            this.components.Add(_transform);
            EngineHost.Register(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }
        /// <summary>
        /// Any int is kept as the layer here, while Unity takes only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// A tag that is not defined is stored as given in this stub, unlike Unity, which throws;
        /// null becomes "Untagged".
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public Scene scene => EngineHost.SceneOf(this);

        /// <summary>
        /// Only compares the strings, so a tag that is not defined just gives false, whereas Unity
        /// also reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineHost.RefreshHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform).IsAssignableFrom(type))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = EngineHost.CreateComponent(type, this);
            EngineHost.Refresh(c);
            return c;
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = _transform;
            t.go = this;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            _transform = t;
            foreach (var child in old.children) child.parentTransform = t;
            t.children.AddRange(old.children);
            old.children.Clear();
            if (old.parentTransform != null)
            {
                var siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = t;
            }
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            EngineHost.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                .Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            EngineHost.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            var received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) received |= EngineHost.Message(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and every level is sent with DontRequireReceiver, so
            // nothing is logged when no object receives the message, unlike Unity, which logs an
            // error under RequireReceiver.
            for (var t = _transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // As in SendMessageUpwards, options is ignored, so a broadcast with no receiver logs
            // nothing here, while Unity logs an error under RequireReceiver.
            foreach (var g in EngineHost.Hierarchy(this).ToList()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();
    }
}
