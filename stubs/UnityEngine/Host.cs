// Stand-in for Unity's player loop (EngineHost, which the start and the tests drive) and Time, Input, KeyCode, Application, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        #region State
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        private static readonly List<Object> s_Destroy = new List<Object>();
        private static int s_Defer;
        private static double s_FixedTime;
        #endregion

        #region Host API
        /// <summary>Every live GameObject, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => GameObject.s_All.ToArray();

        /// <summary>Drops every object at once without messages and clears time, input, scenes and physics.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    c.OnRemoved();
                }
            }
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Pending.Clear();
            s_Destroy.Clear();
            s_Defer = 0;
            s_FixedTime = 0;
            Time.s_Time = Time.s_UnscaledTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.s_Next.Clear();
            Input.s_Down.Clear();
            SceneManager.ResetState();
            Physics.ResetState();
        }

        public static void RegisterScene(int i_BuildIndex, Action i_Builder)
        {
            SceneManager.s_Builders[i_BuildIndex] = i_Builder;
        }

        /// <summary>Runs i_Build, then sends Awake and OnEnable to the scripts it added, in creation order.</summary>
        public static void Build(Action i_Build)
        {
            s_Defer++;
            try
            {
                i_Build();
            }
            finally
            {
                if (--s_Defer == 0)
                {
                    Flush();
                }
            }
        }

        /// <summary>One frame of 1/50 s: Start, fixed step(s) with physics, Start, Update, coroutines, end of frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Every frame advances exactly 0.02 s, times timeScale, so deltaTime never varies in
            // this stub; in Unity a frame lasts the real time that passed.
            Time.s_Time += 0.02 * Time.timeScale;
            Time.s_UnscaledTime += 0.02;
            Input.s_Down = Input.s_Next;
            Input.s_Next = new HashSet<KeyCode>();

            StartScripts();
            if (Time.timeScale > 0)
            {
                for (s_FixedTime += 0.02 * Time.timeScale; s_FixedTime >= 0.02 - 1e-9; s_FixedTime -= 0.02)
                {
                    Time.s_InFixed = true;
                    foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    {
                        if (mb.m_On && mb.m_Started)
                        {
                            mb.Send("FixedUpdate");
                        }
                    }
                    Physics.Simulate(Time.fixedDeltaTime);
                    Time.s_InFixed = false;
                }
            }
            StartScripts();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_On && mb.m_Started)
                {
                    mb.Send("Update");
                }
            }
            // Coroutines resume after Update as in Unity, but this stub sends no LateUpdate, which
            // Unity sends to every active, started script at this point.
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                // Only the owner's destruction ends its coroutines in this stub; Unity also stops
                // them when the owner's GameObject is deactivated.
                c.m_Done |= c.m_Owner.m_Destroyed;
                if (!c.m_Done && !Waiting(c))
                {
                    c.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);

            DestroyQueued();
            SceneManager.LoadPending();
            DestroyQueued();
            Input.s_Down.Clear();
        }

        /// <summary>Input.GetKeyDown(i_Key) is true during the next Step.</summary>
        public static void PressKey(KeyCode i_Key)
        {
            Input.s_Next.Add(i_Key);
        }

        public static void PointerDown(GameObject i_Object)
        {
            Pointer<IPointerDownHandler>(i_Object, h => h.OnPointerDown(new PointerEventData()));
        }

        public static void PointerUp(GameObject i_Object)
        {
            Pointer<IPointerUpHandler>(i_Object, h => h.OnPointerUp(new PointerEventData()));
        }

        /// <summary>Down, up, then the click handlers.</summary>
        public static void Click(GameObject i_Object)
        {
            PointerDown(i_Object);
            PointerUp(i_Object);
            Pointer<IPointerClickHandler>(i_Object, h => h.OnPointerClick(new PointerEventData()));
        }
        #endregion

        #region Frame parts
        private static void StartScripts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_On && !mb.m_Started)
                {
                    mb.m_Started = true;
                    mb.Send("Start");
                }
            }
        }

        private static bool Waiting(Coroutine i_Coroutine)
        {
            try
            {
                return i_Coroutine.Waiting();
            }
            catch (Exception e)
            {
                i_Coroutine.m_Done = true;
                Debug.LogException(e);
                return true;
            }
        }

        /// <summary>
        /// As Unity's event system: the nearest object up from i_Object that has enabled handlers gets the event,
        /// if i_Object is active and no CanvasGroup above it blocks raycasts.
        /// </summary>
        private static void Pointer<T>(GameObject i_Object, Action<T> i_Send) where T : class
        {
            if (i_Object == null || !i_Object.activeInHierarchy)
            {
                return;
            }
            // Every CanvasGroup up to the root is checked in this stub, while Unity stops going up
            // at a group whose ignoreParentGroups is set.
            for (Transform t = i_Object.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return;
                    }
                }
            }
            for (Transform t = i_Object.transform; t != null; t = t.parent)
            {
                T[] handlers = Array.FindAll(t.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
                foreach (T handler in handlers)
                {
                    Safe(() => i_Send(handler));
                }
                if (handlers.Length > 0)
                {
                    return;
                }
            }
        }

        internal static void Safe(Action i_Action)
        {
            try
            {
                i_Action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        #endregion

        #region Object lifetime
        internal static void Added(MonoBehaviour i_Behaviour)
        {
            s_Behaviours.Add(i_Behaviour);
            if (s_Defer > 0)
            {
                i_Behaviour.m_Pending = true;
                s_Pending.Add(i_Behaviour);
            }
            else
            {
                i_Behaviour.Activate();
            }
        }

        private static void Flush()
        {
            MonoBehaviour[] batch = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                mb.m_Pending = false;
            }
            foreach (MonoBehaviour mb in batch)
            {
                mb.Activate();
            }
        }

        internal static void QueueDestroy(Object i_Object)
        {
            if (!s_Destroy.Contains(i_Object))
            {
                s_Destroy.Add(i_Object);
            }
        }

        private static void DestroyQueued()
        {
            while (s_Destroy.Count > 0)
            {
                Object[] batch = s_Destroy.ToArray();
                s_Destroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        /// <summary>OnDisable then OnDestroy down the hierarchy (or for the one component), then it is gone.</summary>
        internal static void DestroyNow(Object i_Object)
        {
            // This stub skips a Transform silently, whereas Unity logs an error when asked to
            // destroy one.
            if (i_Object.m_Destroyed || i_Object is Transform)
            {
                return;
            }
            if (i_Object is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    mb.Deactivate();
                    if (mb.m_Awake)
                    {
                        mb.Send("OnDestroy");
                    }
                }
                component.m_GameObject.m_Components.Remove(component);
                Remove(component);
                return;
            }
            if (!(i_Object is GameObject go))
            {
                // Other objects, such as a ScriptableObject, are only flagged in this stub; Unity
                // sends them OnDisable and OnDestroy first.
                i_Object.m_Destroyed = true;
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Gather(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_Components.ForEach(c => (c as MonoBehaviour)?.Deactivate());
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_Awake)
                    {
                        mb.Send("OnDestroy");
                    }
                }
            }
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                GameObject.s_All.Remove(g);
                g.m_Components.ForEach(Remove);
            }
        }

        private static void Gather(GameObject i_Go, List<GameObject> i_Tree)
        {
            i_Tree.Add(i_Go);
            foreach (Transform child in i_Go.m_Transform.m_Children)
            {
                Gather(child.m_GameObject, i_Tree);
            }
        }

        private static void Remove(Component i_Component)
        {
            i_Component.m_Destroyed = true;
            i_Component.OnRemoved();
            if (i_Component is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                s_Pending.Remove(mb);
            }
        }
        #endregion
    }

    public static class Time
    {
        internal static double s_Time, s_UnscaledTime;
        internal static bool s_InFixed;

        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_UnscaledTime;
        // Inside FixedUpdate and the physics step deltaTime is the fixed step, as in Unity.
        public static float deltaTime => s_InFixed ? fixedDeltaTime : 0.02f * timeScale;
        public static float unscaledDeltaTime => 0.02f;
        /// <summary>
        /// This stub keeps the step fixed at 0.02 and read-only; Unity has the same default but
        /// lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> s_Next = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode i_Key)
        {
            return s_Down.Contains(i_Key);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Application
    {
        private static string s_PersistentDataPath;

        /// <summary>
        /// Always true in this stub; in Unity it is false while the editor is not in play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>Defaults to a folder under the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            // This stub lets callers set the path, while Unity's persistentDataPath is read-only.
            set => s_PersistentDataPath = value;
        }

        public static void OpenURL(string i_Url)
        {
            // This stub only prints the URL; Unity hands it to the browser or the app that handles
            // it.
            Console.WriteLine("open url " + i_Url);
        }
    }

    public static class Debug
    {
        public static void Log(object i_Message) => Console.WriteLine(i_Message);
        public static void LogWarning(object i_Message) => Console.WriteLine(i_Message);
        public static void LogError(object i_Message) => Console.WriteLine(i_Message);
        // Exceptions thrown by scripts go to standard error, and the frame goes on, as in Unity.
        public static void LogException(Exception i_Exception) => Console.Error.WriteLine(i_Exception);
    }
}
