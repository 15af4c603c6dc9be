/*
 * Hides this cube unless it is already active and at least one of its barriers is active in the
 * hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CornerCube : MonoBehaviour
{
    public List<GameObject> barriers;

    public void SetCornerCubeActiveState()
    {
        if (gameObject.activeInHierarchy)
        {
            foreach (GameObject obj in barriers)
            {
                if (obj.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                    return;
                }
            }
        }

        // Reached when the cube is inactive, the barrier list is empty, or no barrier is active.
        gameObject.SetActive(false);
    }
}
