/*
 * Exposes named static readonly integers for car movement, rotation, grounding, camera shake and a
 * not-enough-diamonds effect. Because they are readonly rather than const, they can't be used as
 * switch case labels.
 */
using UnityEngine;

public class DOTweenIDs
{
    //===========================

    public static readonly int OnIsGrounded = 10;
    public static readonly int CarTranslation = 20;
    public static readonly int CarRotationBlend = 21;
    public static readonly int CarRotationYaw = 22;
    public static readonly int CameraShake = 30;
    public static readonly int NotEnoughDiamonds = 40;

    //===========================
}
