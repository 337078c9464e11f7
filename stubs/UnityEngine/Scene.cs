// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders the host registers; a load happens at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        #region State
        internal static readonly Dictionary<int, Action> s_Builders = new Dictionary<int, Action>();
        private static int s_Pending = -1, s_Active = -1;
        #endregion

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Done at the end of the frame.</summary>
        public static void LoadScene(int i_BuildIndex)
        {
            s_Pending = i_BuildIndex;
        }

        internal static void ResetState()
        {
            s_Builders.Clear();
            s_Pending = s_Active = -1;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        /// <summary>
        /// Destroys the roots not kept by DontDestroyOnLoad, raises sceneUnloaded, builds the new scene (Awake and
        /// OnEnable after it), prints `scene loaded <index>`, then raises sceneLoaded.
        /// </summary>
        internal static void LoadPending()
        {
            int index = s_Pending;
            s_Pending = -1;
            if (index < 0)
            {
                return;
            }
            if (!s_Builders.TryGetValue(index, out Action builder))
            {
                Debug.LogError("Scene " + index + " couldn't be loaded: no builder registered");
                return;
            }
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.parent == null && !go.m_Kept)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            if (s_Active >= 0 && sceneUnloaded != null)
            {
                Scene old = new Scene { buildIndex = s_Active };
                Array.ForEach(sceneUnloaded.GetInvocationList(), h => EngineHost.Safe(() => ((UnityAction<Scene>)h)(old)));
            }
            s_Active = index;
            EngineHost.Build(builder);
            Console.WriteLine("scene loaded " + index);
            if (sceneLoaded != null)
            {
                Scene scene = new Scene { buildIndex = index };
                Array.ForEach(sceneLoaded.GetInvocationList(), h => EngineHost.Safe(() => ((UnityAction<Scene, LoadSceneMode>)h)(scene, LoadSceneMode.Single)));
            }
        }
    }
}
