/*
 * Restarts the level by loading the scene at build index 0.
 */
using UnityEngine.SceneManagement;

public class MediatorProject : IMediator
{
    public void RestartLevel()
    {
        SceneManager.LoadScene(0);
    }
}
