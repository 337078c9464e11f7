/*
 * Keeps one instance per collectible type and places them on the track on request. SpawnRandom
 * starts at a random type and walks the enum until SpawnCollectible succeeds. A type succeeds only
 * if it isn't disabled, has a case below and its instance is currently hidden. Because each type
 * has a single instance, at most one of each can be on screen at once.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class CollectiblesManager : LifeCycleAttacher, ICoreLoopEvents
{
    //================

    [ReadOnly]
    public CollectiblesManagerRef Refs;

    [EnumToggleButtons]
    public eCollectibles[] DisabledCollectibles;
    
    /// <summary>
    /// Read by Collectible as the delay before hiding a pickup the car passed without collecting.
    /// </summary>
    [Tooltip("When the car passes along side the collectible but don't pick it up")]
    public float TimeToDisappearCollectible = 0.5f;

    private int m_CollectibleIndex = 0;
    private int m_CollectiblesEnumCount { get; } = Utils.GetEnumLength(typeof(eCollectibles));


    //================

    public virtual void OnCoreLoop_Awake()
    {
        Refs.Diamonds.SetVisibility(false);
        Refs.Nitro.SetVisibility(false);
        Refs.Shield.SetVisibility(false);
        Refs.Fuel.SetVisibility(false);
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

    public void SpawnRandom(Vector3 i_Position)
    {
        // The index wraps modulo the enum length, so each value is tried once. With four values
        // and a random start of 3, the order is 3, 0, 1, 2, and if all of them fail nothing
        // spawns.
        m_CollectibleIndex = UnityEngine.Random.Range(0, m_CollectiblesEnumCount);

        for (int i = 0; i < m_CollectiblesEnumCount; i++)
        {
            if (SpawnCollectible(((eCollectibles) m_CollectibleIndex), i_Position))
            {
                break;
            }

            m_CollectibleIndex = (m_CollectibleIndex + 1) % m_CollectiblesEnumCount;
        }
    }

    public bool SpawnCollectible(eCollectibles i_CollectibleType, Vector3 i_Position)
    {
        if (!DisabledCollectibles.Contains(i_CollectibleType))
        {
            switch (i_CollectibleType)
            {
                case eCollectibles.Diamonds:
                    // A visible mesh means the single Diamonds instance is still on the track, so
                    // it isn't moved.
                    if (!Refs.Diamonds.MeshRenderer.enabled)
                    {
                        Refs.Diamonds.SetVisibility(true);
                        Refs.Diamonds.SetPosition(i_Position);
                        return true;
                    }
                    break;

                case eCollectibles.Nitro:
                    if (!Refs.Nitro.MeshRenderer.enabled)
                    {
                        Refs.Nitro.SetVisibility(true);
                        Refs.Nitro.SetPosition(i_Position);
                        return true;
                    }
                    break;

                case eCollectibles.Shield:
                    if (!Refs.Shield.MeshRenderer.enabled)
                    {
                        Refs.Shield.SetVisibility(true);
                        Refs.Shield.SetPosition(i_Position);
                        return true;
                    }
                    break;

                // Any other enum value returns false even when it isn't disabled.
                default: break;
            }
        }

        return false;
    }

    public void CollectiblePickUp(Collectible i_Collectible)
    {
    }

    //================
}
