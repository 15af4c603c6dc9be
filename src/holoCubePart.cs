/*
 * Describes one hologram cube part: its type, the direction vectors given to the constructor, and
 * an up direction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class holoCubePart
{
    public HoloCubePartType holoCubePartType;
    public List<Vector3> directions = new List<Vector3>();
    public Vector3 upDirection;
    public holoCubePart(HoloCubePartType holoCubeFace, List<Vector3> directionsIn)
    {
        holoCubePartType = holoCubeFace;
        // The caller's list is stored by reference, so later changes to it show here.
        directions = directionsIn;
    }
}
