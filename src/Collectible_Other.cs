/*
 * Pickup for the non-diamond types: after the base pickup it hands itself to the car, then plays a
 * sound for Nitro or Shield and none for any other type.
 */
using UnityEngine;

public class Collectible_Other : Collectible
{
    public override void PickUp()
    {
        base.PickUp();
        
        GameManager.Refs.Car.CollectiblePickUp(this);

        if (CollectibleType == eCollectibles.Nitro)
        {
           SoundManager.PlaySFX(SoundManager.NitroPickUp);
        }
        else if (CollectibleType == eCollectibles.Shield)
        {
            SoundManager.PlaySFX(SoundManager.ShieldPickUp);
        }
    }
}
