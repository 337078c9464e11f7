/*
 * Diamond pickup that always adds DiamondsToAdd to the stored diamonds and plays the pickup sound.
 * Air diamonds skip the base pickup, so the collectibles manager isn't notified, and they return
 * to the Diamonds pool one second after collection.
 */
using DG.Tweening;

public class Collectible_Diamond : Collectible
{
    //===================

    public bool AirDiamond;
    public int DiamondsToAdd = 1; 

    //===================

    public override void PickUp()
    {
        if (!AirDiamond)
        {
            base.PickUp();
        }
        else
        {
            SetVisibility(false);
            Particles.Play();
        
            DOTween.Kill(this);

            DOVirtual.DelayedCall(1, () => PoolManager.Queue(ePoolType.Diamonds, gameObject));
        }

        StorageManager.StorageData.Diamonds += DiamondsToAdd;
        
        SoundManager.PlaySFX(SoundManager.DiamondPickUp);
    }
    
    //===================
}
