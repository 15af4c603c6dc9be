using UnityEngine;

namespace MelmeRa
{
    /// <summary>
    /// Turns the game toward the player.
    /// </summary>
    public static class CubeOrientation
    {
        static readonly Vector3[] axes = { Vector3.up, Vector3.down, Vector3.right, Vector3.left, Vector3.forward, Vector3.back };

        // The local rotation that turns the root's up (the Front side, where play starts) onto
        // each of the axes above.
        static readonly Vector3[] rotations =
        {
            new Vector3(0, 0, 0), new Vector3(180, 0, 0), new Vector3(0, 0, -90),
            new Vector3(0, 0, 90), new Vector3(90, 0, 0), new Vector3(-90, 0, 0)
        };

        /// <summary>
        /// Points gameRoot's local up along the cube target's local axis nearest the direction from
        /// the target to the camera.
        /// </summary>
        public static void OrientateToCamera(Transform cubeTarget, Transform gameRoot)
        {
            Vector3 toCamera = cubeTarget.InverseTransformDirection(Camera.main.transform.position - cubeTarget.position);
            int nearest = 0;
            for (int i = 1; i < axes.Length; i++)
            {
                if (Vector3.Dot(toCamera, axes[i]) > Vector3.Dot(toCamera, axes[nearest]))
                {
                    nearest = i;
                }
            }
            gameRoot.localRotation = Quaternion.Euler(rotations[nearest]);
        }
    }
}
