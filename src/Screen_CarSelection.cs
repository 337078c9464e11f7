/*
 * Runs the car selection screen. It collects every CarButton under the cars parent, writes the
 * configured prices and reward amounts into labels, and wires the video-diamonds button. The game
 * is paused while the screen opens and unpaused once it has closed. A rewarded video adds
 * VideoRewardAmount diamonds. The buy-all-cars button is greyed out once the unlocked count
 * reaches the number of car assets; this is checked on open and on each storage value change.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class Screen_CarSelection : MenuScreenBase, IStorageEvents
{
    [ReadOnly]
    public CarButton[] CarButtonList;
    [ReadOnly]
    public Button VideoDiamondsRewardButton;
    [ReadOnly]
    public Button BuyAllCarsButton;

    [ReadOnly]
    public Text BuyAllText;
    [ReadOnly]
    public Text BuyDiamondsText;
    [ReadOnly]
    public Text BuyDiamondsCostText;
    [ReadOnly]
    public Text VideoRewardText;

    [ReadOnly]
    public GameObject RestorePurchasesContainer;

    /// <summary>
    /// These are display strings only; SetRefs copies them into the labels, and nothing in this
    /// class charges them.
    /// </summary>
    public string BuyAllCost = "$6.99";
    public int VideoRewardAmount = 30;
    public int BuyDiamondsAmount = 300;
    public string BuyDiamondsCost = "$2.99";

    protected override void SetRefs()
    {
        base.SetRefs();

        VideoDiamondsRewardButton = transform.FindDeepChild<Button>("Video Diamonds Reward");

        BuyAllCarsButton = transform.FindDeepChild<Button>("Buy All Cars");

        BuyAllText = transform.FindDeepChild<Text>("Buy All Text");
        BuyDiamondsText = transform.FindDeepChild<Text>("Buy Diamonds Text");
        BuyDiamondsCostText = transform.FindDeepChild<Text>("Buy Diamonds Cost Text");
        VideoRewardText = transform.FindDeepChild<Text>("Video Diamonds Reward Text");

        CarButtonList = transform.FindDeepChild<Transform>("Cars Parent").GetComponentsInChildren<CarButton>();

        RestorePurchasesContainer = transform.FindDeepChild<GameObject>("Container-Bottom");

        BuyAllText.text = BuyAllCost;

        VideoRewardText.text = VideoRewardAmount.ToString();
        BuyDiamondsText.text = BuyDiamondsAmount.ToString();
        BuyDiamondsCostText.text = BuyDiamondsCost;
    }

    protected override void Init()
    {
        base.Init();

        VideoDiamondsRewardButton.onClick.RemoveAllListeners();
        VideoDiamondsRewardButton.onClick.AddListener(VideoDiamondsReward);

        // The container may not be found, so it is hidden only when present.
        if (RestorePurchasesContainer != null)
        {
            RestorePurchasesContainer.SetActive(false);
        }
    }

    public override void Open()
    {
        // A pause is requested here and again when the open transition ends; OnScreenCloseEnd
        // undoes it.
        GameManager.OnGame_Pause();
        base.Open();

        CheckIfAllCarsAreUnlocked();

        AnalyticsManager.LogEvent("CarSelection", "Opened", string.Format(
          "Cars: {0} TotalVideosWatched: {1}",
          StorageManager.StorageData.CarsUnlocked.Count,
          StorageManager.StorageData.TotalVideosWatched
          ));
    }

    protected override void OnScreenOpenEnd()
    {
        base.OnScreenOpenEnd();

        GameManager.OnGame_Pause();
    }

    protected override void OnScreenCloseEnd()
    {
        base.OnScreenCloseEnd();

        GameManager.OnGame_UnPause();
    }

    private void VideoDiamondsReward()
    {
        AdsMediationManager.ShowRewardVideo(i_Network =>
        {
            // Diamonds are added only when the reward callback runs.
            StorageManager.StorageData.Diamonds += VideoRewardAmount;

            AnalyticsManager.LogEvent("CarSelection", "VideoDiamondsReward", string.Format(
            "Cars: {0} " +
            "TotalVideosWatched: {1} " +
            "TotalDiamonds: {2}", StorageManager.StorageData.CarsUnlocked.Count,
            StorageManager.StorageData.TotalVideosWatched,
            StorageManager.StorageData.Diamonds));
        }
        );
    }

    private void CheckIfAllCarsAreUnlocked()
    {
        // Once greyed out, the button stays that way; this guard also stops the colour halving
        // below from being applied again on each storage change.
        if (BuyAllCarsButton.interactable == false)
        {
            return;
        }

        // Compares counts, not names: e.g. 8 entries in CarsUnlocked with 8 car assets disables
        // the button.
        if (StorageManager.StorageData.CarsUnlocked.Count >= StorageManager.CarsData.Length)
        {
            BuyAllCarsButton.interactable = false;
            ColorBlock cb = BuyAllCarsButton.colors;
            // Multiplying a Color by 0.5 halves every channel including alpha, so both the
            // disabled tint and the label become darker and more transparent.
            cb.disabledColor *= 0.5f;
            BuyAllCarsButton.colors = cb;
            BuyAllText.color *= 0.5f;
        }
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
        // Re-checks after each storage change, so unlocking the last car disables buy-all without
        // reopening the screen.
        CheckIfAllCarsAreUnlocked();
    }

    #endregion StorageEvents
}
