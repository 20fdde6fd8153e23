/*
 * Serializable holder for one ray's hit result, hit flag and horizontal offset.
 */
using UnityEngine;

[System.Serializable]
public class Rays
{
    public RaycastHit Hit;
    public bool IsHitting;
    public float OffsetX;
}
