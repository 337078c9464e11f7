using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvaTor
{
    /// <summary>
    /// Keeps the registry of enabled attachers (in execution order) and drives the framework's
    /// phases on each scene load, then the core loop every frame. Lives on the kept managers object.
    /// </summary>
    public class GameSceneManagerBase : MonoBehaviour
    {
        #region State
        private readonly List<LifeCycleAttacher> m_Attachers = new List<LifeCycleAttacher>();
        private bool m_IsAppLaunched;

        /// <summary>
        /// True from the end of OnInit_Init of a loaded scene until the scene is unloaded.
        /// </summary>
        public bool IsInitialised { get; private set; }
        #endregion

        #region Unity Callbacks
        protected virtual void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        protected virtual void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void Update()
        {
            if (IsInitialised)
            {
                Raise<ICoreLoopEvents>(x => x.OnCoreLoop_Update());
            }
        }

        private void FixedUpdate()
        {
            if (IsInitialised)
            {
                Raise<ICoreLoopEvents>(x => x.OnCoreLoop_FixedUpdate());
            }
        }
        #endregion

        #region Registry
        public void Register(LifeCycleAttacher i_Attacher)
        {
            if (i_Attacher.IsRegistered)
            {
                return;
            }

            // Stable: after every attacher of the same or a lower order.
            int order = i_Attacher.ExecutionOrder;
            int index = m_Attachers.Count;
            while (index > 0 && m_Attachers[index - 1].ExecutionOrder > order)
            {
                index--;
            }
            m_Attachers.Insert(index, i_Attacher);
            i_Attacher.IsRegistered = true;
        }

        public void Unregister(LifeCycleAttacher i_Attacher)
        {
            if (i_Attacher.IsRegistered)
            {
                m_Attachers.Remove(i_Attacher);
                i_Attacher.IsRegistered = false;
            }
        }

        /// <summary>
        /// Calls i_Handler on each registered attacher implementing T, over a snapshot, skipping
        /// i_Except and attachers unregistered meanwhile.
        /// </summary>
        public void Raise<T>(Action<T> i_Handler, LifeCycleAttacher i_Except = null) where T : class
        {
            foreach (LifeCycleAttacher attacher in m_Attachers.ToArray())
            {
                if (attacher.IsRegistered && attacher != i_Except && attacher is T handler)
                {
                    i_Handler(handler);
                }
            }
        }
        #endregion

        #region Scenes
        private void OnSceneLoaded(Scene i_Scene, LoadSceneMode i_Mode)
        {
            if (!m_IsAppLaunched)
            {
                m_IsAppLaunched = true;
                Raise<IInitializationEvents>(x => x.OnInit_AppLaunch());
            }
            Raise<IInitializationEvents>(x => x.OnInit_Init());

            // From here on, late behaviours that enable get Init and Late_OnEnable at once.
            IsInitialised = true;
            Raise<LateBehaviour>(x => x.LateEnable());

            Raise<ICoreLoopEvents>(x => x.OnCoreLoop_Awake());
            Raise<ICoreLoopEvents>(x => x.OnCoreLoop_Start());
        }

        private void OnSceneUnloaded(Scene i_Scene)
        {
            IsInitialised = false;
        }

        public void ReloadMainScene()
        {
            Raise<ICoreLoopEvents>(x => x.OnCoreLoop_End());
            DOTween.KillAll();
            SceneManager.LoadScene(0);
        }
        #endregion
    }
}
