/*
 * Settings asset created from the editor menu and loaded as a GlobalConfig from
 * Resources/LocalManagers. It holds two plain fields.
 */
using LorvaTor;
using UnityEngine;
using Sirenix.Utilities;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "LocalManagers/GameManagerLocal")]
[GlobalConfig("Resources/LocalManagers", UseAsset = true)]
[HideMonoScript]
[HideReferenceObjectPicker]
public class GameManagerLocal : GlobalConfig<GameManagerLocal>
{
    //===================

    public int Test1 = 3;
    public bool Test2 = true; 

    //===================
}
