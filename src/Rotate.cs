/*
 * Each frame, rotates the object by speed degrees about each selected local axis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public float speed;

	public bool spinOnXAxis;
	public bool spinOnYAxis;
	public bool spinOnZAxis;

	public bool hasRandomDelay;
	public float minRandomDelay;
	public float maxRandomDelay;

	/// <summary>
	/// The angle is applied per frame, not scaled by time, so the turn rate follows the frame rate.
	/// </summary>
	void Update()
	{
		if (spinOnXAxis)
		{
			this.transform.Rotate(Vector3.right * speed);
		}
		if (spinOnYAxis)
		{
			this.transform.Rotate(Vector3.up * speed);
		}
		if (spinOnZAxis)
		{
			this.transform.Rotate(Vector3.forward * speed);
		}
	}
}
