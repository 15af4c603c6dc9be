/*
 * Shows the cube arrow mesh that points most along the offset from the snake head to the active
 * snake arrow indicator. It plays a turning sound when that choice changes from the previous call.
 * ReorientateRootObject first snaps the arrow root to the alignment transform nearest the snake
 * head. ActivateCorrectCubeArrow hides every arrow before enabling the chosen one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeArrowManager : MonoBehaviour
{
    public static CubeArrowManager instance;
    public Transform cubeArrowRoot;
    public Transform snakeHead;
    public AudioSource usedAudioSource;
    public AudioClip turningSFXClip;

    public List<MeshRenderer> cubeArrows;
    public List<Transform> alignmentTransform;

    private MeshRenderer currentArrowMesh;

    public List<Transform> snakeArrows;
    private Transform lastActiveSnakeArrow;

    void Awake()
    {
        // A second manager destroys itself and leaves the existing instance in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

    }

    void Start()
    {
        currentArrowMesh = new MeshRenderer();
        DeactivateArrows();
    }





    public void ReorientateRootObject()
    {
        Transform alignmentObj = CheckForNearestAlignmentObject();
        cubeArrowRoot.localPosition = alignmentObj.localPosition;
        cubeArrowRoot.localRotation = alignmentObj.localRotation;
    }


    Transform CheckForNearestAlignmentObject()
    {
        Transform nearestAlignmentObj = null;

        // The start value is the search limit: alignment objects 10000 units or more away are
        // never picked, and an empty list returns null.
        float distance = 10000f;

        foreach (Transform alignmentObj in alignmentTransform)
        {
            float newDistance = Vector3.Distance(snakeHead.position, alignmentObj.position);
            if (newDistance < distance)
            {
                nearestAlignmentObj = alignmentObj;
                distance = newDistance;
            }
        }
        return nearestAlignmentObj;
    }

    public void ActivateCorrectCubeArrow()
    {
        DeactivateArrows();

        MeshRenderer correctArrowMesh = CheckForCorrectCubeArrow();
        correctArrowMesh.enabled = true;

    }

        public void DeactivateArrows()
    {
        foreach (MeshRenderer arrow in cubeArrows)
        {
            arrow.enabled = false;
        }
    }

    MeshRenderer CheckForCorrectCubeArrow()
    {
        MeshRenderer arrowMesh = new MeshRenderer();
        float lowestScore = 100000f;
        float score = 0;
        foreach (MeshRenderer arrow in cubeArrows)
        {

            float newDot = Vector3.Dot
            (GetActiveSnakeArrowIndicatorTransform().position -snakeHead.position, arrow.transform.up);
            // Higher dot products give lower scores, so the arrow whose up axis best follows the
            // offset wins; a dot of 0.8 scores 0.2, while -0.5 scores 1.5.
            score = 1-newDot;
            if (score < lowestScore)
            {
                arrowMesh = arrow;
                lowestScore = score;
            }
        }


       // The sound plays only when this pick differs from the one kept from the previous call.
       if(currentArrowMesh!= null)
        {
            if(currentArrowMesh!= arrowMesh )
            { 
             usedAudioSource.PlayOneShot(turningSFXClip, 0.45f);
            }
        }
        currentArrowMesh = arrowMesh;

        return arrowMesh;
    }

    /// <summary>
    /// Picks the arrow nearest the main camera, using the same lowest-distance search as the
    /// alignment lookup.
    /// </summary>
    MeshRenderer CheckForClosestCubeArrowToCamera()
    {
        MeshRenderer arrowMesh = new MeshRenderer();
        float distance = 100000f;
        foreach (MeshRenderer arrow in cubeArrows)
        {
            float newDistance = Vector3.Distance(Camera.main.transform.position, arrow.transform.position);
            if (newDistance < distance)
            {
                arrowMesh = arrow;
                distance = newDistance;
            }
        }


        return arrowMesh;
    }

    Transform GetActiveSnakeArrowIndicatorTransform()
    {
        // Returns the first indicator active in the hierarchy and remembers it; if none is active,
        // it logs an error and returns the last one remembered.
        foreach (Transform arrow in snakeArrows)
        {
            if (arrow.gameObject.activeInHierarchy)
            {
                lastActiveSnakeArrow = arrow;
                return arrow;
            }
        }

        Debug.LogError("GetActiveSnakeArrowIndicatorDirection ERROR");
        return lastActiveSnakeArrow;
    }
}
