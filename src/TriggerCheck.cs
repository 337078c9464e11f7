/*
 * Tracks whether a collider with the chosen tag is inside this trigger, raising OnIsActive when it
 * changes to inside and OnIsNotActive when it changes to outside. All three trigger callbacks do
 * nothing unless the game state is Playing.
 */
using LorvaTor;
using Sirenix.OdinInspector;
using UnityEngine;

public class TriggerCheck : LifeCycleAttacher
{
    public Tags TagToCheck;

    [ReadOnly]
    public bool IsActive;

    [ReadOnly]
    public System.Action OnIsActive;

    [ReadOnly]
    public System.Action OnIsNotActive;

    public void OnTriggerEnter(Collider i_Collider)
    {
        if (GameManager.GameState != eGameState.Playing) { return; }

        // Tags are compared by the enum member's name, so the enum names must equal the tag
        // strings.
        if (i_Collider.gameObject.tag == TagToCheck.ToString())
        {
            if (IsActive == false)
            {
                OnIsActive.InvokeSafe();
            }
            IsActive = true;
        }
    }

    /// <summary>
    /// Stay repeats the enter logic, so a tagged collider that was already inside while enter
    /// events were ignored still activates the check once Playing begins.
    /// </summary>
    public void OnTriggerStay(Collider i_Collider)
    {
        if (GameManager.GameState != eGameState.Playing) { return; }

        if (i_Collider.gameObject.tag == TagToCheck.ToString())
        {
            if (IsActive == false)
            {
                OnIsActive.InvokeSafe();
            }
            IsActive = true;
        }
    }

    public void OnTriggerExit(Collider i_Collider)
    {
        if (GameManager.GameState != eGameState.Playing) { return; }

        if (i_Collider.gameObject.tag == TagToCheck.ToString())
        {
            if (IsActive == true)
            {
                OnIsNotActive.InvokeSafe();
            }
            // Exits that happen outside Playing are ignored, so IsActive can stay true after such
            // an exit.
            IsActive = false;
        }
    }
}
