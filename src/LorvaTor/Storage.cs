using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace LorvaTor
{
    /// <summary>
    /// Loads the player's data at launch from persistentDataPath, saves it after each change and
    /// raises the storage events.
    /// </summary>
    public class StorageManagerBase : LifeCycleAttacher, IInitializationEvents
    {
        public StorageData StorageData { get; private set; }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "StorageData.json");

        /// <summary>
        /// First of all, so the data is loaded before anyone reads it.
        /// </summary>
        protected override int GetExecutionOrder()
        {
            return -10000;
        }

        #region Initialization
        public virtual void OnInit_AppLaunch()
        {
            Load();
            StorageData.GameLaunch++;
        }

        public virtual void OnInit_Init()
        {
        }
        #endregion

        #region Load and Save
        private void Load()
        {
            StorageData data = null;
            if (File.Exists(FilePath))
            {
                try
                {
                    data = JsonSerializer.Deserialize<StorageData>(File.ReadAllText(FilePath));
                }
                catch (JsonException)
                {
                    // An unreadable save starts over.
                }
            }

            StorageData = data ?? new StorageData();
            // Attached after loading, so the loaded values report no change.
            StorageData.SetChangeListener(OnStorage_DataValueChanged);
            Raise<IStorageEvents>(x => x.OnStorage_DataLoaded(StorageData));
        }

        private void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(StorageData));
            Raise<IStorageEvents>(x => x.OnStorage_DataSaved());
        }

        /// <summary>
        /// Saves and tells the listeners; called on each value change and by code that changed a
        /// list in place.
        /// </summary>
        public void OnStorage_DataValueChanged()
        {
            Save();

            // The listeners read scene references set in OnInit_Init, so they hear of changes only
            // once the scene is initialised (they read the values in their own set-up anyway).
            if (SceneManagerBase != null && SceneManagerBase.IsInitialised)
            {
                Raise<IStorageEvents>(x => x.OnStorage_DataValueChanged(StorageData));
            }
        }
        #endregion
    }
}

/// <summary>
/// The saved values the framework knows of; every setter goes through SetValue, which reports
/// the change to the storage manager.
/// </summary>
[Serializable]
public class StorageDataBase
{
    #region Fields
    private int m_GameLaunch;
    private int m_Diamonds;
    private float m_HighScore;
    private int m_CurrentLevel;
    private int m_TotalVideosWatched;
    private DateTime m_GiftTime;
    private bool m_IsTutorialFinished = true;
    private bool m_IsNotificationAllowed = true;
    private Action m_OnValueChanged;
    #endregion

    #region Properties
    public int GameLaunch
    {
        get { return m_GameLaunch; }
        set { SetValue(ref m_GameLaunch, value); }
    }

    public int Diamonds
    {
        get { return m_Diamonds; }
        set { SetValue(ref m_Diamonds, value); }
    }

    public float HighScore
    {
        get { return m_HighScore; }
        set { SetValue(ref m_HighScore, value); }
    }

    public int CurrentLevel
    {
        get { return m_CurrentLevel; }
        set { SetValue(ref m_CurrentLevel, value); }
    }

    public int TotalVideosWatched
    {
        get { return m_TotalVideosWatched; }
        set { SetValue(ref m_TotalVideosWatched, value); }
    }

    public DateTime GiftTime
    {
        get { return m_GiftTime; }
        set { SetValue(ref m_GiftTime, value); }
    }

    public bool IsTutorialFinished
    {
        get { return m_IsTutorialFinished; }
        set { SetValue(ref m_IsTutorialFinished, value); }
    }

    public bool IsNotificationAllowed
    {
        get { return m_IsNotificationAllowed; }
        set { SetValue(ref m_IsNotificationAllowed, value); }
    }
    #endregion

    #region Changes
    internal void SetChangeListener(Action i_OnValueChanged)
    {
        m_OnValueChanged = i_OnValueChanged;
    }

    /// <summary>
    /// Sets the field and reports the change; an equal value is no change.
    /// </summary>
    protected void SetValue<T>(ref T i_Field, T i_Value)
    {
        if (EqualityComparer<T>.Default.Equals(i_Field, i_Value))
        {
            return;
        }
        i_Field = i_Value;
        m_OnValueChanged?.Invoke();
    }
    #endregion
}
