/*
 * Runs one level. The distance to beat comes from DistanceObjectiveByLevel at the stored
 * CurrentLevel. CurrLevelLerpValue sets difficulty, blending spawn spacing, ramp odds and power-up
 * odds from their x to their y values as SelectedLevel rises. SpawnObstacles lays obstacles along
 * +Z in numbered slots that m_CurrSpawnObstacles carries across calls, adding the odd ramp or
 * collectible. UpdateDistance drives the HUD, plays the high-score cue and completes the level
 * past the objective unless EndlessMode is set. Awake must come before spawning because it builds
 * the sorted key array SpawnObstacles walks.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using LorvaTor;
using System.Collections.Generic;
using System.Linq;

public class LevelManager : LevelManagerBase
{
	/// <summary>
	/// Evaluated at the stored level index to give the distance the car must exceed; it also places
	/// the end flag and scales the HUD bar and high-score flag.
	/// </summary>
	[Header("Objectives")]
	public AnimationCurve DistanceObjectiveByLevel;

	/// <summary>
	/// Keys are level thresholds, and each slot uses only the list under the smallest key not below
	/// SelectedLevel, so keys 2, 5 and 10 at level 3 use key 5. Past the largest key nothing
	/// spawns, though slots still advance.
	/// </summary>
	[Header("Obstacles and Collectibles")]
	public Dictionary<int, List<ePoolType>> ObstaclesByLevel;
    int[] m_ObstaclesByLevelKeys;

    /// <summary>
    /// CurrLevelLerpValue is SelectedLevel divided by this, clamped to 0–1: level 5 of 10 gives
    /// 0.5, and level 10 and above give 1.
    /// </summary>
    [Tooltip("Which is the max level where we cap the velocity increase?")]
    public float MaxLevelForLerp = 10;
	/// <summary>
	/// The loop runs from 0 to this value inclusive, so 4 allows up to 5 slots per SpawnObstacles
	/// call.
	/// </summary>
	[Header("Spawning")]
	[Tooltip("Everytime we get to a new Ground block, how many obstacles should be spawned?")]
	public int SpawnPerGroundBlock = 4;
	public Vector2 ObstacleSpawnDistance = new Vector2(20, 20);
	public float SpawnXPosition = 2.5f;
	public bool RampsAllowed = true;
	/// <summary>
	/// The ramp chance is one in round(lerp(x, y, t)), because Random.Range(0, N) returns 0 to N-1;
	/// at t 0.5 the defaults give one in 15.
	/// </summary>
	[Tooltip("1 in X is the probability")]
	public Vector2 ProbabilityOfRamp = new Vector2(20, 10);
	/// <summary>
	/// Captured on the first Awake while still zero, so later Awakes restore the ramp odds that
	/// cooldowns raised.
	/// </summary>
	Vector2 m_OriginalProbabilityOfRamp = Vector2.zero;
	/// <summary>
	/// Added to both ramp-odds components after each winning ramp roll; the defaults turn (20, 10)
	/// into (25, 18).
	/// </summary>
	public Vector2 RampCoolDown = new Vector2(5, 8);
	public Vector2 ProbabilityOfPowerUp = new Vector2(20, 10);

	[Header("Distance")]
	[ReadOnly]
    public float CurrentDistance;
    /// <summary>
    /// Slot counter kept across SpawnObstacles calls so each batch continues further along Z;
    /// GlobalReset zeroes it.
    /// </summary>
    [ReadOnly, ShowInInspector]
    int m_CurrSpawnObstacles;
    LevelData m_CurrentLevelData;
    bool m_PlayedHighscoreSound;
    GameObject m_SpawnedObject;
    int m_ObstacleIndex;

    [ShowInInspector, PropertyOrder(90)]
	public float CurrLevelDistanceObjective
	{
		get
		{
			return DistanceObjectiveByLevel.Evaluate(StorageManager.StorageData.CurrentLevel);
		}
	}
    [ReadOnly, ShowInInspector, PropertyOrder(100)]
	public float CurrLevelLerpValue
	{
		get
		{
			if (Application.isPlaying) return Mathf.Clamp01(SelectedLevel / MaxLevelForLerp);
			return 0;
		}
	}
    [Header("Debug")]
    [PropertyOrder(200)]
    public float LevelToTest;
    [Button, PropertyOrder(201)]
    public void LogLevelBasedData()
    {
        m_ObstaclesByLevelKeys = ObstaclesByLevel.Keys.OrderBy(key => key).ToArray();
    }
    [ReadOnly, PropertyOrder(300)]
    public bool GodMode;
    [PropertyOrder(301)]
    public bool EndlessMode;
    /// <summary>
    /// Toggles the flag and Physics.IgnoreLayerCollision between the Car and Obstacles layers, so
    /// while the flag is on the car passes through obstacles; the physics setting stays until
    /// toggled back.
    /// </summary>
    [Button, PropertyOrder(302)]
    public void SetGodMode()
    {
        GodMode = !GodMode;
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Car), LayerMask.NameToLayer(Layers.Obstacles), GodMode);
    }

    #region Lifecycle

    public override void GlobalReset()
	{
		base.GlobalReset();

		m_CurrSpawnObstacles = 0;
        m_PlayedHighscoreSound = false;
	}

	public override void OnCoreLoop_Awake()
	{
		base.OnCoreLoop_Awake();

        m_ObstaclesByLevelKeys = ObstaclesByLevel.Keys.OrderBy(key => key).ToArray();

        // ramps probability restarting
        if (m_OriginalProbabilityOfRamp == Vector2.zero) m_OriginalProbabilityOfRamp = ProbabilityOfRamp;
		ProbabilityOfRamp = m_OriginalProbabilityOfRamp;

        // Launch level
        SelectLevel(StorageManager.StorageData.CurrentLevel);

        // Endflag
        Singleton<Managers>.Instance.Local.Environment.SetEndFlagPos(CurrLevelDistanceObjective);
    }

    public override void OnCoreLoop_Start()
    {
        base.OnCoreLoop_Start();

        SpawnObstacles();
	}

    public override void OnGame_Start()
    {
        base.OnGame_Start();

        m_CurrentLevelData = new LevelData(SelectedLevel + 1);
        base.OnLevel_Start(m_CurrentLevelData);
    }

    public override void OnGame_Pause()
    {
        base.OnGame_Pause();

        Time.timeScale = 0;
    }

    public override void OnGame_UnPause()
    {
        base.OnGame_UnPause();

        Time.timeScale = 1;
    }

    /// <summary>
    /// Reports the failure before base game-over handling, then keeps the car's Z position as the
    /// high score if it beats the stored one.
    /// </summary>
    public override void OnGame_OnGameOver()
    {
        base.OnLevel_Fail(m_CurrentLevelData);
        base.OnGame_OnGameOver();

        if (StorageManager.StorageData.HighScore < GameManager.Refs.Car.transform.position.z )
        {
            StorageManager.StorageData.HighScore = GameManager.Refs.Car.transform.position.z;
        }
    }

    public override void OnLevel_Complete(LevelData i_LevelData)
    {
        base.OnLevel_Complete(i_LevelData);

        // The level index rises before the complete screen opens, so CurrLevelDistanceObjective
        // already reflects the next level.
        StorageManager.StorageData.CurrentLevel++;

        MenuManager.OpenMenuScreen("Screen_LevelComplete");
        SoundManager.PlaySFX(SoundManager.CompletingLevel);
    }

    #endregion


    public void SpawnObstacles()
    {
        for (int i = 0; i <= SpawnPerGroundBlock; i++)
        {
            m_CurrSpawnObstacles++;
            // Ends the whole batch once a slot lies beyond the objective: with spacing 20 and
            // objective 500, slot 25 at 500 is placed but slot 26 at 520 stops the batch.
            if (m_CurrSpawnObstacles * Mathf.Lerp(ObstacleSpawnDistance.x, ObstacleSpawnDistance.y, CurrLevelLerpValue) > CurrLevelDistanceObjective && !EndlessMode)
            {
                break;
            }

            for (int j = 0; j < m_ObstaclesByLevelKeys.Length; j++)
            {
                var key = m_ObstaclesByLevelKeys[j];
                if (SelectedLevel > key ) continue;
                
                var obstaclesPerGroupBlock = ObstaclesByLevel[key];
                
                if (Random.Range(0, Mathf.RoundToInt(Mathf.Lerp(ProbabilityOfRamp.x, ProbabilityOfRamp.y, CurrLevelLerpValue))) == 0 && RampsAllowed)
                {
                    // The cooldown is added before checking that the list holds a ramp, so a
                    // winning roll on a ramp-free list still lowers later ramp odds and falls
                    // through to a regular obstacle.
                    ProbabilityOfRamp += new Vector2(RampCoolDown.x, RampCoolDown.y);
                    if (obstaclesPerGroupBlock.Contains(ePoolType.LongRamp) &&
                        obstaclesPerGroupBlock.Contains(ePoolType.ShortRamp))
                    {
                        if (Random.Range(0, 2) == 0)
                            SpawnRamp(ePoolType.LongRamp);
                        else
                            SpawnRamp(ePoolType.ShortRamp);

                        break;
                    }

                    if (obstaclesPerGroupBlock.Contains(ePoolType.LongRamp))
                    {
                        SpawnRamp(ePoolType.LongRamp);
                        break;
                    }

                    if (obstaclesPerGroupBlock.Contains(ePoolType.ShortRamp))
                    {
                        SpawnRamp(ePoolType.ShortRamp);
                        break;
                    }

                }

                // Starts at a random index and steps forward at least once until a non-ramp
                // appears; with 3 entries and a start of 1 it checks 2, 0 and then 1, ending on
                // the start if all are ramps.
                m_ObstacleIndex = Random.Range(0, obstaclesPerGroupBlock.Count);
                for (int iter = 0; iter < obstaclesPerGroupBlock.Count; iter++)
                {
                    m_ObstacleIndex = (m_ObstacleIndex + 1) % obstaclesPerGroupBlock.Count;
                    if (obstaclesPerGroupBlock[m_ObstacleIndex] != ePoolType.LongRamp &&
                        obstaclesPerGroupBlock[m_ObstacleIndex] != ePoolType.ShortRamp)
                    {
                        break;
                    }

                }

                m_SpawnedObject = PoolManager.Dequeue(obstaclesPerGroupBlock[m_ObstacleIndex]);
                m_SpawnedObject.transform.position =
                    Vector3.forward * m_CurrSpawnObstacles * Mathf.Lerp(ObstacleSpawnDistance.x, ObstacleSpawnDistance.y, CurrLevelLerpValue) +
                    Vector3.right * SpawnXPosition * (Random.Range(0, 2) == 0 ? 1 : -1);

                if (Random.Range(0, Mathf.RoundToInt(Mathf.Lerp(ProbabilityOfPowerUp.x, ProbabilityOfPowerUp.y, CurrLevelLerpValue))) == 0)
                {
                    // The negative sign of the obstacle's X puts the collectible in the opposite
                    // lane.
                    Singleton<Managers>.Instance.Local.Collectibles.SpawnRandom(Vector3.forward * m_CurrSpawnObstacles *
                                            Mathf.Lerp(ObstacleSpawnDistance.x, ObstacleSpawnDistance.y, CurrLevelLerpValue) + 
                                            Vector3.right * SpawnXPosition * -Mathf.Sign(m_SpawnedObject.transform.position.x));
                }

                break;
            }
        }
    }

    /// <summary>
    /// Long ramps sit centred at X 0, while short ramps take a random lane like other obstacles.
    /// </summary>
    void SpawnRamp(ePoolType Ramp)
	{
		if (Ramp == ePoolType.LongRamp)
		{
			m_SpawnedObject = PoolManager.Dequeue(ePoolType.LongRamp);
			m_SpawnedObject.transform.position =
				Vector3.forward * m_CurrSpawnObstacles * Mathf.Lerp(ObstacleSpawnDistance.x, ObstacleSpawnDistance.y, CurrLevelLerpValue);
		}
		else
		{
			m_SpawnedObject = PoolManager.Dequeue(ePoolType.ShortRamp);
			m_SpawnedObject.transform.position =
				(Vector3.right * SpawnXPosition * (Random.Range(0, 2) == 0 ? -1 : 1)) +
				(Vector3.forward * m_CurrSpawnObstacles * Mathf.Lerp(ObstacleSpawnDistance.x, ObstacleSpawnDistance.y, CurrLevelLerpValue));
		}
	}

	public void UpdateDistance(float i_Distance)
	{
		CurrentDistance = i_Distance;

		// Plays only when a high score exists, the distance first passes it, and the sound has not
		// played since GlobalReset.
		if (StorageManager.StorageData.HighScore != 0 && !m_PlayedHighscoreSound && StorageManager.StorageData.HighScore < i_Distance)
		{
			SoundManager.PlaySFX(SoundManager.PassingHighscore);
			m_PlayedHighscoreSound = true;
		}

		HUDManager.UpdateDistance(i_Distance, CurrLevelDistanceObjective);

		// Completion needs the distance to strictly exceed the objective, and EndlessMode disables
		// it.
		if (i_Distance > CurrLevelDistanceObjective && !EndlessMode)
		{
			OnLevel_Complete(m_CurrentLevelData);
		}
	}
}
