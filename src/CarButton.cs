/*
 * Drives one car tile on the car selection screen from a CarData asset and the saved storage data.
 * SetRefs, run from the inspector button, finds the child objects by name and renames the tile
 * after the asset; Init wires the buy and select buttons. The tile shows one of three state views
 * (to buy, bought, selected) and the one cost panel that matches the unlock mode. Buy and select
 * clicks change storage, and the storage value-changed callback recomputes the view. For
 * time-unlocked cars, the core loop update ticks a countdown and unlocks the car when it ends.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CarButton : LateBehaviour, IStorageEvents, ICoreLoopEvents
{
    [InlineEditor]
    public CarData CarData;

    [ReadOnly]
    public GameObject ToBuy;

    [ReadOnly]
    public GameObject Bought;

    [ReadOnly]
    public GameObject Selected;

    [ReadOnly]
    public Button ToBuyButton;

    [ReadOnly]
    public Button BoughtButton;

    [ReadOnly]
    public Image ToBuyCar;

    [ReadOnly]
    public Image BoughtCar;

    [ReadOnly]
    public Image SelectedCar;

    [ReadOnly]
    public GameObject DiamondsParent;

    [ReadOnly]
    public GameObject TimeParent;

    [ReadOnly]
    public GameObject AdsParent;

    [ReadOnly]
    public Text DiamondsText;

    [ReadOnly]
    public Text TimeText;

    [ReadOnly]
    public Text AdsText;

    /// <summary>
    /// Time left until a time-unlocked car opens, refilled on each core loop update.
    /// </summary>
    private TimeSpan m_TimeDifference;
    /// <summary>
    /// Cached check for whether the car's name is in CarsUnlocked; it gates the countdown in
    /// OnCoreLoop_Update and is refreshed by UpdateButtonState.
    /// </summary>
    private bool m_StorageContainsCarData;

    [Button]
    public void SetRefs()
    {
        // Every lookup depends on these exact child names, so they must match the tile's
        // hierarchy.
        ToBuy = transform.FindDeepChild<GameObject>("To Buy");
        Bought = transform.FindDeepChild<GameObject>("Bought");
        Selected = transform.FindDeepChild<GameObject>("Selected");

        ToBuyButton = transform.FindDeepChild<Button>("To Buy Button");
        BoughtButton = transform.FindDeepChild<Button>("Bought Button");

        ToBuyCar = transform.FindDeepChild<Image>("To Buy Car");
        BoughtCar = transform.FindDeepChild<Image>("Bought Car");
        SelectedCar = transform.FindDeepChild<Image>("Selected Car");

        DiamondsParent = transform.FindDeepChild<GameObject>("Diamonds Parent");
        TimeParent = transform.FindDeepChild<GameObject>("Time Parent");
        AdsParent = transform.FindDeepChild<GameObject>("Ads Parent");

        DiamondsText = transform.FindDeepChild<Text>("Diamonds Unlock Text");
        TimeText = transform.FindDeepChild<Text>("Time Unlock Text");
        AdsText = transform.FindDeepChild<Text>("Ads Unlock Text");

        //Car Name
        transform.name = CarData.name;

        // Applies the sprite, cost panel and cost texts now as well, not only at Init.
        InitialSetUp();
    }

    protected override void Init()
    {
        InitialSetUp();

        // Clearing first keeps a repeated Init from stacking duplicate click handlers.
        ToBuyButton.onClick.RemoveAllListeners();
        BoughtButton.onClick.RemoveAllListeners();
        ToBuyButton.onClick.AddListener(OnBuyDown);
        BoughtButton.onClick.AddListener(OnSelectDown);
    }

    protected override void Late_OnEnable()
    {
        UpdateButtonState();
        m_StorageContainsCarData = StorageManager.StorageData.CarsUnlocked.Contains(CarData.name);
    }

    protected override void Late_OnDisable()
    {
    }

    private void InitialSetUp()
    {
        // All three state views show the same car sprite.
        SelectedCar.sprite = BoughtCar.sprite = ToBuyCar.sprite = CarData.Sprite;

        switch (CarData.UnlockMode)
        {
            case CarUnlockMode.Diamonds:
                SetBottomInfo(i_Diamonds: true, i_Time: false, i_Ads: false);
                break;

            case CarUnlockMode.Time:
                SetBottomInfo(i_Diamonds: false, i_Time: true, i_Ads: false);
                // Time cars cannot be bought; the buy button stays disabled and the car opens only
                // when the countdown in OnCoreLoop_Update ends.
                ToBuyButton.interactable = false;
                break;

            case CarUnlockMode.Ads:
                SetBottomInfo(i_Diamonds: false, i_Time: false, i_Ads: true);
                break;
        }

        DiamondsText.text = CarData.DiamondsToUnlock.ToString();
        // Static label, e.g. HoursToUnlock 4 gives "4:00:00"; for a car still counting down,
        // OnCoreLoop_Update overwrites it every frame.
        TimeText.text = string.Format("{0}:00:00", CarData.HoursToUnlock);
        AdsText.text = CarData.AdsToUnlock.ToString();
    }

    private void UpdateButtonState()
    {
        m_StorageContainsCarData = StorageManager.StorageData.CarsUnlocked.Contains(CarData.name);

        if (CarData.UnlockMode == CarUnlockMode.Ads)
        {
            if (StorageManager.StorageData.CarAdsClicks.ContainsKey(CarData.name))
            {
                // Shows how many views are still needed, e.g. AdsToUnlock 5 with 2 recorded clicks
                // shows 3; with no entry yet, the full count written by InitialSetUp stays.
                AdsText.text = (CarData.AdsToUnlock - StorageManager.StorageData.CarAdsClicks[CarData.name]).ToString();
            }
        }

        // With no car selected, the views are left as they are, unless this is a time car that has
        // already unlocked; such a car falls through and shows Bought.
        if (((StorageManager.StorageData.SelectedCar == string.Empty) && (m_StorageContainsCarData == false) && (CarData.UnlockMode == CarUnlockMode.Time))
            || ((StorageManager.StorageData.SelectedCar == string.Empty) && (CarData.UnlockMode != CarUnlockMode.Time)))
        {
            return;
        }

        // Selected takes priority: the selected car shows only the Selected view, other unlocked
        // cars show Bought, and the rest show To Buy.
        if (StorageManager.StorageData.SelectedCar == CarData.name)
        {
            SetActiveButtons(i_ToBuy: false, i_Bought: false, i_Selected: true);
        }
        else
        {
            if (m_StorageContainsCarData)
            {
                SetActiveButtons(i_ToBuy: false, i_Bought: true, i_Selected: false);
            }
            else
            {
                SetActiveButtons(i_ToBuy: true, i_Bought: false, i_Selected: false);
            }
        }
    }

    private void SetActiveButtons(bool i_ToBuy, bool i_Bought, bool i_Selected)
    {
        ToBuy.SetActive(i_ToBuy);
        Bought.SetActive(i_Bought);
        Selected.SetActive(i_Selected);
    }

    private void SetBottomInfo(bool i_Diamonds, bool i_Time, bool i_Ads)
    {
        DiamondsParent.SetActive(i_Diamonds);
        TimeParent.SetActive(i_Time);
        AdsParent.SetActive(i_Ads);
    }

    private void OnBuyDown()
    {
        switch (CarData.UnlockMode)
        {
            case CarUnlockMode.Diamonds:
                // With enough diamonds (e.g. 120 held against a cost of 100), 20 remain and the
                // car is unlocked and selected; otherwise only the not-enough-diamonds animation
                // plays.
                if (StorageManager.StorageData.Diamonds >= CarData.DiamondsToUnlock)
                {
                    StorageManager.StorageData.Diamonds -= CarData.DiamondsToUnlock;
                    StorageManager.StorageData.UnlockAndSelectCar(CarData.name);
                }
                else
                {
                    HUDManager.NotEnoughDiamondsAnim();
                }

                break;

            case CarUnlockMode.Time:
                break;

            case CarUnlockMode.Ads:
                if (StorageManager.StorageData.IsCarUnlocked(CarData.name) == false)
                {
                    // The callback runs when the reward video grants its reward; each reward adds
                    // one click, and the click that reaches AdsToUnlock unlocks and selects the
                    // car.
                    AdsMediationManager.ShowRewardVideo(i_Network =>
                    {
                        int carAdsLeft = StorageManager.StorageData.IncreaseCarAdsClick(CarData.name, CarData.AdsToUnlock);

                        AnalyticsManager.LogEvent("CarSelection", "CarVideoReward", string.Format(
                        "Car: {0} CarAdsLeft: {1} Cars: {2} TotalVideosWatched: {3} TotalDiamonds: {4}",
                        CarData.name,
                        carAdsLeft,
                        StorageManager.StorageData.CarsUnlocked.Count,
                        StorageManager.StorageData.TotalVideosWatched,
                        StorageManager.StorageData.Diamonds));

                        // Sends a second change signal for the reward, which arrives through this
                        // callback and not during the click itself.
                        StorageManager.OnStorage_DataValueChanged();
                    }
                    );
                }
                break;
        }
        StorageManager.OnStorage_DataValueChanged();
    }

    private void OnSelectDown()
    {
        // Only records the name; this method triggers no refresh of its own.
        StorageManager.StorageData.SetSelectedCar(CarData.name);
    }

    #region StorageEvents

    public virtual void OnStorage_DataSaved()
    {
    }

    public virtual void OnStorage_DataLoaded(StorageData i_StorageData)
    {
    }

    public virtual void OnStorage_DataValueChanged(StorageData i_StorageData)
    {
        // Every tile recomputes its view on a storage change, so selecting one car moves the
        // previously selected one back to Bought.
        UpdateButtonState();
    }

    #endregion StorageEvents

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
        // Counts down only for time cars that are not yet unlocked; once m_StorageContainsCarData
        // turns true, this branch stops running.
        if ((CarData.UnlockMode == CarUnlockMode.Time) && (m_StorageContainsCarData == false))
        {
            if (StorageManager.StorageData.GameLaunchTime.AddHours(CarData.HoursToUnlock) > System.DateTime.Now)
            {
                m_TimeDifference = StorageManager.StorageData.GameLaunchTime.AddHours(CarData.HoursToUnlock) - System.DateTime.Now;

                // Whole days are folded into the hours, so 30 hours left (Days 1, Hours 6) reads
                // "30:05:07" rather than wrapping at 24.
                TimeText.text = DoubleDigitCheck(m_TimeDifference.Hours + (m_TimeDifference.Days * 24)) + @":" + DoubleDigitCheck(m_TimeDifference.Minutes) + @":" + DoubleDigitCheck(m_TimeDifference.Seconds);
            }
            else
            {
                // When the countdown is over, the name is added straight to CarsUnlocked and
                // UpdateButtonState refreshes the cached flag, so this branch runs only once.
                StorageManager.StorageData.CarsUnlocked.Add(CarData.name);
                UpdateButtonState();
            }
        }
    }

    private string DoubleDigitCheck(int i_Value)
    {
        // Pads single digits, e.g. 7 gives "07"; values of 100 or more keep all their digits.
        if (i_Value < 10)
        {
            return "0" + i_Value;
        }
        else
        {
            return i_Value.ToString();
        }
    }

    public virtual void OnCoreLoop_FixedUpdate()
    {
    }

    #endregion CoreLoop
}
