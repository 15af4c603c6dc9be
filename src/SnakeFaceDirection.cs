/*
 * Holds a cube rotation vector and the snake direction to use with it.
 */
using UnityEngine;

[System.Serializable]
public class SnakeFaceDirection
{

    public Vector3 currentCubeRotation;
    public Vector3 snakeDirection;
}
