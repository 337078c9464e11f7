using LorvaTor;

/// <summary>
/// Pause menu: the game is paused when it opens and unpaused when its close finishes.
/// </summary>
public class Screen_Pause : MenuScreenBase
{
    public override void Open()
    {
        GameManager.OnGame_Pause();
        base.Open();
    }

    protected override void OnScreenCloseEnd()
    {
        base.OnScreenCloseEnd();

        GameManager.OnGame_UnPause();
    }
}
