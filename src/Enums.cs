// The game's own enums.

/// <summary>
/// Object tags; the names are compared with GameObject.tag through ToString().
/// </summary>
public enum Tags
{
    Car,
    Obstacle,
    RampTrigger,
    Ground
}

/// <summary>
/// What PoolManager keeps pools of.
/// </summary>
public enum ePoolType
{
    Diamonds,
    LongRamp,
    ShortRamp,
    Obstacle
}

/// <summary>
/// Numbered from 0 without gaps: CollectiblesManager casts indices straight to it.
/// </summary>
public enum eCollectibles
{
    Diamonds,
    Nitro,
    Shield,
    Fuel
}

public enum CarUnlockMode
{
    Diamonds,
    Time,
    Ads
}
