/*
 * Looks up the CubeHit layer index once, with its raycast bitmask.
 */
using UnityEngine;

public class Layers
{
    public static int CubeHit = LayerMask.NameToLayer("CubeHit");

    public class Masks
    {
        public static int CubeHitMask = 1 << Layers.CubeHit;
    }
}
