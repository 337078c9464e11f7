/*
 * Swaps an intact model for a model split into pieces and flings the pieces with physics. Init
 * gives each piece a kinematic Rigidbody and records its local position. Explode makes the pieces
 * dynamic and applies random impulses drawn from the environment manager's settings, and
 * ResetObject puts them back. The Model and Exploded Model children must exist, or Init does
 * nothing.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class ExplodingObject : LateBehaviour
{
    //==============

    [ReadOnly]
    public GameObject Model;
    [ReadOnly]
    public GameObject ExplodedModel;

    //==============

    private Rigidbody m_Piece;
    /// <summary>
    /// Runs parallel to the list below, so index i of each refers to the same piece.
    /// </summary>
    private List<Rigidbody> ExplodedModelPieces = new List<Rigidbody>();
    private List<Vector3> ExplodedModelPiecesPos = new List<Vector3>();

    //==============

    protected EnvironmentManager Env => Singleton<Managers>.Instance.Local.Environment;

    [Button]
    public virtual void SetRefs()
    {
        Model = transform.FindDeepChild<GameObject>("Model");
        ExplodedModel = transform.FindDeepChild<GameObject>("Exploded Model");
    }

    protected override void Init()
    {
        if (Model == null || ExplodedModel == null)
        {
            return;
        }

        Model.SetActive(true);
        ExplodedModel.SetActive(false);

        ExplodedModelPieces.Clear();

        for (int i = 0; i < ExplodedModel.transform.childCount; i++)
        {
            ExplodedModelPieces.Add(ExplodedModel.transform.GetChild(i).gameObject.AddComponent<Rigidbody>());

            // Kinematic so the pieces hold their place inside the hidden exploded model until
            // Explode releases them.
            ExplodedModelPieces[i].isKinematic = true;
            ExplodedModelPiecesPos.Add(ExplodedModelPieces[i].transform.localPosition);
        }
    }

    protected override void Late_OnEnable() 
    {
        
    }

    protected override void Late_OnDisable() 
    {
        
    }

    [Button]
    public virtual void Explode(bool i_ExplodeFromCenter = false)
    {
        SoundManager.PlaySFX(SoundManager.Exploding);
        
        // The sound plays even when there is no exploded model, and Model is then left as it is.
        if (ExplodedModel != null)
        {
            Model.SetActive(false);
            ExplodedModel.SetActive(true);

            for (int i = 0; i < ExplodedModelPieces.Count; i++)
            {
                m_Piece = ExplodedModelPieces[i];
                m_Piece.isKinematic = false;

                // The blast origin is the parent's position when exploding from the center,
                // otherwise the car's position, so the pieces fly away from the car.
                // AddExplosionForce weakens with distance and gives no force beyond
                // ExplosionRadius.
                if (i_ExplodeFromCenter)
                {
                    m_Piece.AddExplosionForce(Random.Range(Env.ExplosionForceRange.x, Env.ExplosionForceRange.y),
                        transform.parent.position, Env.ExplosionRadius, Random.Range(Env.ExplosionUpModifierRange.x, Env.ExplosionUpModifierRange.y), ForceMode.Impulse);
                }
                else
                {
                    m_Piece.AddExplosionForce(Random.Range(Env.ExplosionForceRange.x, Env.ExplosionForceRange.y),
                        GameManager.Refs.Car.transform.position, Env.ExplosionRadius, Random.Range(Env.ExplosionUpModifierRange.x, Env.ExplosionUpModifierRange.y), ForceMode.Impulse);
                }

                // Adds a random sideways push within plus or minus HorizontalForce, then below it
                // a random spin on each axis.
                m_Piece.AddForce(Vector3.right * Random.Range(-Env.HorizontalForce, Env.HorizontalForce), ForceMode.Impulse);

                m_Piece.AddTorque(Vector3.right * Random.Range(-Env.Torque, Env.Torque) +
                                  Vector3.up * Random.Range(-Env.Torque, Env.Torque) +
                                  Vector3.forward * Random.Range(-Env.Torque, Env.Torque), ForceMode.Impulse);
            }

        }

    }

    public virtual void ResetObject()
    {
        Model.SetActive(true);
        ExplodedModel.SetActive(false);

        for (int i = 0; i < ExplodedModelPieces.Count; i++)
        {
            ExplodedModelPieces[i].transform.localPosition = ExplodedModelPiecesPos[i];
            // Rotation goes to identity rather than to a recorded value, and making the piece
            // kinematic stops any remaining physics motion.
            ExplodedModelPieces[i].transform.localRotation = Quaternion.identity;
            ExplodedModelPieces[i].isKinematic = true;
        }
    }
    
}
