/*
 * Pairs one arena grid transform with a flag that says whether the snake covers it.
 */
using UnityEngine;

[System.Serializable]
public class GridSpace
{
    public Transform block;
    public bool occupied;

    public GridSpace(Transform inBlock, bool inOccupied)
    {
        block = inBlock;
        occupied = inOccupied;
    }
}
