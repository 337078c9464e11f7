using LorvaTor;
using UnityEngine;
using UnityEngine.UI;

public class Screen_Continue1 : MenuScreenBase
{
    public Text ScoreText;
    public Text HighScoreText;

    protected override void SetRefs()
    {
        base.SetRefs();
        ScoreText = transform.FindDeepChild("Score Text").GetComponent<Text>();
        HighScoreText = transform.FindDeepChild("HighScore Text").GetComponent<Text>();
    }

    public override void Open()
    {
        base.Open();
        // Scores are read when the screen opens and are not updated while it stays open.
        ScoreText.text = LevelManager.CurrentDistance.ToString();
        HighScoreText.text = StorageManager.StorageData.HighScore.ToString();
    }

    public void ContinueWithVideo()
    {
    }

    public void ContinueWithDiamonds()
    {
    }
}
