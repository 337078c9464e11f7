/*
 * Collects the ground blocks and flags that EnvironmentManager moves, and on init installs itself
 * as that manager's Refs.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentManagerRefs : LifeCycleAttacher, IInitializationEvents
{
    //==================
    
    public float GroundBlockSpacing = 50;

    [ReadOnly]
    public Transform GroundParent;
    [ReadOnly]
    public List<GameObject> GroundBlocks;
    [ReadOnly]
    public Transform EndFlag;
    [ReadOnly]
    public Transform HighScoreFlag;
    
    //==================
    
    [Button]
    public void SetRefs()
    {
        GroundParent = transform.FindDeepChild<Transform>("Ground Parent");
        EndFlag = transform.FindDeepChild<Transform>("End Flag");
        HighScoreFlag = transform.FindDeepChild<Transform>("High Score Flag");

        // Editor step that rebuilds the list from Ground Parent's children in hierarchy order and
        // lays them out along local z. With a spacing of 50, the first three blocks sit at 0, 50
        // and 100.
        GroundBlocks = new List<GameObject>();

        for (int i = 0; i < GroundParent.childCount; i++)
        {
            GroundBlocks.Add(GroundParent.GetChild(i).gameObject);
            GroundBlocks[i].transform.localPosition = Vector3.forward * GroundBlockSpacing * i;
        }
    }

    public virtual void OnInit_AppLaunch()
    {
    }

    public virtual void OnInit_Init()
    {
        Singleton<Managers>.Instance.Local.Environment.Refs = this;
    }

    //==================
}
