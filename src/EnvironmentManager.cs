/*
 * Holds the track and explosion tuning that obstacles and exploding objects read, moves the ground
 * blocks and flags, and loops the background colour. When the car leaves a block, every block is
 * pushed forward and new obstacles are spawned. On core awake it places the high score flag and
 * starts an endless chain of colour tweens.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;
using Logger = LorvaTor.Logger;

public class EnvironmentManager : LifeCycleAttacher, ICoreLoopEvents
{
    //=================

    public float ExplosionRadius;

    [Header("Background Colors")]
    public Material BackgroundMaterial;
    public Color[] Colors;
    
    [ReadOnly]
    public EnvironmentManagerRefs Refs;

    [Header("Obstacles")]
    [Tooltip("Used After Explosion")]
    public float TimeToObstacleReset = 10;
    public float TimeToQueueObstacle = 2;
    public float HorizontalForce = 10;
    public float Torque = 10;
    /// <summary>
    /// x is the minimum and y the maximum of the random impulse passed to AddExplosionForce, and
    /// the up-modifier range below works the same way.
    /// </summary>
    public Vector2 ExplosionForceRange = new Vector2(1, 20);
    public Vector2 ExplosionUpModifierRange = new Vector2(5, 10);


    public float BackgroundTweenColorDuration = 10;
    public float TimeToResetGroundBlock = 1;
    
    //=================

    public void OnExitGroundBlock(Transform i_Transform)
    {
        for (int i = 0; i < Refs.GroundBlocks.Count; i++)
        {
            // Moves each block forward by 0.4 of the spacing. With the default spacing of 50 that
            // is 25 - 5 = 20 units.
            Refs.GroundBlocks[i].transform.position += Vector3.forward * ((Refs.GroundBlockSpacing * 0.5f) - (Refs.GroundBlockSpacing * 0.1f));
        }

        LevelManager.SpawnObstacles();
    }
    
    public void SetEndFlagPos(float i_Distance)
    {
        // Keeps the flag's x and y and sets only its world z to the given distance.
        Refs.EndFlag.transform.position = (Vector3.right * Refs.EndFlag.transform.position.x) +
                                          (Vector3.up * Refs.EndFlag.transform.position.y) +
                                          (Vector3.forward * i_Distance);
    }

    public void SetHighScoreFlagPos(float i_Distance)
    {
        Refs.HighScoreFlag.transform.position = (Vector3.right * Refs.HighScoreFlag.transform.position.x) +
                                                (Vector3.up * Refs.HighScoreFlag.transform.position.y) +
                                                (Vector3.forward * i_Distance);
    }

    private void initBackgroundColor()
    {
        if (Colors.Length > 0)
        {
            BackgroundMaterial.SetColor("_Color1", Colors[0]);
        }
    }

    private void tweenBackgroundColor()
    {
        if (Colors.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index can come up, including
            // the current colour.
            Color nextColor = Colors[Random.Range(0, Colors.Length)];
            
            // OnComplete calls this method again, so the background keeps fading between random
            // colours.
            BackgroundMaterial.DOColor(nextColor, "_Color1", BackgroundTweenColorDuration).SetEase(Ease.OutQuad).OnComplete(tweenBackgroundColor);
        }
    }

    public virtual void OnCoreLoop_Awake()
    {
        // A stored high score of 0 leaves the flag where it was placed.
        if (StorageManager.StorageData.HighScore != 0)
        {
            SetHighScoreFlagPos(StorageManager.StorageData.HighScore);
        }

        initBackgroundColor();
        tweenBackgroundColor();
    }

    public virtual void OnCoreLoop_Start()
    {
    }

    public virtual void OnCoreLoop_End()
    {
    }

    public virtual void OnCoreLoop_Update()
    {
    }

    public virtual void OnCoreLoop_FixedUpdate()
    {
    }


}
