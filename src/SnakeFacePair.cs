/*
 * Groups face blocks under an id together with a list of snake direction vectors.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SnakeFacePair
{
    public int id;

    public List<FaceBlock> faceBlocks = new List<FaceBlock>();
    public List<Vector3> snakeDirections = new List<Vector3>();
}
