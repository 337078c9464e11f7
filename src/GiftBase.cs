/*
 * Runs a countdown to a timed gift whose target time is kept in
 * StorageManager.StorageData.GiftTime. Each core-loop update recomputes the time left. While it is
 * positive, the remaining-time text and the 0–1 progress are refreshed, and once it runs out the
 * gift is marked ready a single time. Claiming needs a ready gift and a finished tutorial.
 * Granting moves the target MinutesToAdd ahead of now, schedules a notification when allowed and
 * clears the ready flag.
 */
using LorvaTor;
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class GiftBase : LifeCycleAttacher, ICoreLoopEvents
{

    #region General
    [ReadOnly]
    [PropertyOrder(-20)]
    public bool IsGiftEnabled;
    #endregion

    #region Private
    protected TimeSpan m_TimeLeft;
    #endregion

    #region Properties
    [Header("Progress")]
    [ShowInInspector]
    [BoxGroup("Time")]
    [ReadOnly]
    [Tooltip("Percentage from 0 - 1")]
    protected float m_ProgressPercentage;

    [ShowInInspector]
    [BoxGroup("Time")]
    [ReadOnly]
    protected string m_TimeRemainingText;

    [BoxGroup("Time")]
    public float MinutesToAdd = 60;

    [BoxGroup("Time")]
    [ReadOnly]
    [ShowInInspector]
    [PropertyOrder(-10)]
    private DateTime GiftTime
    {
        get
        {
            return StorageManager.StorageData.GiftTime;
        }
        set
        {
            StorageManager.StorageData.GiftTime = value;
        }
    }
    #endregion

    #region CoreLoop
    public virtual void OnCoreLoop_Awake()
    {
        
    }
    public virtual void OnCoreLoop_Start()
    {
        

    }
    public virtual void OnCoreLoop_End()
    {
        

    }

    public virtual void OnCoreLoop_Update()
    {
        m_TimeLeft = GiftTime - DateTime.Now;

        // The else-if only calls GiftReady while IsGiftEnabled is false, so it runs once per
        // countdown until ResetGiftTime clears the flag.
        if (m_TimeLeft.TotalMinutes > 0)
        {
            WaitingForGift();
        }
        else if (!IsGiftEnabled)
        {
            GiftReady();
        }
    }
    public virtual void OnCoreLoop_FixedUpdate()
    {
        
    }
    #endregion

    #region Gift Update
    protected virtual void WaitingForGift()
    {
        // Minutes and Seconds are only the components of the span, so hours are not shown: 75
        // minutes left reads 15:00.
        m_TimeRemainingText = String.Format("{0}:{1}", m_TimeLeft.Minutes.ToString("00"), m_TimeLeft.Seconds.ToString("00"));
        // Elapsed share of the wait: with MinutesToAdd 60 and 15 minutes left, (60 - 15) / 60 =
        // 0.75.
        m_ProgressPercentage = (float)((MinutesToAdd - m_TimeLeft.TotalMinutes) / MinutesToAdd);
    }

    protected virtual void GiftReady()
    {
        IsGiftEnabled = true;
        m_TimeRemainingText = "CLAIM!";
        m_ProgressPercentage = 1;

    }

    public void ClaimGift()
    {
        // If either condition fails the call does nothing and the timer is left as it is.
        if (!IsGiftEnabled || !StorageManager.StorageData.IsTutorialFinished) return;

        GrantGift();
    }

    public void GrantGift()
    {
        ResetGiftTime();
    }

    public virtual void ResetGiftTime()
    {
        GiftTime = DateTime.Now.AddMinutes(MinutesToAdd);
        SetNotification();
        IsGiftEnabled = false;
    }

    private void SetNotification()
    {
        if (StorageManager.StorageData.IsNotificationAllowed)
        {
            StorageManager.StorageData.IsNotificationAllowed = true;
            // The extra quarter minute schedules the notification 15 seconds after the gift
            // becomes claimable.
            NotificationsManager.ScheduleGift(MinutesToAdd + .25f);
        }
    }

    [BoxGroup("Debug")]

    private void Grant()
    {
        GrantGift();
    }

    [BoxGroup("Debug")]
    private void SetHalfTime()
    {
        // Leaves half the wait: with MinutesToAdd 60, 30 minutes remain and progress reads 0.5.
        GiftTime = DateTime.Now.AddMinutes(MinutesToAdd * .5f);
    }

    [BoxGroup("Debug")]
    private void ResetTimer()
    {
        // Time left becomes zero or less, so the next update marks the gift ready.
        GiftTime = DateTime.Now;
    }
    #endregion
}
