/*
 * Concrete pool manager; the Dequeue that LevelManager uses comes from PoolManagerBase.
 */
using LorvaTor;

public class PoolManager : PoolManagerBase
{}
