/*
 * Reacts when a collider tagged Car leaves this trigger by asking the environment manager to shift
 * the ground blocks and spawn obstacles. The guard flag is set before that call and cleared again
 * inside it.
 */
using UnityEngine;
using LorvaTor;

public class CarCheck : MonoBehaviour
{
    private bool m_HasActivated;

    private EnvironmentManager EnvironmentManager => Singleton<Managers>.Instance.Local.Environment;

    public void OnTriggerExit(Collider i_Collider)
    {
        if (i_Collider.gameObject.tag == Tags.Car.ToString() && !m_HasActivated)
        {
            m_HasActivated = true;

            CarExit();
        }
    }

    private void CarExit()
    {
        EnvironmentManager.OnExitGroundBlock(transform.parent);
        m_HasActivated = false;
    }
}
