/*
 * Scene component that wraps its GameObject name in a LevelData on Awake.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
	public LevelData LevelData;

	private void Awake()
	{
		LevelData = new LevelData(name);
	}
}
