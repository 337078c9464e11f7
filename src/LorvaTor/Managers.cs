/*
 * Gives access to the global managers through a lazily created Singleton<Managers>, and holds the
 * framework's manager base classes. The game and level managers first change their own state and
 * then raise events to the other registered attachers, in execution order. LifeCycleAttacher.Raise
 * leaves out the raising manager itself. On each scene load the core-loop Awake resets the round:
 * the game state goes to Ready, continues go to 0, any held press is cleared and GlobalReset runs.
 * In GameSceneManagerBase, OnInit_Init runs before that Awake, and the pool refills its clones
 * there. The first pointer release while Ready calls OnGame_Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor
{
    #region Access
    /// <summary>
    /// One shared instance of T, created on first use; the start may replace it.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        /// <summary>
        /// Stays null until the first read of Instance or until a value is assigned through the
        /// setter.
        /// </summary>
        private static T s_Instance;

        public static T Instance
        {
            // ??= builds T with its parameterless constructor only when nothing is held, so later
            // reads return the same object until the setter replaces it.
            get { return s_Instance ??= new T(); }
            set { s_Instance = value; }
        }
    }

    /// <summary>
    /// Root object reached through Singleton&lt;Managers&gt;.Instance, as LifeCycleAttacher does
    /// for every manager property.
    /// </summary>
    public class Managers
    {
        public GlobalManagers Global = new GlobalManagers();
        public ManagersLocal Local = new ManagersLocal();
    }

    /// <summary>
    /// The managers on the object kept across scene loads, filled by the start.
    /// </summary>
    [Serializable]
    public class GlobalManagers
    {
        public GameManager Game;
        public LevelManager Level;
        public StorageManager Storage;
        public HUDManager HUD;
        public MenuManager Menu;
        public SoundManager Sound;
        public PoolManager Pool;
        public InputManager Input;
        public AdsMediationManager Ads;
        public AnalyticsManager Analytics;
        public NotificationsManager Notifications;
        public iAPManager IAP;
        /// <summary>
        /// Read by every LifeCycleAttacher on enable and disable; while it is null, attachers
        /// neither register nor raise events.
        /// </summary>
        public GameSceneManagerBase Scene;
        public SocialManager Social;
        public GameRemoteSettings RemoteSettings;
    }
    #endregion

    #region Game
    /// <summary>
    /// Holds the game state and raises the game loop events to every other attacher.
    /// </summary>
    public class GameManagerBase : LifeCycleAttacher, ICoreLoopEvents
    {
        /// <summary>
        /// Public and also written directly by LevelManagerBase.OnLevel_Complete, so not every
        /// change passes through the raisers below.
        /// </summary>
        public eGameState GameState;
        /// <summary>
        /// Counts continues in the current round; only OnCoreLoop_Awake clears it.
        /// </summary>
        public int CurrContinuesAmount;
        /// <summary>
        /// Written only when pausing from a state other than Paused; OnGame_UnPause restores it.
        /// </summary>
        private eGameState m_StateBeforePause;

        public void RestartGame()
        {
            Mediator.Instance.RestartLevel();
        }

        #region CoreLoop
        public virtual void OnCoreLoop_Awake()
        {
            // Every scene load starts a round that waits for the first tap.
            GameState = eGameState.Ready;
            CurrContinuesAmount = 0;
        }

        public virtual void OnCoreLoop_Start() { }
        public virtual void OnCoreLoop_End() { }
        public virtual void OnCoreLoop_Update() { }
        public virtual void OnCoreLoop_FixedUpdate() { }
        #endregion

        #region Game Loop Raisers
        public virtual void OnGame_ModeSelection(eGameMode i_GameMode)
        {
            Raise<IGameLoopEvents>(x => x.OnGame_ModeSelection(i_GameMode));
        }

        public virtual void OnGame_Start()
        {
            // The state is set before raising, so handlers that read GameState already see
            // Playing.
            GameState = eGameState.Playing;
            Raise<IGameLoopEvents>(x => x.OnGame_Start());
        }

        public virtual void OnGame_Reset()
        {
            Raise<IGameLoopEvents>(x => x.OnGame_Reset());
        }

        public virtual void OnGame_Pause()
        {
            // A second pause keeps the state from before the first.
            if (GameState != eGameState.Paused)
            {
                m_StateBeforePause = GameState;
                GameState = eGameState.Paused;
            }
            // Example: Playing, then two pauses, saves Playing once; one unpause restores Playing.
            // The event is raised even when already paused.
            Raise<IGameLoopEvents>(x => x.OnGame_Pause());
        }

        public virtual void OnGame_UnPause()
        {
            // An unpause while not paused leaves the state unchanged but still raises the event.
            if (GameState == eGameState.Paused)
            {
                GameState = m_StateBeforePause;
            }
            Raise<IGameLoopEvents>(x => x.OnGame_UnPause());
        }

        public virtual void OnGame_Continue()
        {
            // Sets Playing from any state, for example PreOver, and adds one continue. Three
            // continues in a round give 3 until the next scene load.
            GameState = eGameState.Playing;
            CurrContinuesAmount++;
            Raise<IGameLoopEvents>(x => x.OnGame_Continue());
        }

        public virtual void OnGame_OnGamePreOver()
        {
            // Set before raising, like the other raisers, so handlers see PreOver.
            GameState = eGameState.PreOver;
            Raise<IGameLoopEvents>(x => x.OnGame_OnGamePreOver());
        }

        public virtual void OnGame_OnGameOver()
        {
            GameState = eGameState.GameOver;
            Raise<IGameLoopEvents>(x => x.OnGame_OnGameOver());
        }
        #endregion
    }
    #endregion

    #region Level
    /// <summary>
    /// Holds the selected level and raises the level events to every other attacher.
    /// </summary>
    public class LevelManagerBase : LifeCycleAttacher, ICoreLoopEvents, IGameLoopEvents
    {
        /// <summary>
        /// The base GlobalReset does not touch this, so it keeps its value across rounds on the
        /// same object.
        /// </summary>
        public int SelectedLevel { get; private set; }

        public void SelectLevel(int i_Level)
        {
            SelectedLevel = i_Level;
        }

        /// <summary>
        /// Resets the per-round values; called on each scene load.
        /// </summary>
        public virtual void GlobalReset()
        {
        }

        #region CoreLoop
        public virtual void OnCoreLoop_Awake()
        {
            // Runs once per scene load through the core-loop Awake, so overrides reset per-round
            // values there.
            GlobalReset();
        }

        public virtual void OnCoreLoop_Start() { }
        public virtual void OnCoreLoop_End() { }
        public virtual void OnCoreLoop_Update() { }
        public virtual void OnCoreLoop_FixedUpdate() { }
        #endregion

        #region Game Loop
        public virtual void OnGame_ModeSelection(eGameMode i_GameMode) { }
        public virtual void OnGame_Start() { }
        public virtual void OnGame_Reset() { }
        public virtual void OnGame_Pause() { }
        public virtual void OnGame_UnPause() { }
        public virtual void OnGame_Continue() { }
        public virtual void OnGame_OnGamePreOver() { }
        public virtual void OnGame_OnGameOver() { }
        #endregion

        #region Level Raisers
        public virtual void OnLevel_Start(LevelData i_LevelData)
        {
            Raise<ILevelEvents>(x => x.OnLevel_Start(i_LevelData));
        }

        public virtual void OnLevel_Complete(LevelData i_LevelData)
        {
            // Sets Finished on the game manager directly, without a game loop event, before the
            // level handlers run.
            GameManager.GameState = eGameState.Finished;
            Raise<ILevelEvents>(x => x.OnLevel_Complete(i_LevelData));
        }

        public virtual void OnLevel_Fail(LevelData i_LevelData)
        {
            // Unlike completion, failure leaves the game state as it is.
            Raise<ILevelEvents>(x => x.OnLevel_Fail(i_LevelData));
        }
        #endregion
    }
    #endregion

    #region HUD and Input
    /// <summary>
    /// Holds HUDRefs; its core-loop handlers are empty hooks for overrides.
    /// </summary>
    public class HUDManagerBase : LifeCycleAttacher, ICoreLoopEvents
    {
        public HUDRefs HUDRefs;

        public virtual void OnCoreLoop_Awake() { }
        public virtual void OnCoreLoop_Start() { }
        public virtual void OnCoreLoop_End() { }
        public virtual void OnCoreLoop_Update() { }
        public virtual void OnCoreLoop_FixedUpdate() { }
    }

    /// <summary>
    /// Pointer input from the HUD: down, hold every frame while pressed, up. The first release of a
    /// waiting round starts it.
    /// </summary>
    public class InputManagerBase : LifeCycleAttacher, ICoreLoopEvents
    {
        /// <summary>
        /// The object given at press time, passed to every hold call; it may be null.
        /// </summary>
        private GameObject m_PressedObject;
        private bool m_IsPressed;

        #region CoreLoop
        public virtual void OnCoreLoop_Awake()
        {
            // A press on the previous scene's button never gets its release.
            m_IsPressed = false;
            m_PressedObject = null;
        }

        public virtual void OnCoreLoop_Start() { }
        public virtual void OnCoreLoop_End() { }

        public virtual void OnCoreLoop_Update()
        {
            // Runs once per frame from the scene manager's Update while initialised, so holds only
            // fire inside a loaded scene.
            if (m_IsPressed)
            {
                OnMouse_Hold(m_PressedObject);
            }
        }

        public virtual void OnCoreLoop_FixedUpdate() { }
        #endregion

        #region Pointer
        public virtual void OnMouse_Down(GameObject i_ObjectClicked)
        {
            m_IsPressed = true;
            m_PressedObject = i_ObjectClicked;
        }

        public virtual void OnMouse_Up(GameObject i_ObjectClicked)
        {
            // The press is cleared before the state check, so a release that starts the game also
            // ends the hold.
            m_IsPressed = false;
            m_PressedObject = null;

            // Only the release in Ready starts the game; OnGame_Start sets Playing, so later
            // releases do not start it again.
            if (GameManager.GameState == eGameState.Ready)
            {
                GameManager.OnGame_Start();
            }
        }

        public virtual void OnMouse_Hold(GameObject i_ObjectClicked)
        {
        }
        #endregion
    }
    #endregion

    #region Sound and Pool
    public class SoundManagerBase : LifeCycleAttacher
    {
        private AudioSource m_AudioSource;

        /// <summary>
        /// A null clip is ignored. On the first real clip the AudioSource is found, or added if the
        /// object has none, and then reused.
        /// </summary>
        public void PlaySFX(AudioClip i_Clip)
        {
            if (i_Clip == null)
            {
                return;
            }

            if (m_AudioSource == null)
            {
                m_AudioSource = GetComponent<AudioSource>();
                if (m_AudioSource == null)
                {
                    m_AudioSource = gameObject.AddComponent<AudioSource>();
                }
            }
            // PlayOneShot lets clips overlap instead of cutting off the one playing.
            m_AudioSource.PlayOneShot(i_Clip);
        }
    }

    [Serializable]
    public class PoolItem
    {
        public ePoolType Type;
        public GameObject Prefab;
        /// <summary>
        /// Clones made on each scene load; zero or a negative value makes none up front.
        /// </summary>
        public int Amount;
    }

    /// <summary>
    /// Queues of inactive clones per ePoolType, filled again on each scene load (the clones are
    /// scene objects).
    /// </summary>
    public class PoolManagerBase : LifeCycleAttacher, IInitializationEvents
    {
        public List<PoolItem> Pools = new List<PoolItem>();

        /// <summary>
        /// Queues are created on first use per type by GetQueue.
        /// </summary>
        private readonly Dictionary<ePoolType, Queue<GameObject>> m_Queues = new Dictionary<ePoolType, Queue<GameObject>>();

        public virtual void OnInit_AppLaunch()
        {
        }

        public virtual void OnInit_Init()
        {
            // Clearing drops the previous scene's clones from the queues before new ones are made.
            // For example, one item {Diamonds, Amount 10} leaves 10 inactive clones.
            m_Queues.Clear();
            foreach (PoolItem item in Pools)
            {
                for (int i = 0; i < item.Amount; i++)
                {
                    // Items sharing a Type fill the same queue.
                    Queue(item.Type, Instantiate(item.Prefab));
                }
            }
        }

        public GameObject Dequeue(ePoolType i_Type)
        {
            Queue<GameObject> queue = GetQueue(i_Type);
            // When the queue is empty, a new clone is made from the first PoolItem with that Type,
            // so the pool grows on demand.
            GameObject pooled = queue.Count > 0 ? queue.Dequeue() : Instantiate(Pools.Find(x => x.Type == i_Type).Prefab);
            // Objects leave the pool active and go back into it inactive.
            pooled.SetActive(true);
            return pooled;
        }

        public void Queue(ePoolType i_Type, GameObject i_Object)
        {
            // The object is deactivated even when it is already queued.
            i_Object.SetActive(false);
            Queue<GameObject> queue = GetQueue(i_Type);
            // An object queued twice would be handed out twice.
            if (!queue.Contains(i_Object))
            {
                queue.Enqueue(i_Object);
            }
        }

        private Queue<GameObject> GetQueue(ePoolType i_Type)
        {
            if (!m_Queues.TryGetValue(i_Type, out Queue<GameObject> queue))
            {
                queue = new Queue<GameObject>();
                m_Queues.Add(i_Type, queue);
            }
            return queue;
        }
    }
    #endregion

    #region Menu
    /// <summary>
    /// Opens the registered screens by their object names.
    /// </summary>
    public class MenuManagerBase : LifeCycleAttacher
    {
        private readonly Dictionary<string, MenuScreenBase> m_Screens = new Dictionary<string, MenuScreenBase>();

        public void Register(MenuScreenBase i_Screen)
        {
            // Keyed by GameObject name; a later screen with the same name replaces the earlier
            // one.
            m_Screens[i_Screen.gameObject.name] = i_Screen;
        }

        public void OpenMenuScreen(string i_Name)
        {
            // The != null check uses Unity's overloaded equality, so a destroyed screen counts as
            // missing and gives the warning.
            if (m_Screens.TryGetValue(i_Name, out MenuScreenBase screen) && screen != null)
            {
                screen.Open();
            }
            else
            {
                Debug.LogWarning("Menu screen not found: " + i_Name);
            }
        }

        public bool IsScreenOpened(string i_Name)
        {
            // False for unknown names, destroyed screens, and screens that are not opened.
            return m_Screens.TryGetValue(i_Name, out MenuScreenBase screen) && screen != null && screen.IsOpened;
        }
    }
    #endregion
}
