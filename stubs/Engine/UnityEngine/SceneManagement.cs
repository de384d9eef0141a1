// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not written, so loading adds an empty scene entry, fires the events and finishes at once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        internal int index;

        public string name => sceneName;
        public int buildIndex => index;
        public string path => $"Assets/Scenes/{sceneName}.unity";
        public bool isLoaded { get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() => handle != 0;
        public int rootCount => GetRootGameObjects().Length;
        /// <summary>All objects live in one scene: the active scene has the roots, the others none.</summary>
        public GameObject[] GetRootGameObjects() => handle == SceneManager.GetActiveScene().handle ? EnginePlayer.RootGameObjects.ToArray() : new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene> { new Scene { handle = 1, sceneName = "Main", index = 0 } };
        private static int nextHandle = 2;
        private static Scene active = loaded[0];

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        /// <summary>
        /// Counts from the indexes of the scenes now loaded, not from a build list as in Unity:
        /// with only the first scene loaded this gives 1.
        /// </summary>
        public static int sceneCountInBuildSettings => loaded.Max(s => s.index) + 1;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
        public static Scene GetSceneByBuildIndex(int buildIndex) => loaded.FirstOrDefault(s => s.index == buildIndex);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene previous = active;
            active = scene;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load("Scene" + sceneBuildIndex, sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, -1, mode);
        /// <summary>
        /// The scene is loaded and its events fire before this returns, unlike Unity, which loads
        /// over later frames; the returned operation is a fresh object.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneBuildIndex, mode); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); return new AsyncOperation(); }

        /// <summary>Adds the (empty) scene; a Single load also replaces the scene list, though no object is destroyed.</summary>
        private static void Load(string name, int index, LoadSceneMode mode)
        {
            var scene = new Scene { handle = nextHandle++, sceneName = name, index = index };
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene s in loaded.ToArray()) Unload(s);
                loaded.Add(scene);
                SetActiveScene(scene);
            }
            else loaded.Add(scene);
            sceneLoaded?.Invoke(scene, mode);
        }

        public static bool UnloadScene(int sceneBuildIndex) => Unload(GetSceneByBuildIndex(sceneBuildIndex));
        public static bool UnloadScene(string sceneName) => Unload(GetSceneByName(sceneName));
        public static bool UnloadScene(Scene scene) => Unload(scene);
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { UnloadScene(sceneBuildIndex); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { UnloadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { UnloadScene(scene); return new AsyncOperation(); }

        private static bool Unload(Scene scene)
        {
            if (loaded.RemoveAll(s => s.handle == scene.handle) == 0) return false;
            sceneUnloaded?.Invoke(scene);
            if (active == scene && loaded.Count > 0) SetActiveScene(loaded[0]);
            return true;
        }

        /// <summary>
        /// Only drops the source scene's entry, whereas Unity also moves the source's objects into
        /// the destination scene.
        /// </summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene) => loaded.RemoveAll(s => s.handle == sourceScene.handle);
        /// <summary>
        /// Empty body: nothing moves, unlike Unity, which moves the object into the given scene.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { }
        public static Scene CreateScene(string sceneName)
        {
            var scene = new Scene { handle = nextHandle++, sceneName = sceneName, index = -1 };
            loaded.Add(scene);
            return scene;
        }
    }
}

namespace UnityEngine
{
    public static class RenderSettings
    {
        /// <summary>The scene's skybox: a blank material until the game sets one.</summary>
        public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/Procedural"));
        public static Color ambientLight { get; set; } = Color.gray;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }
}
