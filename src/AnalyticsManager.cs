/*
 * Subclasses AnalyticsManagerBase without adding members, only tagging it with
 * ExecutionOrder(-1700).
 */
using AnalyticsFramework;
using LorvaTor;
using UnityEngine;
using Logger = LorvaTor.Logger;

[ExecutionOrder(-1700)]
public class AnalyticsManager : AnalyticsManagerBase
{
    
}
