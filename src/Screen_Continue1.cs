/*
 * Offers to continue the current run, showing the current distance and the stored high score. The
 * player pays either with a rewarded video or with ContinueDiamondsCost diamonds; both routes
 * resume the game and close the screen.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;

public class Screen_Continue1 : MenuScreenBase
{
    public Text ScoreText;
    public Text HighScoreText;
    public int ContinueDiamondsCost = 50;

    protected override void SetRefs()
    {
        base.SetRefs();
        ScoreText = transform.FindDeepChild("Score Text").GetComponent<Text>();
        HighScoreText = transform.FindDeepChild("HighScore Text").GetComponent<Text>();
    }

    public override void Open()
    {
        base.Open();
        ScoreText.text = LevelManager.CurrentDistance.ToString();
        HighScoreText.text = StorageManager.StorageData.HighScore.ToString();
    }

    public void ContinueWithVideo()
    {
        // The run goes on only when the video's reward arrives.
        AdsMediationManager.ShowRewardVideo(i_Network => Continue());
    }

    public void ContinueWithDiamonds()
    {
        // Without enough diamonds (e.g. 40 held against a cost of 50), only the warning animation
        // plays and nothing is deducted.
        if (StorageManager.StorageData.Diamonds < ContinueDiamondsCost)
        {
            HUDManager.NotEnoughDiamondsAnim();
            return;
        }

        StorageManager.StorageData.Diamonds -= ContinueDiamondsCost;
        Continue();
    }

    private void Continue()
    {
        GameManager.OnGame_Continue();
        Close();
    }
}
