/*
 * Shows a gift countdown built on GiftBase: after the base waits on the gift or readies it, the
 * base's progress and remaining-time fields are copied into the fill image and the label. The glow
 * lights only when the gift is ready, and is turned off at awake and after a gift time reset.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class Gift : GiftBase
{
    [NotNull]
    public Text Text;

    [NotNull]
    public Image Progress;

    [NotNull]
    public Image Glow;

    public override void OnCoreLoop_Awake()
    {
        base.OnCoreLoop_Awake();
        Glow.enabled = false;
    }

    protected override void WaitingForGift()
    {
        base.WaitingForGift();
        UpdateReferences();
    }

    protected override void GiftReady()
    {
        base.GiftReady();
        UpdateReferences();
        Glow.enabled = true;
    }

    private void UpdateReferences()
    {
        Progress.fillAmount = m_ProgressPercentage;
        Text.text = m_TimeRemainingText;
    }

    #region Choose 1 gift

    public override void ResetGiftTime()
    {
        base.ResetGiftTime();

        Glow.enabled = false;
    }

    #endregion Choose 1 gift
}
