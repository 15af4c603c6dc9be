/*
 * Each frame this projects the AR camera's forward vector onto the cube's local right, up and
 * forward axes and rounds each result to -1, 0 or 1. The rounded vector is then a key into two
 * lookup tables. A matching key in faces sets currentDirection, which InvertedSnake reads every
 * frame as its step vector. A matching key in upDirections sets currentUpDirection. Keys with no
 * entry leave the previous values unchanged, so the last matched direction persists.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoloCube : MonoBehaviour
{
    public Transform arCamera;
    public Transform cube;

    public float x, y, z;
    public float upAlign, downAlign, leftAlign, rightAlign, frontAlign, backAlign;

    Dictionary<Vector3, Vector3> upDirections;

    public Vector3 currentDirection;
    public Vector3 currentUpDirection;

    Dictionary<Vector3, Vector3> faces;

    public Vector3 direction;
    public HoloCube()
    {

        upDirections = new Dictionary<Vector3, Vector3>
        {
            { new Vector3(0,0,1),  new Vector3(0,-0.25f,0)},
            { new Vector3(0,0,-1), new Vector3(0,0.25f,0)},
            {new Vector3(0,-1,0), new Vector3(0,0,-0.25f)}, //front
            {new Vector3(0,1,0), new Vector3(0,0,0.25f)}, //back
            {new Vector3(-1,0,0), new Vector3(-0.25f,0,0) },
            {new Vector3(1,0,0), new Vector3(0.25f,0,0) }

        };

        faces = new Dictionary<Vector3, Vector3>
        {

        {   new Vector3(-1,0,1), new Vector3(0.2501f,0,0)},
         {new Vector3(1,0,1), new Vector3(-0.2501f,0,0) },
        {new Vector3(0,-1,1),  new Vector3(0,0,0.2501f)}, //top

        {new Vector3(0,1,1),  new Vector3(0,0,-0.2501f)}, //bottom


        };
    }

    private void Update()
    {
        // Dot products of unit vectors lie in [-1, 1]. For example, components 0.1, -0.6 and 0.7
        // round to (0, -1, 1), the "top" key, giving (0, 0, 0.2501).
        x = Mathf.Round(Vector3.Dot(arCamera.forward, transform.right));
        y = Mathf.Round(Vector3.Dot(arCamera.forward, transform.up));
        z = Mathf.Round(Vector3.Dot(arCamera.forward, transform.forward));

        direction = new Vector3(x, y, z);

        Vector3 dir;

        // Exact key matching works because rounding leaves only whole values.
        if (faces.ContainsKey(new Vector3(x, y, z)))
        {
            faces.TryGetValue(new Vector3(x, y, z), out dir);
            currentDirection = dir;

        }

        if (upDirections.ContainsKey(new Vector3(x, y, z)))
        {
            upDirections.TryGetValue(new Vector3(x, y, z), out dir);
            currentUpDirection = dir;

        }
    }
}
