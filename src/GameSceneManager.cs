/*
 * Empty subclass of GameSceneManagerBase, tagged with ExecutionOrder(-1); all behaviour is
 * inherited.
 */
using UnityEngine;
using LorvaTor;

[ExecutionOrder(-1)]
public class GameSceneManager : GameSceneManagerBase
{
}
