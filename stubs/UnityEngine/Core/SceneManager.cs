// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and for
// UnityEngine.AsyncOperation. Scene files do not exist: a switch destroys the objects not marked
// DontDestroyOnLoad and hands the new scene's name to SceneManager.SceneBuilder, which the player
// sets. Switches happen at the start of a frame (PlayerLoop.RunFrame), never inside the caller.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool allowActivation = true;
        internal bool done;
        internal float progressValue;

        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        /// <summary>
        /// ProcessPending never reads priority and takes loads strictly in the order they were
        /// queued, unlike Unity, where priority orders queued async operations.
        /// </summary>
        public int priority { get; set; }
        /// <summary>While false, a scene load stops at progress 0.9 and does not switch.</summary>
        public bool allowSceneActivation { get { return allowActivation; } set { allowActivation = value; } }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progressValue = 1f;
            done = true;
            PlayerLoop.SafeInvoke(() => completed?.Invoke(this));
        }

        internal static AsyncOperation Done()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal const int DontDestroyHandle = -1;
        readonly int sceneHandle;
        readonly string sceneName;

        internal Scene(int handle, string name) { sceneHandle = handle; sceneName = name; }

        public int handle { get { return sceneHandle; } }
        public string name { get { return sceneName; } }
        /// <summary>
        /// The path is built from the name under a fixed folder, unlike Unity, which gives the
        /// scene asset's own path.
        /// </summary>
        public string path { get { return sceneName == null ? "" : "Assets/Scenes/" + sceneName + ".unity"; } }
        public int buildIndex { get { return sceneHandle == DontDestroyHandle ? -1 : SceneManager.BuildIndexOf(sceneName); } }
        public bool isLoaded { get { return sceneName != null && (sceneHandle == DontDestroyHandle || sceneHandle == SceneManager.activeHandle); } }
        public bool IsValid() { return sceneName != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            if (!isLoaded) return list.ToArray();
            bool ddol = sceneHandle == DontDestroyHandle;
            foreach (var t in PlayerLoop.roots)
                if (!t.destroyed && t.gameObject.dontDestroyOnLoad == ddol) list.Add(t.gameObject);
            return list.ToArray();
        }

        public bool Equals(Scene other) { return sceneHandle == other.sceneHandle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return sceneHandle; }
        public static bool operator ==(Scene a, Scene b) { return a.sceneHandle == b.sceneHandle; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneHandle != b.sceneHandle; }
    }

    public static class SceneManager
    {
        class Load { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool async; }

        static readonly List<Load> pending = new List<Load>();
        static string activeName = "";
        internal static int activeHandle = 1;

        /// <summary>Builds a scene's objects by name; the player sets it. Called inside a loading bracket (see PlayerLoop.BeginLoad).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>The scenes of the build, in build-index order; the player fills it.</summary>
        public static List<string> BuildScenes = new List<string>();

        /// <summary>How much progress an async load makes per frame, up to 0.9.</summary>
        public static float AsyncProgressPerFrame = 0.3f;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// This is always 1 in this stub, even after additive loads, unlike Unity, where it counts
        /// every loaded scene.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }
        internal static bool IsLoading { get { return pending.Count > 0; } }

        internal static int BuildIndexOf(string name) { return name == null ? -1 : BuildScenes.IndexOf(name); }

        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= BuildScenes.Count)
                throw new ArgumentException("Scene with build index " + buildIndex + " is not in SceneManager.BuildScenes");
            return BuildScenes[buildIndex];
        }

        public static Scene GetActiveScene() { return new Scene(activeHandle, activeName); }
        /// <summary>
        /// This only reports whether the scene is already the active one and never changes
        /// anything, unlike Unity, which makes a loaded scene active and returns true.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { return scene.handle == activeHandle; }
        /// <summary>
        /// The index is ignored and the active scene always comes back, unlike Unity, which returns
        /// the loaded scene at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) { return GetActiveScene(); }
        public static Scene GetSceneByName(string name) { return name == activeName ? GetActiveScene() : default(Scene); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return buildIndex == BuildIndexOf(activeName) ? GetActiveScene() : default(Scene); }

        internal static Scene SceneOf(GameObject go)
        {
            return go.transform.root.gameObject.dontDestroyOnLoad ? new Scene(Scene.DontDestroyHandle, "DontDestroyOnLoad") : GetActiveScene();
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add(new Load { name = sceneName, mode = mode, op = new AsyncOperation() });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var load = new Load { name = sceneName, mode = mode, op = new AsyncOperation(), async = true };
            pending.Add(load);
            return load.op;
        }

        /// <summary>Called at the start of each frame: advances async loads and makes at most one switch.</summary>
        internal static void ProcessPending()
        {
            if (pending.Count == 0) return;
            var load = pending[0];
            if (load.async && load.op.progressValue < 0.9f)
            {
                load.op.progressValue = Math.Min(0.9f, load.op.progressValue + AsyncProgressPerFrame);
                return;
            }
            if (!load.op.allowSceneActivation) return;
            pending.RemoveAt(0);
            Switch(load.name, load.mode);
            load.op.Complete();
        }

        /// <summary>Switches to the scene now (the player's first scene, tests); a game's load waits for a frame.</summary>
        public static void SwitchNow(string sceneName) { Switch(sceneName, LoadSceneMode.Single); }

        static void Switch(string sceneName, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            // An additive load builds its objects into the active scene and keeps that scene's
            // handle and name, unlike Unity, which adds a separate scene.
            if (mode == LoadSceneMode.Single)
            {
                PlayerLoop.DestroyAll(false);
                activeHandle++;
                activeName = sceneName;
                Time.LevelLoaded();
                if (old.IsValid() && old.name.Length > 0) PlayerLoop.SafeInvoke(() => sceneUnloaded?.Invoke(old));
            }
            PlayerLoop.BeginLoad();
            try { SceneBuilder?.Invoke(sceneName); }
            finally { PlayerLoop.EndLoad(); }
            var scene = GetActiveScene();
            PlayerLoop.BroadcastToAll("OnLevelWasLoaded", scene.buildIndex);
            PlayerLoop.SafeInvoke(() => sceneLoaded?.Invoke(scene, mode));
            if (mode == LoadSceneMode.Single) PlayerLoop.SafeInvoke(() => activeSceneChanged?.Invoke(old, scene));
        }

        internal static void Reset()
        {
            pending.Clear();
            activeName = "";
            activeHandle = 1;
        }
    }
}
