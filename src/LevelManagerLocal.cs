/*
 * Odin global config asset loaded from Resources/LocalManagers and created through the
 * LocalManagers menu. It holds the Level list and a Score that is read-only in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

[CreateAssetMenu(menuName = "LocalManagers/LevelManagerLocal")]
[GlobalConfig("Resources/LocalManagers", UseAsset = true)]
[HideMonoScript]
[HideReferenceObjectPicker]
public class LevelManagerLocal : GlobalConfig<LevelManagerLocal>
{
	[Header("Levels")]
	public List<Level> Levels = new List<Level>();

	[ReadOnly, PropertyOrder(-10)]
	public float Score;
}
