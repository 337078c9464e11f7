/*
 * A per-car asset read by CarButton that holds the sprite, the unlock mode and the cost for that
 * mode; the inspector shows only the cost field that matches the mode.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "CarData", menuName = "", order = 1)]
public class CarData : ScriptableObject
{
    public Sprite Sprite;

    public bool UnlockedByDefault;

    public CarUnlockMode UnlockMode;

    [ShowIf("UnlockMode", CarUnlockMode.Diamonds)]
    public int DiamondsToUnlock;

    [ShowIf("UnlockMode", CarUnlockMode.Time)]
    public float HoursToUnlock;

    [ShowIf("UnlockMode", CarUnlockMode.Ads)]
    public int AdsToUnlock;
}
