/*
 * Keeps the gameplay HUD in step with the game. OnCoreLoop_Awake fills the level, diamond and
 * distance texts from stored data. It also places the high-score flag along its track, or hides it
 * when no high score exists, and rewires the input, pause and car-selection buttons. LevelManager
 * calls UpdateDistance as the car moves, and the game-loop and storage callbacks slide buttons in
 * at game start and refresh the diamond count. Every widget is read through HUDRefs, which
 * HUDRefs.OnInit_Init assigns and which must be set before any of this runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;

public class HUDManager : HUDManagerBase, IGameLoopEvents, IStorageEvents
{
    /// <summary>
    /// x is the flag's anchored X for a high score of 0 and y for one equal to the level's distance
    /// objective; scores in between are lerped.
    /// </summary>
    public Vector2 HighsScoreFlagPositions;
    public float NotEnoughDiamondsScale = 1.2f;
    /// <summary>
    /// Whole duration of the not-enough-diamonds pulse: half to grow and turn red, half to return.
    /// </summary>
    public float NotEnoughDiamondsTime = 0.5f;


    #region Lifecycle

    public override void OnCoreLoop_Awake()
    {
        base.OnCoreLoop_Awake();

        // Defaults
        HUDRefs.ProgressFilled.fillAmount = 0;
        // The stored level is shown plus one, so CurrentLevel 0 reads as Level 1.
        HUDRefs.StartLevelText.text = "Level "+(StorageManager.StorageData.CurrentLevel + 1);
        HUDRefs.LevelText.text = ""+(StorageManager.StorageData.CurrentLevel + 1);
        HUDRefs.DiamondsText.text = StorageManager.StorageData.Diamonds.ToString();
        HUDRefs.DistanceText.text = "0m";

        // Input button
        HUDRefs.InputButton.onDown.RemoveAllListeners();
        HUDRefs.InputButton.onUp.RemoveAllListeners();
        HUDRefs.InputButton.onDown.AddListener(InputButtonDown);
        HUDRefs.InputButton.onUp.AddListener(InputButtonUp);

        // Pause button
        HUDRefs.PauseButton.onClick.RemoveAllListeners();
        HUDRefs.PauseButton.onClick.AddListener(()=>PauseButton());

        // High score flag
        if (StorageManager.StorageData.HighScore == 0) HUDRefs.HighScoreFlag.gameObject.SetActive(false);
        else HUDRefs.HighScoreFlag.rectTransform.DOAnchorPosX(Mathf.Lerp(HighsScoreFlagPositions.x, HighsScoreFlagPositions.y, StorageManager.StorageData.HighScore / LevelManager.CurrLevelDistanceObjective), 0);

        // Car button
        HUDRefs.CarSelectionButton.onClick.RemoveAllListeners();
        HUDRefs.CarSelectionButton.onClick.AddListener(()=>CarSelectionButton());
    }

    #endregion


    /// <summary>
    /// Negative distances show as 0. The bar fills by distance over level distance, so 150 of 600
    /// gives 0.25, and the text rounds 149.6 to 150m.
    /// </summary>
    public void UpdateDistance(float i_Distance, float i_CurrLevelDistance)
    {
        // clamp
        i_Distance = Mathf.Max(0, i_Distance);

        // progress bar
        HUDRefs.ProgressFilled.fillAmount = i_Distance / i_CurrLevelDistance;

        // distance
        HUDRefs.DistanceText.text = Mathf.RoundToInt(i_Distance) + "m";
    }

    #region Listeners

    public void InputButtonDown()
    {
        InputManager.OnMouse_Down(HUDRefs.InputButton.gameObject);
    }

    public void InputButtonUp()
    {
        InputManager.OnMouse_Up(HUDRefs.InputButton.gameObject);
    }

    public void PauseButton()
    {
        if (GameManager.GameState != eGameState.Playing) return;

        MenuManager.OpenMenuScreen("Screen_Pause");
    }

    public void CarSelectionButton()
    {
        if (MenuManager.IsScreenOpened("Screen_PurchaseOffer")) return;

        MenuManager.OpenMenuScreen("Screen_CarSelection");
    }

    #endregion

    #region Tweens

    /// <summary>
    /// Killing tweens with this ID first restarts the pulse on repeated calls instead of stacking
    /// them. SetUpdate(true) lets the tweens ignore Time.timeScale, which LevelManager sets to 0 on
    /// pause. With a time of 0.5, the text spends 0.25s growing and turning red, then after a 0.25s
    /// delay it spends 0.25s returning.
    /// </summary>
    public void NotEnoughDiamondsAnim()
    {
        DOTween.Kill(DOTweenIDs.NotEnoughDiamonds);
        HUDRefs.DiamondsText.rectTransform.DOScale(NotEnoughDiamondsScale, NotEnoughDiamondsTime * 0.5f).SetUpdate(true).SetId(DOTweenIDs.NotEnoughDiamonds);
        HUDRefs.DiamondsText.DOColor(Color.red, NotEnoughDiamondsTime * 0.5f).SetUpdate(true).SetId(DOTweenIDs.NotEnoughDiamonds);
        HUDRefs.DiamondsText.rectTransform.DOScale(1, NotEnoughDiamondsTime * 0.5f).SetDelay(NotEnoughDiamondsTime * 0.5f).SetUpdate(true).SetId(DOTweenIDs.NotEnoughDiamonds);
        HUDRefs.DiamondsText.DOColor(Color.white, NotEnoughDiamondsTime * 0.5f).SetDelay(NotEnoughDiamondsTime * 0.5f).SetUpdate(true).SetId(DOTweenIDs.NotEnoughDiamonds);
    }

    #endregion


    #region IGameLoopEvents
    public void OnGame_ModeSelection(eGameMode i_GameMode)
    {}
    public void OnGame_Start()
    {
        // ui elements animations
        HUDRefs.PauseButton.gameObject.SetActive(true);
        // Raising the button 200 and then tweening it 200 down relative slides it into its placed
        // position; the car-selection button moves 200 up the same way.
        HUDRefs.PauseButton.transform.localPosition += Vector3.up * 200;
        HUDRefs.PauseButton.transform.DOLocalMoveY(-200, 0.75f).SetRelative(true).SetEase(Ease.OutQuad);
        HUDRefs.CarSelectionButton.transform.DOLocalMoveY( 200, 0.75f).SetRelative(true).SetEase(Ease.OutQuad);
    }
    public void OnGame_Reset()
    {}
    public void OnGame_Pause()
    {}
    public void OnGame_UnPause()
    {}
    public void OnGame_Continue()
    {}
    public virtual void OnGame_OnGamePreOver()
    {}
    public void OnGame_OnGameOver()
    {}
    #endregion

    #region IStorageEvents
    public virtual void OnStorage_DataSaved()
    { }
    public virtual void OnStorage_DataLoaded(StorageData i_StorageData)
    { }
    /// <summary>
    /// The diamond text follows every stored value change, but the scaler pulse plays only during
    /// play.
    /// </summary>
    public virtual void OnStorage_DataValueChanged(StorageData i_StorageData)
    {
        HUDRefs.DiamondsText.text = i_StorageData.Diamonds.ToString();

        if (GameManager.GameState == eGameState.Playing)
            HUDRefs.DiamondsParentScaler.StartAnimation();
    }
    #endregion
}
