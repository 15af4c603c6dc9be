using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An edge trigger: a snake arriving in currentDirection leaves in newDirection.
/// </summary>
public class EdgeBlock : MonoBehaviour
{
    public Transform block;
    public List<Transform> subBlocks = new List<Transform>();
    public List<DirectionChanger> directionChangers = new List<DirectionChanger>();

    /// <summary>
    /// Collects the direct children of block.
    /// </summary>
    public void Setup()
    {
        foreach (Transform t in block)
        {
            subBlocks.Add(t);
        }
    }
}

[System.Serializable]
public class DirectionChanger
{
    public Vector3 currentDirection;
    public Vector3 newDirection;
}
