/*
 * Serializable holder for the scene's environment and collectibles manager references.
 */
using System;

[Serializable]
public class ManagersLocal
{
	public EnvironmentManager Environment;
	public CollectiblesManager Collectibles;
}
