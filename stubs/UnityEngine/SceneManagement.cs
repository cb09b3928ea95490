// Stand-in for UnityEngine.SceneManagement: a build list that the host fills; loads replace the objects
// of the active scene and keep those marked DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int _handle;
        internal Scene(int handle) { _handle = handle; }
        internal SceneManager.Loaded Info => SceneManager.Find(_handle);
        public int handle => _handle;
        public string name => Info?.name ?? (_handle == SceneManager.DontDestroyHandle ? "DontDestroyOnLoad" : "");
        public int buildIndex => Info?.buildIndex ?? -1;
        /// <summary>
        /// Gives the same string as name, where Unity gives the scene asset's path in the project.
        /// </summary>
        public string path => name;
        public bool isLoaded => Info != null;
        public bool IsValid() => Info != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var h = _handle;
            return EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a._handle == b._handle;
        public static bool operator !=(Scene a, Scene b) => a._handle != b._handle;
        public override bool Equals(object o) => o is Scene s && s._handle == _handle;
        public override int GetHashCode() => _handle;
    }

    /// <summary>
    /// Has no UnloadSceneAsync, CreateScene or MoveGameObjectToScene as Unity's SceneManager has;
    /// outside a host reset, scenes leave only when a single-mode load replaces them.
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        internal class Loaded { public int handle, buildIndex; public string name; }
        class Pending { public int buildIndex; public AsyncOperation op; public bool additive; }

        static readonly List<Loaded> _loaded = new List<Loaded>();
        static readonly List<Pending> _pending = new List<Pending>();
        static int _nextHandle = 1;
        internal static int activeHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() => Reset();

        internal static void Reset()
        {
            _loaded.Clear();
            _pending.Clear();
            // Starts in an unnamed scene outside the build list, where a Unity player starts in
            // the scene at build index 0.
            _loaded.Add(new Loaded { handle = 1, buildIndex = -1, name = "" });
            activeHandle = 1;
            _nextHandle = 2;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static Loaded Find(int handle) => _loaded.FirstOrDefault(s => s.handle == handle);

        public static int sceneCountInBuildSettings => EngineHost.BuildList.Count;
        public static int sceneCount => _loaded.Count;
        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static Scene GetSceneAt(int index) => new Scene(_loaded[index].handle);
        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.name == name)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int index) => new Scene(_loaded.FirstOrDefault(s => s.buildIndex == index)?.handle ?? 0);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var old = GetActiveScene();
            activeHandle = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), mode);

        static int IndexOf(string name)
        {
            var i = EngineHost.BuildList.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= EngineHost.BuildList.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add(new Pending { buildIndex = index, op = op, additive = mode == LoadSceneMode.Additive });
            return op;
        }

        /// <summary>Loads the queued scenes in order; one waiting for allowSceneActivation holds back the rest.</summary>
        internal static void RunPendingLoads()
        {
            while (_pending.Count > 0)
            {
                var p = _pending[0];
                if (!p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f;
                    return;
                }
                _pending.RemoveAt(0);
                EngineHost.LoadNow(p.buildIndex, p.additive);
                p.op.Complete();
            }
        }

        internal static Scene Open(int buildIndex, bool single)
        {
            if (single)
            {
                foreach (var old in _loaded.ToList())
                {
                    _loaded.Remove(old);
                    sceneUnloaded?.Invoke(new Scene(old.handle));
                }
            }
            var entry = new Loaded { handle = _nextHandle++, buildIndex = buildIndex, name = EngineHost.BuildList[buildIndex].name };
            _loaded.Add(entry);
            var previous = GetActiveScene();
            if (single) activeHandle = entry.handle;
            var scene = new Scene(entry.handle);
            if (single) activeSceneChanged?.Invoke(previous, scene);
            return scene;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
    }
}
