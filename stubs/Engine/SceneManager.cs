// Stand-in for UnityEngine.SceneManagement: SceneManager.LoadSceneAsync. A load completes on a
// later frame: the current scene's objects are destroyed (not those kept with DontDestroyOnLoad),
// the scene registered with EngineLoop.RegisterScene is built, then `completed` is raised.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Null (with an error logged) if no scene is registered under that index.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return SceneLoader.Request(sceneBuildIndex);
        }
    }
}

namespace UnityEngine
{
    internal static class SceneLoader
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<(AsyncOperation op, int index, int frame)> pending = new List<(AsyncOperation, int, int)>();

        internal static AsyncOperation Request(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been registered.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add((op, index, Time.frameIndex));
            return op;
        }

        /// <summary>Completes the loads requested on earlier frames, in order.</summary>
        internal static void Process()
        {
            while (pending.Count > 0 && pending[0].frame < Time.frameIndex)
            {
                (AsyncOperation op, int index, int _) = pending[0];
                pending.RemoveAt(0);
                foreach (GameObject go in Lifecycle.LiveObjects())
                {
                    if (!go.destroyed && ReferenceEquals(go.rectTransform.parentTransform, null) && !go.keepOnLoad)
                        Lifecycle.DestroyNow(go);
                }
                if (scenes.TryGetValue(index, out Action build))
                    Lifecycle.Guard(build);
                op.Complete();
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            pending.Clear();
        }
    }
}
