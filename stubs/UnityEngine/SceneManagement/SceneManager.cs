// Stand-in for UnityEngine.SceneManagement's Scene and SceneManager (not the real engine): scenes the host registers
// by build index, loaded over a few frames by running their builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Scene holds only a handle, a name and GetRootGameObjects here; Unity's Scene also has
        /// members such as buildIndex, isLoaded, path and IsValid.
        /// </summary>
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public string name
        {
            get { return SceneManager.Info(_handle).Name; }
        }

        // The root objects created while this scene was active (in creation order).
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (go.transform.parent == null && go._sceneHandle == _handle)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public class SceneManager
    {
        internal const int DontDestroyHandle = -1;

        internal sealed class SceneInfo
        {
            public string Name;
            public int BuildIndex;
            public Action Build;
        }

        private sealed class Loading
        {
            public AsyncOperation Operation;
            public int BuildIndex;
            public int Step;
        }

        private static readonly Dictionary<int, SceneInfo> s_registered = new Dictionary<int, SceneInfo>();
        private static readonly Dictionary<int, SceneInfo> s_loaded = new Dictionary<int, SceneInfo>();
        private static readonly List<Loading> s_loading = new List<Loading>();
        private static int s_nextHandle;
        internal static int ActiveHandle;

        static SceneManager()
        {
            Reset();
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        // Progress rises 0.3, 0.6, 0.9 over the next frames; on the one after (if allowSceneActivation), the current
        // scene's objects are destroyed (not those kept by DontDestroyOnLoad), the new scene becomes active and its builder runs.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!s_registered.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been registered.");
                return null;
            }
            // Only loading by build index exists here. Unity can also load by scene name and takes
            // a LoadSceneMode; this stub always acts as Single. Unity also raises
            // SceneManager.sceneLoaded, which this stub never does.
            var op = new AsyncOperation();
            s_loading.Add(new Loading { Operation = op, BuildIndex = sceneBuildIndex });
            return op;
        }

        internal static void Register(int buildIndex, string name, Action build)
        {
            s_registered[buildIndex] = new SceneInfo { Name = name, BuildIndex = buildIndex, Build = build };
        }

        internal static SceneInfo Info(int handle)
        {
            return s_loaded.TryGetValue(handle, out SceneInfo info) ? info : new SceneInfo { Name = "", BuildIndex = -1 };
        }

        internal static void StepLoading()
        {
            foreach (Loading load in s_loading.ToArray())
            {
                if (load.Step < 3)
                {
                    load.Step++;
                    load.Operation._progress = 0.3f * load.Step;
                    continue;
                }
                if (!load.Operation.allowSceneActivation)
                {
                    continue;
                }
                s_loading.Remove(load);
                Activate(s_registered[load.BuildIndex]);
                load.Operation._progress = 1f;
                load.Operation._isDone = true;
            }
        }

        private static void Activate(SceneInfo scene)
        {
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (go.transform.parent == null && go._sceneHandle != DontDestroyHandle)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            s_loaded.Clear();
            int handle = ++s_nextHandle;
            s_loaded[handle] = scene;
            ActiveHandle = handle;
            scene.Build?.Invoke();
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_loaded.Clear();
            s_loading.Clear();
            ActiveHandle = ++s_nextHandle;
            s_loaded[ActiveHandle] = new SceneInfo { Name = "Untitled", BuildIndex = -1 };
        }
    }
}
