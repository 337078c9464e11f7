/*
 * An exploding obstacle that disables its collider while it is blown apart and restores it after
 * TimeToObstacleReset. It returns itself to its pool a short delay after the car leaves its
 * trigger.
 */
using DG.Tweening;
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public class ObstacleBehaviour : ExplodingObject
{
    //=================

    public ePoolType ObstacleType;

    [ReadOnly]
    public Collider Collider;

    //=================
    
    [Button]
    public override void SetRefs()
    {
        base.SetRefs();
        
        // The collider is optional: without one, the checks below skip enabling and disabling it.
        if (transform.GetComponent<Collider>())
        {
            Collider = transform.GetComponent<Collider>();
        }
    }

    public override void Explode(bool i_ExplodeFromCenter = false)
    {
        // Always explodes away from the car, ignoring the argument.
        base.Explode(false);
        
        if (Collider)
        {
            Collider.enabled = false;
        }

        DOVirtual.DelayedCall(Env.TimeToObstacleReset, ResetObject);
    }

    public override void ResetObject()
    {
        base.ResetObject();
        
        if (Collider)
        {
            Collider.enabled = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == Tags.Car.ToString())
        {
            DOVirtual.DelayedCall(Singleton<Managers>.Instance.Local.Environment.TimeToQueueObstacle,
                () => PoolManager.Queue(ObstacleType, gameObject));
        }
    }


}
