/*
 * Holds the car and camera references. On init it installs itself as the game manager's Refs,
 * through which other code reaches them.
 */
using LorvaTor;

public class GameManagerRefs : LifeCycleAttacher, IInitializationEvents
{
    //================
    // References
    //================
    
    public CarBehaviour Car;
    public CameraBehaviour Camera;
    
    //================
    
    //================

    public virtual void OnInit_AppLaunch()
    {
    }

    public virtual void OnInit_Init()
    {
        GameManager.Refs = this;
    }
    
    //================
}
