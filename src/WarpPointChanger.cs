/*
 * Pairs a direction vector with the warp point transform it leads to.
 */
using UnityEngine;
[System.Serializable]
public class WarpPointChanger
{
    public Vector3 currentDirection;
    public Transform targetWarpPoint;
}
