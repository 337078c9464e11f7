/*
 * Holds the scene's single instance of each collectible. On init it installs itself as the
 * collectibles manager's Refs, which that manager uses to show, hide and place them.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;

public class CollectiblesManagerRef : LifeCycleAttacher, IInitializationEvents
{
    //===================

    [NotNull]
    public Collectible Diamonds;
    [NotNull]
    public Collectible Shield;
    [NotNull]
    public Collectible Nitro;
    [NotNull]
    public Collectible Fuel;

    //===================

    public virtual void OnInit_AppLaunch()
    {
    }

    public virtual void OnInit_Init()
    {
        Singleton<Managers>.Instance.Local.Collectibles.Refs = this;
    }

    //===================
}
