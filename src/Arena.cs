/*
 * Builds the arena's list of grid spaces from the transforms under worldGrid_Parent. InvertedSnake
 * calls Setup once at start and then rewrites each space's occupied flag after every move.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Arena
{
    public Transform outerWorld;
    public Transform worldGrid_Parent;
    public GameObject prefabTester;

    public List<GridSpace> spaces = new List<GridSpace>();
    float blockSpacing = 0.25f;
    float cubePositions = 8;
    Vector3 startPosition = new Vector3(-0.875f, -0.875f, -0.875f);

    public void Setup()
    {
        foreach (Transform t in worldGrid_Parent)
        {
            if (t != worldGrid_Parent)
            {
                // Each direct child starts unoccupied. The list is never cleared, so a second
                // Setup call adds duplicate entries.
                spaces.Add(new GridSpace(t, false));
            }
        }
    }
}
