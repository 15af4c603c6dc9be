/*
 * Holds the direction-dependent target changers for one warp point.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarpPoint : MonoBehaviour
{
    public List<WarpPointChanger> warpPointChangers = new List<WarpPointChanger>();

}
