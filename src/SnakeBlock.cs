/*
 * Pairs a snake segment's moving transform with a separate representation transform.
 */
using UnityEngine;

[System.Serializable]
public class SnakeBlock
{
    public Transform block;
    public Transform representation;
}
