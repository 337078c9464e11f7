/*
 * Timed speed boost: Activate sets IsActive and plays particles, and Deactivate clears both after
 * NitroDuration. While IsActive is set, the car controller adds the two offsets to its force and
 * speed cap.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public class PowerUp_Nitro : LifeCycleAttacher, ICoreLoopEvents
{
	[ReadOnly]
	public bool IsActive;
	public ParticleSystem NitroParticles;
	public float AccelerationOffset = 35;
	public float VelocityOffset = 35;
	public float NitroDuration = 3;
	public float ActiveTrailTime = 2;
	public float TimeToShowTrail = 1;

	public void SetRefs() { }

	#region XXX ICoreLoopEvents XXX

	public virtual void OnCoreLoop_Awake()
	{
		this.Deactivate();
	}

	public virtual void OnCoreLoop_Start() { }
	public virtual void OnCoreLoop_End() { }
	public virtual void OnCoreLoop_Update() { }
	public virtual void OnCoreLoop_FixedUpdate() { }

	#endregion

	[Button]
	public void Activate()
	{
		// The tween's id is this component, so activating again kills the pending Deactivate and
		// restarts the full duration.
		if (this.IsActive)
		{
			DOTween.Kill(this);
		}

		this.IsActive = true;
		this.NitroParticles.Play();
		DOVirtual.DelayedCall(NitroDuration, Deactivate).SetId(this);
	}

	public void Deactivate()
	{
		this.IsActive = false;
		this.NitroParticles.Stop();
	}
}
