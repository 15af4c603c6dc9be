/*
 * Holds one shared manager for a list of corner cubes. Init copies the game environment's local
 * rotation onto this object. The cubes can be shown or hidden together, or each one rechecked
 * against its barriers.
 */
using System.Collections.Generic;
using UnityEngine;

public class CornerCubeManager : MonoBehaviour
{
    public static CornerCubeManager instance;
    public List<CornerCube> cornerCubes;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }
    public void Init()
    {
        transform.localRotation = Snake.SnakeMechanics.gameEnvironment.localRotation;
    }
    public void SetCornerCubeActiveStates(bool newState)
    {
        foreach (CornerCube cornerCube in cornerCubes)
        {
            cornerCube.gameObject.SetActive(newState);
        }
    }

    public void CheckCubeActiveStates()
    {
        foreach (CornerCube cornerCube in cornerCubes)
        {
            // Only visible cubes are rechecked, because a hidden cube would only hide itself
            // again.
            if (cornerCube.gameObject.activeInHierarchy)
            {
                cornerCube.SetCornerCubeActiveState();
            }
        }
    }
}
