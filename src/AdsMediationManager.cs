/*
 * Declares an empty subclass of AdsMediationManagerBase that adds no members.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using AnalyticsFramework;

public class AdsMediationManager : AdsMediationManagerBase
{
    //=============

    //=============
}
