/*
 * Serializable settings for one level: movement, grid size, food count, portals, and the active
 * cube parts as a CubePartID flag set.
 */
using System;
using UnityEngine;
using Snake;

namespace Snake
{
    [System.Serializable]
    public class SnakeLevel
    {
        public string name;

        public float movementAmount;
        public float movementSpeed;

        public int gridSize;

        public float foodCount;
        public bool hasPortals;

        [SerializeField]
        public CubePartID activeParts;

        /// <summary>
        /// movementAmount and gridSize keep their default of zero. activeParts may combine flags,
        /// for example Top | Front.
        /// </summary>
        public SnakeLevel(string _name, float _movementSpeed, float _foodCount, bool _hasPortals, CubePartID _activeParts)
        {
            name = _name;
            movementSpeed = _movementSpeed;
            foodCount = _foodCount;
            hasPortals = _hasPortals;
            activeParts = _activeParts;
        }
    }
}
