using System;
using System.Reflection;
using UnityEngine;

namespace LorvaTor
{
    #region Events
    public interface ICoreLoopEvents
    {
        void OnCoreLoop_Awake();
        void OnCoreLoop_Start();
        void OnCoreLoop_End();
        void OnCoreLoop_Update();
        void OnCoreLoop_FixedUpdate();
    }

    public interface IGameLoopEvents
    {
        void OnGame_ModeSelection(eGameMode i_GameMode);
        void OnGame_Start();
        void OnGame_Reset();
        void OnGame_Pause();
        void OnGame_UnPause();
        void OnGame_Continue();
        void OnGame_OnGamePreOver();
        void OnGame_OnGameOver();
    }

    public interface ILevelEvents
    {
        void OnLevel_Start(LevelData i_LevelData);
        void OnLevel_Complete(LevelData i_LevelData);
        void OnLevel_Fail(LevelData i_LevelData);
    }

    public interface IStorageEvents
    {
        void OnStorage_DataSaved();
        void OnStorage_DataLoaded(StorageData i_StorageData);
        void OnStorage_DataValueChanged(StorageData i_StorageData);
    }

    public interface IInitializationEvents
    {
        void OnInit_AppLaunch();
        void OnInit_Init();
    }

    /// <summary>
    /// The place of a LifeCycleAttacher class in the event order (lower first, default 0).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecutionOrderAttribute : Attribute
    {
        public readonly int Order;

        public ExecutionOrderAttribute(int i_Order)
        {
            Order = i_Order;
        }
    }
    #endregion

    /// <summary>
    /// A script that receives the framework's events: it is registered with the scene manager while
    /// enabled, and the scene manager calls the event interfaces it implements.
    /// </summary>
    public class LifeCycleAttacher : MonoBehaviour
    {
        #region Registration
        internal bool IsRegistered;

        private int? m_ExecutionOrder;
        internal int ExecutionOrder => m_ExecutionOrder ??= GetExecutionOrder();

        internal static GameSceneManagerBase SceneManagerBase => Singleton<Managers>.Instance.Global.Scene;

        public virtual void OnEnable()
        {
            if (SceneManagerBase != null)
            {
                SceneManagerBase.Register(this);
            }
        }

        public virtual void OnDisable()
        {
            if (SceneManagerBase != null)
            {
                SceneManagerBase.Unregister(this);
            }
        }

        protected virtual int GetExecutionOrder()
        {
            ExecutionOrderAttribute attribute = GetType().GetCustomAttribute<ExecutionOrderAttribute>();
            return attribute != null ? attribute.Order : 0;
        }

        /// <summary>
        /// Calls i_Handler on every other registered attacher implementing T, in execution order.
        /// </summary>
        protected void Raise<T>(Action<T> i_Handler) where T : class
        {
            if (SceneManagerBase != null)
            {
                SceneManagerBase.Raise(i_Handler, this);
            }
        }
        #endregion

        #region Managers
        private static GlobalManagers Global => Singleton<Managers>.Instance.Global;
        protected GameManager GameManager => Global.Game;
        protected LevelManager LevelManager => Global.Level;
        protected StorageManager StorageManager => Global.Storage;
        protected HUDManager HUDManager => Global.HUD;
        protected MenuManager MenuManager => Global.Menu;
        protected SoundManager SoundManager => Global.Sound;
        protected PoolManager PoolManager => Global.Pool;
        protected InputManager InputManager => Global.Input;
        protected AdsMediationManager AdsMediationManager => Global.Ads;
        protected AnalyticsManager AnalyticsManager => Global.Analytics;
        protected NotificationsManager NotificationsManager => Global.Notifications;
        protected iAPManager iAPManager => Global.IAP;
        #endregion
    }

    /// <summary>
    /// An attacher with a deferred set-up: Init once, then Late_OnEnable / Late_OnDisable on each
    /// enable and disable, all only once the framework is initialised for the scene.
    /// </summary>
    public class LateBehaviour : LifeCycleAttacher
    {
        #region State
        private bool m_IsInitialised;
        private bool m_IsLateEnabled;
        #endregion

        #region Unity Callbacks
        public override void OnEnable()
        {
            base.OnEnable();
            if (SceneManagerBase != null && SceneManagerBase.IsInitialised)
            {
                LateEnable();
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            if (m_IsLateEnabled)
            {
                m_IsLateEnabled = false;
                Late_OnDisable();
            }
        }
        #endregion

        #region Late Events
        /// <summary>
        /// Called by the scene manager's init phase, or by OnEnable once initialised.
        /// </summary>
        internal void LateEnable()
        {
            if (!m_IsInitialised)
            {
                m_IsInitialised = true;
                Init();
            }

            // Init may have deactivated this object (a screen closing itself).
            if (!m_IsLateEnabled && enabled && gameObject.activeInHierarchy)
            {
                m_IsLateEnabled = true;
                Late_OnEnable();
            }
        }

        protected virtual void Init()
        {
        }

        protected virtual void Late_OnEnable()
        {
        }

        protected virtual void Late_OnDisable()
        {
        }
        #endregion
    }
}
