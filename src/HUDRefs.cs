/*
 * Holds references to each HUD widget in one component. SetRefs, run from an inspector button,
 * finds each widget by child name anywhere under this transform. OnInit_Init then hands this
 * instance to HUDManager.HUDRefs, through which HUDManager reaches every widget.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using LorvaTor;

public class HUDRefs : LifeCycleAttacher, IInitializationEvents
{
    /// <summary>
    /// Not filled by SetRefs, unlike the fields below.
    /// </summary>
    public Transform HUDParent;

    [ReadOnly, NotNull]
    public ExtendedButton InputButton;
    [ReadOnly, NotNull]
    public ExtendedButton PauseButton;
    [ReadOnly, NotNull]
    public ExtendedButton CarSelectionButton;
    [ReadOnly, NotNull]
    public Text DiamondsText;
    [ReadOnly, NotNull]
    public Scaler DiamondsParentScaler;
    [ReadOnly, NotNull]
    public Text DistanceText;
    [ReadOnly, NotNull]
    public Text StartLevelText;
    [ReadOnly, NotNull]
    public Text LevelText;
    [ReadOnly, NotNull]
    public Image HighScoreFlag;
    [ReadOnly, NotNull]
    public Image ProgressFilled;

    protected override int GetExecutionOrder()
    {
        return -400;
    }

    [Button]
    public void SetRefs()
    {
        // Lookups go by exact child name, so renaming an object in the hierarchy breaks its match.
        InputButton = transform.FindDeepChild<ExtendedButton>("Input Button");
        PauseButton = transform.FindDeepChild<ExtendedButton>("Pause Button");
        CarSelectionButton = transform.FindDeepChild<ExtendedButton>("CarSelection Button");
        DiamondsText = transform.FindDeepChild<Text>("Diamonds Text");
        // Found as a Transform and then asked for its Scaler, so Diamond Parent must carry one.
        DiamondsParentScaler = transform.FindDeepChild<Transform>("Diamond Parent").GetComponent<Scaler>();
        DistanceText = transform.FindDeepChild<Text>("Distance Text");
        StartLevelText = transform.FindDeepChild<Text>("Start Level Text");
        LevelText = transform.FindDeepChild<Text>("Level Text");
        ProgressFilled = transform.FindDeepChild<Image>("Progress Filled");
        HighScoreFlag = transform.FindDeepChild<Image>("High Score Flag");
    }

    public virtual void OnInit_AppLaunch()
    {}

    public virtual void OnInit_Init()
    {
        HUDManager.HUDRefs = this;
    }
}
