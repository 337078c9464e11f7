/*
 * Holds the car assets and, on app launch, stamps GameLaunchTime with the current time when
 * GameLaunch equals 1; time-unlocked cars count their hours from this stamp.
 */
using LorvaTor;
using UnityEngine;

public class StorageManager : StorageManagerBase
{
    public CarData[] CarsData;

    public override void OnInit_AppLaunch()
    {
        base.OnInit_AppLaunch();

        if (StorageData.GameLaunch == 1)
        {
            StorageData.GameLaunchTime = System.DateTime.Now;
        }
    }
}
