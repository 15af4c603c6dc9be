/*
 * Marks one face block of the hologram cube with its part type, the block transform that
 * InstructionsParent anchors to, and a list of snake directions per cube rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceBlock : MonoBehaviour
{
    public HoloCubePartType holoCubePartType;
    public Transform block;
    Dictionary<Vector3, Vector3> directions;
    public List<SnakeFaceDirection> snakeFaceDirections;

    public FaceBlock()
    {
        snakeFaceDirections = new List<SnakeFaceDirection>();
       // Maps a rounded view direction to a step of 0.2501 along one axis; it holds the same table
       // as HoloCube.faces.
       directions = new Dictionary<Vector3, Vector3>
        {

        {   new Vector3(-1,0,1), new Vector3(0.2501f,0,0)},
         {new Vector3(1,0,1), new Vector3(-0.2501f,0,0) },
        {new Vector3(0,-1,1),  new Vector3(0,0,0.2501f)}, //top

        {new Vector3(0,1,1),  new Vector3(0,0,-0.2501f)}, //bottom


        };
    }


}
