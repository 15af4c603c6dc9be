/*
 * Turns a cube part's children into block records for the snake grid. CubePart.Setup needs parent
 * assigned first. It finds the LOCATOR and BARRIER children and classifies the part as edge or
 * face from its name. It parses the part's CubePartID and wraps each other direct child in a
 * CubeBlock after snapping its position. CubeBlock records corner and edge status and sets its
 * collider's trigger mode. EdgeID pairs a part ID with direction vectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Snake;

namespace Snake
{
    [System.Serializable]
    public class CubePart
    {
        public string name;
        public Transform parent;
        public bool active;
        public Transform locator;
        public Transform barrier;
        public CubePartType type;
        public CubePartID partID;

        public List<Transform> conductors = new List<Transform>();
        public List<CubeBlock> blocks = new List<CubeBlock>();

        /// <summary>
        /// Absolute local coordinate, after rounding to thousandths, that marks the outer boundary
        /// used for corner detection.
        /// </summary>
        float faceExtent = 0.875f;

        public CubePart()
        {
            
        }

        public void Setup()
        {
            // Includes the parent and inactive descendants at any depth, so disabled or nested
            // LOCATOR and BARRIER objects are still found.
            List<Transform> transforms = parent.GetComponentsInChildren<Transform>(true).ToList();

            name = parent.name;

            locator = transforms.Find(x => x.name == "LOCATOR");
            barrier = transforms.Find(x => x.name == "BARRIER");

            // Any parent name containing EDGE makes an edge part, and edge parts need a BARRIER
            // child for the next lines.
            type = parent.name.Contains("EDGE") ? CubePartType.Edge : CubePartType.Face;

            active = false;

            if (type == CubePartType.Edge)
            {
                barrier.gameObject.SetActive(false);
                // Conductors are matched case-insensitively by name anywhere under the barrier,
                // inactive ones included.
                conductors = barrier.GetComponentsInChildren<Transform>(true).ToList().FindAll(x => x.name.ToLower().Contains("conductor"));
            }

            // Removing EDGES_ lets a name such as EDGES_TopRight parse as TopRight; names that are
            // not members throw.
            partID = (CubePartID)System.Enum.Parse(typeof(CubePartID), name.Replace("EDGES_", string.Empty));

            // Only direct children become blocks, unlike the deep search above.
            foreach (Transform child in parent)
            {
                if (child.name.Contains("LOCATOR") || child.name.Contains("BARRIER")) { }
                else//add cube
                {
                    //round
                    child.localPosition = new Vector3(Mathf.Round(child.localPosition.x * 1000) / 1000, Mathf.Round(child.localPosition.y * 1000) / 1000, Mathf.Round(child.localPosition.z * 1000) / 1000);

                    // A block is a corner when at least two absolute coordinates equal 0.875. For
                    // example, (0.875, -0.875, 0.25) qualifies, while (0.875, 0.25, 0) does not.
                    bool isCorner = Mathf.Round(Mathf.Abs(child.localPosition.x) * 1000) / 1000 == faceExtent && Mathf.Round(Mathf.Abs(child.localPosition.y) * 1000) / 1000 == faceExtent ||
                        Mathf.Round(Mathf.Abs(child.localPosition.x) * 1000) / 1000 == faceExtent && Mathf.Round(Mathf.Abs(child.localPosition.z) * 1000) / 1000 == faceExtent ||
                        Mathf.Round(Mathf.Abs(child.localPosition.y) * 1000) / 1000 == faceExtent && Mathf.Round(Mathf.Abs(child.localPosition.z) * 1000) / 1000 == faceExtent;

                    // Every block of an edge part counts as edge, whatever its position.
                    bool isEdge = type == CubePartType.Edge;

                    // The list is not cleared, so calling Setup twice appends duplicate blocks.
                    blocks.Add(new CubeBlock(child, isCorner, isEdge));
                }
            }
        }
    }

    

    [System.Serializable]
    public class CubeBlock
    {
        public Transform block;
        public bool isCorner;
        public bool isEdge;

        public bool isOccupied;

        public BoxCollider boxCollider;

        /// <summary>
        /// The block needs a BoxCollider. Edge blocks become triggers that report overlaps without
        /// blocking, while face blocks stay solid.
        /// </summary>
        public CubeBlock(Transform blockSent, bool isCornerSent, bool isEdgeSent)
        {
            block = blockSent;
            isCorner = isCornerSent;
            isEdge = isEdgeSent;

            boxCollider = block.GetComponent<BoxCollider>();
            boxCollider.isTrigger = isEdge;
        }
    }

    [System.Serializable]
    public class EdgeID
    {
        public string name;
        public CubePartID edgeID;
        public Vector3[] directions;
    }
}
