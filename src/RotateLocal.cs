/*
 * Each frame, spins its transform by speed degrees around every enabled local axis, so the spin
 * rate depends on the frame rate.
 */
using UnityEngine;

public class RotateLocal : MonoBehaviour
{
    public float speed;

    public bool spinOnXAxis;
    public bool spinOnYAxis;
    public bool spinOnZAxis;

    public bool hasRandomDelay;
    public float minRandomDelay, maxRandomDelay;

    void Update()
    {
        if (spinOnXAxis)
        {
            // With a speed of 2 at 60 fps, this turns 120 degrees per second.
            transform.Rotate(Vector3.right * speed);
        }
        if (spinOnYAxis)
        {
            transform.Rotate(Vector3.up * speed);
        }
        if (spinOnZAxis)
        {
            transform.Rotate(Vector3.forward * speed);
        }
    }
}
