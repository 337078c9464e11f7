/*
 * Base for pickups placed on the track. A car entering the trigger while the mesh is shown picks
 * the item up, hiding the mesh and playing particles. A separate child trigger starts a delayed
 * hide when the car passes without collecting it. Mesh visibility doubles as the in-use flag that
 * the collectibles manager checks before reusing an instance.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class Collectible : LifeCycleAttacher
{
    public eCollectibles CollectibleType;

    [ReadOnly]
    public MeshRenderer MeshRenderer;
    [ReadOnly]
    public ParticleSystem Particles;
    [ReadOnly]
    public TriggerCheck DisappearTrigger;
    
    //===================

    [Button]
    public void SetRefs()
    {
        // Editor button that finds children by exact name, so renaming them in the prefab breaks
        // these references.
        MeshRenderer = transform.FindDeepChild<MeshRenderer>("Mesh");
        Particles = transform.FindDeepChild<ParticleSystem>("Particle System");
        DisappearTrigger = transform.FindDeepChild<TriggerCheck>("Disappear Trigger");
    }

    public override void OnEnable()
    {
        base.OnEnable();
        
        DisappearTrigger.OnIsActive += OnDisappearTriggerEnter;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        
        DisappearTrigger.OnIsActive -= OnDisappearTriggerEnter;
    }

    public void SetVisibility(bool i_State)
    {
        MeshRenderer.enabled = i_State;
    }

    public void SetPosition(Vector3 i_Position)
    {
        transform.position = i_Position;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == Tags.Car.ToString() && MeshRenderer.enabled)
        {
            PickUp();
        }
    }
    public virtual void PickUp()
    {
        Singleton<Managers>.Instance.Local.Collectibles.CollectiblePickUp(this);
        SetVisibility(false);
        Particles.Play();
        
        // Cancels a pending delayed hide started by OnDisappearTriggerEnter, which uses this
        // object as its tween id.
        DOTween.Kill(this);
    }

    void OnDisappearTriggerEnter()
    {
        DOVirtual.DelayedCall(Singleton<Managers>.Instance.Local.Collectibles.TimeToDisappearCollectible,
            () => SetVisibility(false)).SetId(this);
    }


}
