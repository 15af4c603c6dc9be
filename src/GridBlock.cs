/*
 * When Setup is called, collects the direct children of gridBlock_Parent into a list. The list is
 * not cleared first.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class GridBlock
{
    public Transform gridBlock_Parent;
    public List<Transform> gridBlock_Blocks = new List<Transform>();
    
    public void Setup()
    {
        
        foreach (Transform t in gridBlock_Parent)
        {
            gridBlock_Blocks.Add(t);
        }
        gridBlock_Blocks.Remove(gridBlock_Parent);
    }

}
