/*
 * Restarts the level by reloading the main scene through the Managers singleton.
 */
using LorvaTor;

public class MediatorSDK : IMediator
{
    public void RestartLevel()
    {
        Singleton<Managers>.Instance.Global.Scene.ReloadMainScene();
    }
}
