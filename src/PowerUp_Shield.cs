/*
 * A shield shown around the car. ActivateShield makes the car ignore obstacle collisions and plays
 * a sequence that grows the shield in and holds it. It then fades it through an out-of-time look
 * and clips it away before OnDeactivate hides it. Obstacles touching its trigger explode while it
 * is active or while the car is off the ground. The collision toggle is global across both layers
 * and isn't changed in god mode.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using LorvaTor;
using Sirenix.Utilities;

public class PowerUp_Shield : LifeCycleAttacher, ICoreLoopEvents, IGameLoopEvents
{
    //===============

    [ReadOnly]
    public bool IsActive;
    public float GroundOffset = 0;

    [ReadOnly]
    public MeshRenderer MeshRenderer;
    [ReadOnly]
    public Collider Collider;

    public float AnimationSpeed = 0.75f;
    public float OutOfTimeAnimationTime = 3;
    public float DeactivateAnimSpeed = 2;
    
    //===============

    private float m_OriginalVisibility = 0;
    private Vector3 m_OriginalScale;
    private Sequence m_ShieldSequence;
    
    //===============

    [Button]
    public void SetRefs()
    {
        MeshRenderer = GetComponent<MeshRenderer>();
        Collider = GetComponent<Collider>();
    }

    public virtual void OnCoreLoop_Awake()
    {
        m_OriginalScale = transform.localScale;
        // Reads the material's visibility before OnDeactivate overwrites it, so activation can
        // tween back to it. Accessing .material gives this renderer its own copy.
        m_OriginalVisibility = MeshRenderer.material.GetFloat("_VisibilityAmount");

        OnDeactivate();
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
        // Keeps the shield's world rotation at identity on each physics step.
        transform.rotation = Quaternion.identity;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        
        OnDeactivate();
    }

    public void ActivateShield(float i_ShieldTime = 1)
    {
        if(LevelManager.GodMode) { return;}
        
        IsActive = true;
        
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Car),LayerMask.NameToLayer(Layers.Obstacles), true);
        
        // Kills any running sequence, so a second pickup restarts the timeline. Scale starts from
        // zero only when the shield was hidden, so an already visible shield keeps its size.
        DOTween.Kill(this);

        if (!MeshRenderer.enabled)
        {
            transform.localScale = Vector3.zero; 
        }

        Collider.enabled = true;
        MeshRenderer.enabled = true;
        
        m_ShieldSequence = DOTween.Sequence();
        
        MeshRenderer.material.SetFloat("_ClipHeight", 1.4f);
        MeshRenderer.material.SetFloat("_OutOfTime", 0);
        MeshRenderer.material.SetFloat("_VisibilityAmount", 0);

        // With the default values the timeline is a 0.75 s grow and fade-in, an i_ShieldTime hold
        // of 1 s, 3 s of out-of-time and a 2 s clip. That is about 6.75 s before OnDeactivate.
        m_ShieldSequence
            .Append(
                MeshRenderer.material.DOFloat(m_OriginalVisibility,
                    "_VisibilityAmount", AnimationSpeed)
                    .SetEase(Ease.OutBack))
            .Join(
                transform.DOScale(m_OriginalScale, AnimationSpeed)
                    .SetEase(Ease.OutBack))
            .AppendInterval(i_ShieldTime)
            .Append(
                MeshRenderer.material.DOFloat(1,
                    "_OutOfTime", OutOfTimeAnimationTime))
            .Append(
                MeshRenderer.material.DOFloat(0.4f,
                    "_ClipHeight", DeactivateAnimSpeed).SetEase(Ease.InOutQuad))
            .OnComplete(OnDeactivate)
            .SetTarget(this);
    }

    public void OnDeactivate()
    {
        MeshRenderer.enabled = false;
        IsActive = false;
        
        MeshRenderer.material.SetFloat("_VisibilityAmount", -2);
        DOTween.Kill(this);

        // A null LevelManager makes this null rather than false, so collisions then stay ignored.
        if (LevelManager?.GodMode == false)
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Car), LayerMask.NameToLayer(Layers.Obstacles),false);
        }
        
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == Tags.Obstacle.ToString())
        {
            // While the car is airborne, obstacles explode even without an active shield. The
            // trigger stays live because deactivation doesn't disable the collider.
            if (IsActive || !GameManager.Refs.Car.GroundCheck.IsActive)
            {
                other.GetComponent<ExplodingObject>().Explode();
                GameManager.Refs.Camera.Shake(.5f);
            }
        }
    }

    public void OnGame_ModeSelection(eGameMode i_GameMode)
    {
    }

    public void OnGame_Start()
    {
    }

    public void OnGame_Reset()
    {
    }

    public void OnGame_Pause()
    {
    }

    public void OnGame_UnPause()
    {
    }

    public void OnGame_Continue()
    {
        Collider.enabled = true;
    }

    /// <summary>
    /// Disabled at pre-game-over so the trigger stops exploding obstacles, and enabled again on
    /// continue.
    /// </summary>
    public virtual void OnGame_OnGamePreOver()
    {
        Collider.enabled = false;
    }

    public void OnGame_OnGameOver()
    {
    }
    //===============
}
