/*
 * Keeps the camera trailing the car on each fixed step. Core-loop awake records the z gap and
 * height between car and camera, and fixed update rebuilds the position from the car's current z
 * and y. It pins x to zero and shifts z by an offset that depends on the car's speed. The same
 * component runs a DOTween position shake on the camera child transform and plays confetti when a
 * level completes. Awake has to run before the first fixed update, because the stored gap and
 * height start at zero.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public class CameraBehaviour : LifeCycleAttacher, ICoreLoopEvents, ILevelEvents
{
    #region Misc
    /// <summary>
    /// x is the z offset used at or below the lower end of the car's MaxVelocity range, and y the
    /// offset at or above the upper end; OffsetBySpeedFinal blends between them.
    /// </summary>
    public Vector2 OffsetBySpeed;
    #endregion

    #region Properties
    [Header("References")]
    public Transform CameraTransform;
    public ParticleSystem ConfettiParticles;
    #endregion

    #region Private
    private float m_OriginalDistanceFromTheCar;

    private float m_OriginalHeight;
    #endregion

    #region Shake
    [Header("Shake")]
    public float ShakeLandDuration = 1;
    public float ShakeLandStrength = .4f;
    public int ShakeLandVibrato = 10;
    public float ShakeLandRandomness = 90;

    #endregion

    #region Unity Callbacks
    protected override int GetExecutionOrder()
    {
        return -10;
    }

    #endregion

    #region Properties

    [ShowInInspector]
    public float OffsetBySpeedFinal
    {
        get
        {
            if (Application.isPlaying)
            {
                // InverseLerp clamps the speed to 0–1 within the car's MaxVelocity range, then
                // Lerp picks the offset: with MaxVelocity (10, 30), a speed of 20 gives 0.5, so
                // OffsetBySpeed (0, 2) yields 1.
                return Mathf.Lerp(OffsetBySpeed.x, OffsetBySpeed.y, Mathf.InverseLerp(GameManager.Refs.Car.MaxVelocity.x, GameManager.Refs.Car.MaxVelocity.y, GameManager.Refs.Car.CurrVelocity));
            }
            // Outside play mode the inspector reads 0 instead of touching the game manager
            // references.
            return 0;
        }
    }
    #endregion

    #region Methods
    public void Shake(float i_PowerMultiplier = 1)
    {
        // Finishing any running shake first keeps shakes from stacking when calls come close
        // together.
        DOTween.Complete(DOTweenIDs.CameraShake);
        CameraTransform.DOShakePosition(ShakeLandDuration, ShakeLandStrength * i_PowerMultiplier, ShakeLandVibrato, ShakeLandRandomness).SetId(DOTweenIDs.CameraShake).SetEase(Ease.InOutCubic);
    }

    #endregion

    #region CoreLoop
    public virtual void OnCoreLoop_Awake()
    {
        // Captures the starting z gap and height above the car, which the fixed update then keeps.
        m_OriginalDistanceFromTheCar = GameManager.Refs.Car.transform.position.z - transform.position.z;
        m_OriginalHeight = transform.position.y - GameManager.Refs.Car.transform.position.y;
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
        // A positive speed offset moves the camera forward along z, closing the stored gap to the
        // car.
        transform.position =  Vector3.right * 0
                            + Vector3.forward * (GameManager.Refs.Car.transform.position.z - m_OriginalDistanceFromTheCar + OffsetBySpeedFinal)
                            + Vector3.up * (GameManager.Refs.Car.transform.position.y + m_OriginalHeight);
    }
    #endregion

    #region Level Callbacks

    public virtual void OnLevel_Start(LevelData i_LevelData)
    {
    }

    public virtual void OnLevel_Complete(LevelData i_LevelData)
	{
        ConfettiParticles.Play();
	}

	public virtual void OnLevel_Fail(LevelData i_LevelData)
	{
    }
    #endregion
}
