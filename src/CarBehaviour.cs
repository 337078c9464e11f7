/*
 * Drives a lane-switching car with Unity physics and DOTween. Ground and overturn triggers call
 * OnIsGrounded and OnIsNotGrounded, which swap friction materials, toggle car-obstacle collisions
 * and blast nearby obstacles on landing. After a ramp take-off they predict the flight to lay
 * diamonds and pick a flip. Input starts lane changes whose tweens move X and drive a yaw target,
 * and OnCoreLoop_FixedUpdate applies that yaw along with acceleration, wheelie and air torque.
 * m_CurrSide is shared state: the lane's X, negated on each change and reused by the air path and
 * on continue.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public class CarBehaviour : LifeCycleAttacher, ICoreLoopEvents, IGameLoopEvents, ILevelEvents, IStorageEvents
{
	[Header("Speed")]
	public Vector2 Acceleration = new Vector2(30, 70);
	public Vector2 MaxVelocity = new Vector2(30, 70);
	/// <summary>
	/// Also sets Physics.gravity in OnGame_Start, and the air path uses the same lerp so its
	/// prediction matches the real fall.
	/// </summary>
	public Vector2 Gravity = new Vector2(9, 9);
	[ReadOnly, ShowInInspector, PropertyOrder(-100)]
	public float CurrVelocity { get { return this.Rigidbody.velocity.z; } }

	[Header("Rotation")]
	public bool IsInputTorqueEnabled;
	public float IdleAirTorque = -1;
	public float OnClickAirTorque = -3;
	[Tooltip("So, when the car lands, it can go to 2 wheels faster")]
	public float AddedTorqueWhenDoingWheelie = 50;
	public float WheelRotationSpeedMultiplier = 1;

	[Header("Drag")]
	public float AirAngularDrag = 2;
	private float m_GroundAngularDrag;

	[Header("Changing Lanes")]
	public float MaxAngularVelocityToChangeLanes = 1.5f;
	[Tooltip("Lower will make it harder to change lanes")]
	public float AngleToAllowChangingLanes = 45;
	public float ChangingLanesTranslationAnimationDuration = 0.5f;
	public float ChangingLanesRotationAnimationDuration = 0.5f;
	public AnimationCurve TranslationAnimationCurve;
	public AnimationCurve RotationAnimationCurve;
	/// <summary>
	/// Weight for blending toward the yaw target on each fixed step; 1 applies the target at once,
	/// and a change begun during another change drops it to 0 and tweens it back.
	/// </summary>
	private float m_CurrRotationLerp = 1;
	private float m_CurrRotationObjective;
	private bool m_IsChangingLanes;

	[Header("Smoke")]
	[ReadOnly] public ParticleSystem SmokeLeft;
	[ReadOnly] public ParticleSystem SmokeRight;

	[Header("Physics Materials")]
	public float TimeUntilCarPhysicsMaterial = 0.5f;
	public PhysicMaterial IcePhysicsMaterial;
	public PhysicMaterial CarPhysicsMaterial;
	[ReadOnly] public BoxCollider CarBodyCollider;

	[Header("PowerUps")]
	[ReadOnly] public PowerUp_Shield PowerUp_Shield;
	[ReadOnly] public PowerUp_Nitro PowerUp_Nitro;

	[Header("Air Path")]
	[Tooltip("Use this to make sure we are out of the ground")]
	public float TimeBeforeCalculatingPath = 0.05f;
	[Tooltip("Frames are capped if the new position is less than 0 on the Y. Either way, let's make sure it's a sane value")]
	public int AirPathMaxCalculatedFrames = 750;
	private float m_AirPathMaxHeight;
	private int m_AirFrames;
	public int AirDiamondEachXFrames = 30;
	private bool m_IsOnTheRamp;
	private Vector3 m_CalculatedPathPosition;
	private Vector3 m_CalculatedPathVelocity;

	[Tooltip("What's the height needed for 1 flip? It will be rounded to the nearest value.")]
	public float HeightForOneFlip = 10;
	public float FlipTime = 1f;
	/// <summary>
	/// Random.Range below is drawn from 0 to this count inclusive, so there are four outcomes.
	/// </summary>
	private int m_CarFlipAnimationsCount = 3;

	[Header("References"), ShowInInspector, ReadOnly]
	private CarModel m_ActiveCarModel;
	[NotNull, ReadOnly]
	public CarModel[] CarModelList;
	[ReadOnly]
	public TriggerCheck GroundCheck;
	[ReadOnly]
	public TriggerCheck OverturnedCheck;
	[ReadOnly]
	public Rigidbody Rigidbody;

	[Header("Others")]
	[Tooltip("Radius used on the sphere cast when searching for obstacles to destroy")]
	public Vector2 ExploderSphereRadius = new Vector2(20, 50);

	private GameObject m_AirDiamond;
	private float m_Flips;
	private Vector3 m_DummyVector3;

	[Button]
	public void SetRefs()
	{
		// Editor button that fills the references from children with these exact names, so it must
		// be run again after renaming them.
		GroundCheck = transform.FindDeepChild<TriggerCheck>("Ground Check");
		OverturnedCheck = transform.FindDeepChild<TriggerCheck>("Overturned Check");
		CarBodyCollider = transform.FindDeepChild<Transform>("Car Body Collider").GetComponent<BoxCollider>();
		SmokeLeft = transform.FindDeepChild<Transform>("Smoke Left").GetComponent<ParticleSystem>();
		SmokeRight = transform.FindDeepChild<Transform>("Smoke Right").GetComponent<ParticleSystem>();
		PowerUp_Shield = transform.FindDeepChild<Transform>("Shield").GetComponent<PowerUp_Shield>();
		PowerUp_Nitro = transform.GetComponent<PowerUp_Nitro>();
		Rigidbody = GetComponent<Rigidbody>();
		CarModelList = GetComponentsInChildren<CarModel>(true);		
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Both triggers share the same handlers, so the overturn trigger touching down also counts
		// as a landing.
		GroundCheck.OnIsActive += OnIsGrounded;
		GroundCheck.OnIsNotActive += OnIsNotGrounded;
		OverturnedCheck.OnIsActive += OnIsGrounded;
		OverturnedCheck.OnIsNotActive += OnIsNotGrounded;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GroundCheck.OnIsActive -= OnIsGrounded;
		GroundCheck.OnIsNotActive -= OnIsNotGrounded;
		OverturnedCheck.OnIsActive -= OnIsGrounded;
		OverturnedCheck.OnIsNotActive -= OnIsNotGrounded;
	}

	#region Input

	public void InputDown()
	{
		// A lane change is still allowed once the game is Finished, but only from the ground.
		if (this.GameManager.GameState == eGameState.Playing || this.GameManager.GameState == eGameState.Finished)
		{
			if (this.GroundCheck.IsActive)
			{
				ChangeLanes();
			}
		}
	}

	public void InputHold()
	{
		if (this.GameManager.GameState == eGameState.Playing)
		{
			if (!this.GroundCheck.IsActive)
			{
				if (this.IsInputTorqueEnabled)
				{
					// Held input adds extra pitch torque only in the air, and only when input
					// torque is enabled.
					this.Rigidbody.AddTorque(Vector3.right * OnClickAirTorque);
				}
			}
		}
	}

	#endregion

	#region XXX Car Selection XXX

	private void SelectCar(string i_CarName)
	{
		// The current model is hidden before the search; if no name matches, nothing is shown and
		// m_ActiveCarModel still points at the hidden model.
		if (this.m_ActiveCarModel != null)
		{
			this.m_ActiveCarModel.HideCarModel();
		}

		for (int i = 0; i < this.CarModelList.Length; i++)
		{
			if (this.CarModelList[i].CarData.name == i_CarName)
			{
				this.m_ActiveCarModel = this.CarModelList[i];
				this.m_ActiveCarModel.ShowCarModel();

				this.StorageManager.StorageData.SetSelectedCar(this.m_ActiveCarModel.CarData.name);
				break;
			}
		}
	}

	#endregion

	private float m_CurrSide;
	
	#region XXX Change Lanes XXX

	private void ChangeLanes()
	{
		if (IsInputTorqueEnabled)
		{
			// The tilt and spin limits apply only when input torque is enabled; the tilt is read
			// signed, as eulerAngles.x is between 0 and 360.
			if (Mathf.Abs(Mathf.DeltaAngle(0, this.transform.eulerAngles.x)) > AngleToAllowChangingLanes
			|| Mathf.Abs(this.Rigidbody.angularVelocity.x) > MaxAngularVelocityToChangeLanes)
			{
				return;
			}
		}

		// Killing the three lane tweens first lets a new change start from wherever the car is in
		// the middle of a change.
		DOTween.Kill(DOTweenIDs.CarTranslation);
		DOTween.Kill(DOTweenIDs.CarRotationBlend);
		DOTween.Kill(DOTweenIDs.CarRotationYaw);

		this.SmokeLeft.Play();
		this.SmokeRight.Play();

		// Negating switches lanes; with a spawn X of 3 the car alternates between X 3 and X -3.
		m_CurrSide = m_CurrSide * -1;

		// On completion the smoke stops and the lane change ends.
		this.Rigidbody.DOMoveX(m_CurrSide, ChangingLanesTranslationAnimationDuration)
					  .SetEase(TranslationAnimationCurve)
					  .SetId(DOTweenIDs.CarTranslation)
					  .OnComplete(() => 
					  {
						  this.SmokeLeft.Stop();
						  this.SmokeRight.Stop();
						  m_IsChangingLanes = false;
					  });

		// The yaw target starts at minus the new X and is tweened to ±90 toward the new side along
		// RotationAnimationCurve; for example, moving to X -3 runs it from 3 to -90.
		m_CurrRotationObjective = m_CurrSide * -1;

		// When a change interrupts another, the blend weight restarts at 0 and reaches 1 in 35% of
		// the rotation duration, easing into the new target instead of snapping.
		if (m_IsChangingLanes)
		{
			m_CurrRotationLerp = 0;

			DOTween.To(() => { return m_CurrRotationLerp; },
							  x => { m_CurrRotationLerp = x; },
							  1,
							  ChangingLanesRotationAnimationDuration * 0.35f)
							.SetId(DOTweenIDs.CarRotationBlend);
		}

		DOTween.To(() => { return m_CurrRotationObjective; },
						  x => { m_CurrRotationObjective = x; },
						  (90 * Mathf.Sign(m_CurrSide)),
						  ChangingLanesRotationAnimationDuration)
						  .SetEase(RotationAnimationCurve)
						  .SetId(DOTweenIDs.CarRotationYaw);

		// The flag stays true until the translation tween completes; FixedUpdate reads it to free
		// X and to apply yaw.
		m_IsChangingLanes = true;
	}

	#endregion

	public void CollectiblePickUp(Collectible i_Collectible)
	{
		// Fuel and any other type have no effect here.
		switch (i_Collectible.CollectibleType)
		{
			case eCollectibles.Nitro:
				PowerUp_Nitro.Activate();
				break;
			case eCollectibles.Shield:
				{
					PowerUp_Shield.ActivateShield(1);
				}
				break;
			case eCollectibles.Fuel:
				break;
			default:
				break;
		}
	}

	#region XXX Is Grounded XXX

	private void OnIsGrounded()
	{
		// Clearing the ramp flag means the next take-off only plans a path if another RampTrigger
		// is entered.
		m_IsOnTheRamp = false;
		DOTween.Kill(DOTweenIDs.OnIsGrounded);
		// Grip returns after a delay; the kill above drops any delay from an earlier landing, so
		// only the latest one runs.
		DOVirtual.DelayedCall(TimeUntilCarPhysicsMaterial, () => SetPhysicsMaterial(CarPhysicsMaterial)).SetId(DOTweenIDs.OnIsGrounded);

		this.GameManager.Refs.Camera.Shake(1);

		// Obstacle collisions, which are turned off at take-off, come back on landing unless the
		// shield or god mode is on.
		if (!this.PowerUp_Shield.IsActive && !this.LevelManager.GodMode)
		{
			Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Car), LayerMask.NameToLayer(Layers.Obstacles), false);
		}

		// The radius is lerped by level, for example 35 at a lerp value of 0.5.
		Collider[] explodeColliders = Physics.OverlapSphere(this.transform.position, Mathf.Lerp(ExploderSphereRadius.x, ExploderSphereRadius.y, this.LevelManager.CurrLevelLerpValue));

		for (int i = 0; i < explodeColliders.Length; ++i)
		{
			if (explodeColliders[i].tag == Tags.Obstacle.ToString())
			{
				// Only obstacles more than 5 units behind are spared; with the car at z 100, any
				// obstacle above z 95 explodes.
				if (explodeColliders[i].transform.position.z > this.transform.position.z - 5)
				{
					explodeColliders[i].GetComponent<ObstacleBehaviour>().Explode(true);
				}
			}
		}
	}

	private void OnIsNotGrounded()
	{
		// A take-off cancels the grip that a landing still has pending.
		DOTween.Kill(DOTweenIDs.OnIsGrounded);
		SetPhysicsMaterial(IcePhysicsMaterial);

		// While airborne, the car passes through obstacles.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Car), LayerMask.NameToLayer(Layers.Obstacles), true);

		// The delay lets the car clear the ground first; the flip is chosen only if a path was
		// calculated.
		DOVirtual.DelayedCall(TimeBeforeCalculatingPath, () =>
		{
			if (CalculateAirPath())
			{
				SetAirRotation();
			}
		});
	}

	#endregion

	#region XXX Calculate Air Path XXX

	private bool CalculateAirPath()
	{
		// Only ramp take-offs get a path; other take-offs return false and keep their physics
		// rotation.
		if (!m_IsOnTheRamp)
		{
			return false;
		}

		// The simulation starts at the target lane's X rather than the current X, so the diamonds
		// line up with the lane the car ends in.
		m_DummyVector3.Set(m_CurrSide, this.transform.position.y, this.transform.position.z);
		m_CalculatedPathPosition = m_DummyVector3;
		m_CalculatedPathVelocity = this.Rigidbody.velocity;
		m_AirPathMaxHeight = 0;

		for (int i = 0; i < AirPathMaxCalculatedFrames; ++i)
		{
			// Explicit Euler steps at fixedDeltaTime; for example, 0.02 s steps with gravity 9
			// take 0.18 off the vertical speed each step.
			m_CalculatedPathVelocity += Vector3.down * Mathf.Lerp(Gravity.x, Gravity.y, this.LevelManager.CurrLevelLerpValue) * Time.fixedDeltaTime;
			m_CalculatedPathPosition += m_CalculatedPathVelocity * Time.fixedDeltaTime;

			if (m_CalculatedPathPosition.y > m_AirPathMaxHeight)
			{
				m_AirPathMaxHeight = m_CalculatedPathPosition.y;
			}

			// The first step below y 0 ends the flight, and its index becomes the air frame count
			// used for flips.
			if (m_CalculatedPathPosition.y < 0)
			{
				m_AirFrames = i;
				return true;
			}

			// With the default spacing, a pooled diamond is placed on frames 0, 30, 60 and so on,
			// starting at the take-off point.
			if (i % AirDiamondEachXFrames == 0)
			{
				m_AirDiamond = this.PoolManager.Dequeue(ePoolType.Diamonds);
				m_AirDiamond.GetComponent<Collectible>().SetVisibility(true);
				m_AirDiamond.transform.position = m_CalculatedPathPosition;
			}
		}

		// Reaching the frame cap still returns true, with m_AirFrames left at its previous value.
		return true;
	}

	private void SetAirRotation()
	{
		// The flip count is floor(frames × 0.01 / FlipTime); for example, 250 frames with a
		// FlipTime of 1 gives 2 flips.
		m_Flips = Mathf.FloorToInt((m_AirFrames * 0.01f) / FlipTime);
		// 0 gives pitch flips, or straightens up when there are no flips; 1 gives a roll; 2 and 3
		// give a roll added on the local axis and then straighten up.
		int rand = Random.Range(0, m_CarFlipAnimationsCount + 1);
		if (rand == 0)
		{
			if(Mathf.Abs(m_Flips) > 0)
			{
				this.Rigidbody.DORotate(Vector3.right * 360 * m_Flips, FlipTime * Mathf.Abs(m_Flips), RotateMode.FastBeyond360)
						  .SetEase(Ease.InOutSine);
			}
			else
			{
				SetAirFinalRotation();
			}
		}
		else if(rand == 1)
		{
			this.Rigidbody.DORotate(Vector3.forward * 360 * m_Flips, FlipTime * Mathf.Abs(m_Flips), RotateMode.FastBeyond360)
						  .SetEase(Ease.InOutSine);
		}
		else
		{
			this.Rigidbody.DORotate(Vector3.forward * 360 * m_Flips, FlipTime * Mathf.Abs(m_Flips), RotateMode.LocalAxisAdd)
						  .SetEase(Ease.InOutSine)
						  .OnComplete(SetAirFinalRotation);
		}

		// Spin is cleared so that physics torque does not fight the rotation tween.
		this.Rigidbody.angularVelocity = Vector3.zero;
	}

	private void SetAirFinalRotation()
	{
		// Returns the car to level in half a flip time.
		this.Rigidbody.DORotate(Vector3.zero, FlipTime * 0.5f, RotateMode.Fast)
					  .SetEase(Ease.OutSine);
	}

	#endregion

	private void SetPhysicsMaterial(PhysicMaterial i_Material)
	{
		this.CarBodyCollider.sharedMaterial = i_Material;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == Tags.RampTrigger.ToString())
		{
			// Marks the next take-off as a ramp jump for CalculateAirPath.
			m_IsOnTheRamp = true;
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		if(this.GameManager.GameState != eGameState.Playing)
		{
			return;
		}

		// A crash only counts while the car is grounded and unshielded.
		if (collision.collider.tag == Tags.Obstacle.ToString() 
			&& this.GroundCheck.IsActive
			&& !this.PowerUp_Shield.IsActive) 
		{
			// Going kinematic freezes the car where it hit; OnGame_Continue makes it dynamic
			// again.
			this.Rigidbody.isKinematic = true;

			this.SmokeLeft.Stop();
			this.SmokeRight.Stop();
			DOTween.Kill(DOTweenIDs.CarTranslation);
			DOTween.Kill(DOTweenIDs.CarRotationBlend);
			DOTween.Kill(DOTweenIDs.CarRotationYaw);

			this.m_ActiveCarModel.ExplodingObject.Explode(false);
			this.PowerUp_Nitro.NitroParticles.Stop();
			this.GameManager.OnGame_OnGamePreOver();

			this.GameManager.Refs.Camera.Shake(1);
		}
	}

	#region XXX ICoreLoopEvents XXX

	public virtual void OnCoreLoop_Awake()
	{
		// At most one car is unlocked per awake: the first car marked unlocked by default that is
		// not yet in the unlocked list.
		for (int i = 0; i < this.CarModelList.Length; i++)
		{
			if (this.CarModelList[i].CarData.UnlockedByDefault
				&& !this.StorageManager.StorageData.CarsUnlocked.Contains(this.CarModelList[i].CarData.name))
			{
				this.StorageManager.StorageData.UnlockAndSelectCar(this.CarModelList[i].CarData.name);
				break;
			}
		}

		// The car starts grounded so lane changes work before the first trigger event; ground drag
		// is captured here because FixedUpdate overwrites angularDrag.
		this.GroundCheck.IsActive = true;
		this.m_GroundAngularDrag = this.Rigidbody.angularDrag;

		// The car spawns on a random side at ±SpawnXPosition, and m_CurrSide takes that X.
		m_DummyVector3.Set(((Random.Range(0,2) == 0 ? 1 : -1) * this.LevelManager.SpawnXPosition), 0, this.transform.position.z);
		this.transform.position = m_DummyVector3;
		m_CurrSide = this.transform.position.x;

		for (int i = 0; i < CarModelList.Length; i++)
		{
			// Every model starts inactive, and SelectCar then shows only the chosen one.
			this.CarModelList[i].gameObject.SetActive(false);
		}

		if (m_ActiveCarModel == null)
		{
			// An empty saved selection falls back to the first model.
			if(this.StorageManager.StorageData.SelectedCar == string.Empty)
			{
				SelectCar(this.CarModelList[0].CarData.name);
			}
			else
			{
				SelectCar(this.StorageManager.StorageData.SelectedCar);
			}
		}
	}

	public virtual void OnCoreLoop_Start() { }
	public virtual void OnCoreLoop_End() { }
	public virtual void OnCoreLoop_Update() { }

	public virtual void OnCoreLoop_FixedUpdate()
	{
		//Wheels
		if(this.m_ActiveCarModel.Wheels.Length > 0)
		{
			for (int i = 0; i < this.m_ActiveCarModel.Wheels.Length; i++)
			{
				// Wheel spin follows forward speed; inside FixedUpdate, Time.deltaTime returns the
				// fixed step.
				this.m_ActiveCarModel.Wheels[i].Rotate(Vector3.right * this.Rigidbody.velocity.z * this.WheelRotationSpeedMultiplier * Time.deltaTime);
			}
		}

		//Control Lane
		if (m_IsChangingLanes)
		{
			if (this.GroundCheck.IsActive)
			{
				// Keeps the pitch, replaces the yaw with the tweened target and sets roll to 0.
				m_DummyVector3.Set(transform.eulerAngles.x, m_CurrRotationObjective, 0);
				this.transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(m_DummyVector3), m_CurrRotationLerp);
			}

			// X is freed only during a lane change so the tween can move it, and is otherwise
			// frozen to hold the lane; Y and Z rotation stay frozen, so yaw comes only from the
			// transform.
			this.Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		else
		{
			this.Rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}

		if(this.GameManager.GameState != eGameState.Playing)
		{
			return;
		}

		//Check for overturn
		if (this.OverturnedCheck.IsActive)
		{
			this.GameManager.OnGame_OnGamePreOver();
		}

		//Controls Acceleration
		if (this.GroundCheck.IsActive)
		{
			this.Rigidbody.angularDrag = m_GroundAngularDrag;

			if (!this.PowerUp_Nitro.IsActive)
			{
				// Force is applied only below the speed cap; nitro raises both, for example to 85
				// and 85 at a lerp value of 0.5 with the default values.
				if (Rigidbody.velocity.magnitude < Mathf.Lerp(MaxVelocity.x, MaxVelocity.y, this.LevelManager.CurrLevelLerpValue))
				{
					this.Rigidbody.AddForce(Vector3.forward * Mathf.Lerp(Acceleration.x, Acceleration.y, this.LevelManager.CurrLevelLerpValue));
				}
			}
			else
			{
				if (Rigidbody.velocity.magnitude < Mathf.Lerp(MaxVelocity.x, MaxVelocity.y, this.LevelManager.CurrLevelLerpValue) + this.PowerUp_Nitro.VelocityOffset)
				{
					this.Rigidbody.AddForce(Vector3.forward * (Mathf.Lerp(Acceleration.x, Acceleration.y, this.LevelManager.CurrLevelLerpValue) + this.PowerUp_Nitro.AccelerationOffset));
				}
			}

			// eulerAngles.x is between 0 and 360, so the pitch is tested signed (-180 to 180).
			float pitch = Mathf.DeltaAngle(0, this.transform.eulerAngles.x);
			// A pitch between -180 and -30 degrees adds AddedTorqueWhenDoingWheelie around X on
			// each step.
			if (pitch < -30)
			{
				if (pitch > -180)
				{
					this.Rigidbody.AddTorque(Vector3.right * AddedTorqueWhenDoingWheelie);
				}
			}
		}
		else
		{
			this.Rigidbody.angularDrag = AirAngularDrag;

			if (IsInputTorqueEnabled)
			{
				// Pushes the spin further in its current direction; Mathf.Sign(0) is 1, so with no
				// spin it pushes positive.
				this.Rigidbody.AddTorque(Vector3.right * Mathf.Abs(IdleAirTorque) * Mathf.Sign(Rigidbody.angularVelocity.x));
			}
		}

		this.LevelManager.UpdateDistance(this.transform.position.z);
	}
	#endregion

	#region XXX IGameLoopEvents XXX

	public void OnGame_ModeSelection(eGameMode i_GameMode){}

	public void OnGame_Start(){
		// Global gravity is set once per game start from the current level lerp.
		Physics.gravity = Vector3.down * Mathf.Lerp(Gravity.x, Gravity.y, this.LevelManager.CurrLevelLerpValue);
	}

	public void OnGame_Reset() { }
	public void OnGame_Pause() { }
	public void OnGame_UnPause() { }

	public void OnGame_Continue(){
		// Restores the car after a crash: clears the checks, makes the body dynamic, snaps it to
		// the lane X, resets it upright, shields it, rebuilds the model and zeroes the yaw target.
		this.OverturnedCheck.IsActive = false;
		this.GroundCheck.IsActive = true;
		this.Rigidbody.isKinematic = false;

		m_DummyVector3.Set(m_CurrSide, this.transform.position.y, this.transform.position.z);
		this.transform.position = m_DummyVector3;
		this.transform.rotation = Quaternion.identity;
		this.PowerUp_Shield.ActivateShield(1);
		this.m_ActiveCarModel.ExplodingObject.ResetObject();
		this.m_CurrRotationObjective = 0;
		this.m_CurrRotationLerp = 1;
	}

	public virtual void OnGame_OnGamePreOver(){}
	public void OnGame_OnGameOver() { }

	#endregion

	#region XXX ILevelEvents XXX

	public void OnLevel_Start(LevelData i_Level){}

	public void OnLevel_Complete(LevelData i_Level)
	{
		// A completed level resets HighScore to 0, while a failed level keeps the furthest Z
		// reached.
		this.StorageManager.StorageData.HighScore = 0;
	}

	public void OnLevel_Fail(LevelData i_Level)
	{
		if (this.StorageManager.StorageData.HighScore < this.transform.position.z)
		{
			this.StorageManager.StorageData.HighScore = this.transform.position.z;
		}
	}

	#endregion

	#region XXX IStorageEvents XXX

	public virtual void OnStorage_DataSaved() { }

	public virtual void OnStorage_DataLoaded(StorageData i_StorageData) { }

	public virtual void OnStorage_DataValueChanged(StorageData i_StorageData)
	{
		if(m_ActiveCarModel != null)
		{
			// The car is reselected only when storage names a different car, so a change that
			// matches the active car does nothing.
			if (this.m_ActiveCarModel.CarData.name != i_StorageData.SelectedCar)
			{
				SelectCar(i_StorageData.SelectedCar);
			}
		}
	}

	#endregion
}
