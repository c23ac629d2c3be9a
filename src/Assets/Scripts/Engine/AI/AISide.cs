/*
 * Defines four side values; Neutral is first, so it is the enum's default value.
 */
using UnityEngine;

public enum AISide
{
    Neutral,
    Blue,
    Green,
    Red

}
