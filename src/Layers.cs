/*
 * Layer names as strings, passed to LayerMask.NameToLayer for collision toggling.
 */
using UnityEngine;

public class Layers
{
    //===========================

    public static readonly string Ground = "Ground";
    public static readonly string Obstacles= "Obstacles";
    public static readonly string Car = "Car";

    //===========================
}
