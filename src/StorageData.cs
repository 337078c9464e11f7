/*
 * Saved game state for the car system and offers: the launch time, the selected car's name, the
 * unlocked car names, per-car ad view counts and a games-to-show-offer counter. Each property
 * setter writes through StorageDataBase.SetValue. Helper methods unlock and select cars by name
 * and count rewarded ad views, unlocking a car when its count reaches the target.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[Serializable]
public class StorageData : StorageDataBase
{
    private DateTime m_GameLaunchTime;

    private int m_GamesToShowOffer;

    /// <summary>
    /// An empty string means no car is selected; CarButton treats that case separately when
    /// choosing which view to show.
    /// </summary>
    private string m_SelectedCar = string.Empty;

    /// <summary>
    /// Names of unlocked cars, matched against CarData asset names.
    /// </summary>
    private List<string> m_CarsUnlocked = new List<string>();

    /// <summary>
    /// Maps a car name to the number of rewarded videos watched for it; the entry is created on the
    /// first view.
    /// </summary>
    private Dictionary<string, int> m_CarAdsClicks = new Dictionary<string, int>();

    //Game Loop

    [BoxGroup("Game Loop")]
    [ShowInInspector, SerializeField, OdinSerialize]
    public DateTime GameLaunchTime
    {
        get { return m_GameLaunchTime; }
        set { SetValue(ref m_GameLaunchTime, value); }
    }

    //Cars

    [BoxGroup("Cars")]
    [ShowInInspector, SerializeField, OdinSerialize]
    public string SelectedCar
    {
        get { return m_SelectedCar; }
        set { SetValue(ref m_SelectedCar, value); }
    }

    [BoxGroup("Cars")]
    [ShowInInspector, SerializeField, OdinSerialize]
    public List<string> CarsUnlocked
    {
        get { return m_CarsUnlocked; }
        set { SetValue(ref m_CarsUnlocked, value); }
    }

    [BoxGroup("Cars")]
    [ShowInInspector, SerializeField, OdinSerialize]
    public Dictionary<string, int> CarAdsClicks
    {
        get { return m_CarAdsClicks; }
        set { SetValue(ref m_CarAdsClicks, value); }
    }

    //Offer

    [BoxGroup("Offer")]
    [ShowInInspector, SerializeField, OdinSerialize]
    public int GamesToShowOffer
    {
        get { return m_GamesToShowOffer; }
        set { SetValue(ref m_GamesToShowOffer, value); }
    }

    /// <summary>
    /// Unlocks before selecting, so a car selected through this method is already in CarsUnlocked.
    /// </summary>
    public void UnlockAndSelectCar(string i_CarName)
    {
        UnlockCar(i_CarName);
        SetSelectedCar(i_CarName);
    }

    public void UnlockCar(string i_CarName)
    {
        // Adds through the list getter, changing the list in place without calling the setter.
        CarsUnlocked.Add(i_CarName);
    }

    public void SetSelectedCar(string i_CarName)
    {
        SelectedCar = i_CarName;
    }

    public bool IsCarUnlocked(string i_CarName)
    {
        return CarsUnlocked.Contains(i_CarName);
    }

    /// <summary>
    /// e.g. AdsToUnlock 3 with 2 earlier views: the count becomes 3, the car is unlocked and
    /// selected, and 0 is returned.
    /// </summary>
    public int IncreaseCarAdsClick(string i_CarName, int i_AdsToUnlock)
    {
        if (CarAdsClicks.ContainsKey(i_CarName) == false)
        {
            CarAdsClicks.Add(i_CarName, 0);
        }

        CarAdsClicks[i_CarName]++;

        // The car is unlocked and selected once; clicks after that only count.
        if (CarAdsClicks[i_CarName] >= i_AdsToUnlock && IsCarUnlocked(i_CarName) == false)
        {
            UnlockAndSelectCar(i_CarName);
        }

        // Returns the views still needed; later views push the result below zero, e.g. a fourth
        // view with a target of 3 returns -1.
        return i_AdsToUnlock - CarAdsClicks[i_CarName];
    }
}
