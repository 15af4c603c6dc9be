/*
 * Runs a snake game on the faces and edges of a cube tracked in augmented reality. It builds a
 * grid of blocks on each cube part, steers the snake toward the block nearest to where the main
 * camera is gazing, and advances the snake one block per tick of a coroutine loop. Between ticks,
 * Update recomputes the head's neighbour blocks and the gaze choice. On each tick, GameLoop moves
 * the head, shifts the tail, refreshes which blocks are occupied and starts a growth ripple. Most
 * effects on other objects travel through SystemMessenger, which this component both sends on and
 * listens to through the message interfaces it implements. InitGame relies on the grid size and
 * step length that Setup_MelmeRaGrid stores, and StartGameTrigger then starts the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ARMessages;
using DG.Tweening;
using MelmeRa;
using Messenger;
using SnakeMessages;
using UIMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Snake {
    /// <summary>
    /// Implements the message-target interfaces so that SystemMessenger can route game, AR, setup,
    /// portal, environment and food events to this object. Start registers the game object as a
    /// listener.
    /// </summary>
    public class SnakeMechanics : MonoBehaviour
        , ISnake_GameEvents_MessageTarget
        , IAR_Vuforia_MessageTarget
        , ISnake_SetupEvents_MessageTarget
        , ISnake_Portal_MessageTarget
        , ISnake_Environment_MessageTarget
        , ISnake_Food_MessageTarget {
        #region[Variables - Environment]

        /// <summary>
        /// Each child of this transform is wrapped in a CubePart by SetUp_CubeFaces and by
        /// Setup_MelmeRaGrid, so its children define the contents of cubeParts.
        /// </summary>
        [Header( "Environment" )]
        //parents
        public Transform cubePartsParent;

        /// <summary>
        /// Rebuilt from scratch by both setup methods, and every block search below walks it part
        /// by part.
        /// </summary>
        [SerializeField]
        public List<CubePart> cubeParts = new List<CubePart>();

        //sides and cube collectors
        public CubePart currentCubePart = null;
        /// <summary>
        /// Set by CheckSnakeCameraFaceMatch together with the camera field below it. That search
        /// skips edge parts.
        /// </summary>
        public CubePart currentCubeFaceClosestToSnake = null;
        public CubePart currentCubeFaceClosestToCamera = null;
        /// <summary>
        /// Blocks one step from the head, rebuilt by CubeBlocks_AssignNearestToSnake.
        /// FindNearestToGazeRaycast removes its chosen entry from this list, so after a gaze pass
        /// it no longer holds closestCubeBlock.
        /// </summary>
        public List<CubeBlock> cubeBlocks_NearestToSnake = null;
        /// <summary>
        /// Set by EdgeJump and cleared by MoveSnake once the head's face again matches the face
        /// nearest the camera. While it is set and the faces differ, moves follow lastDirection
        /// instead of the gaze.
        /// </summary>
        private bool edgeJumped = false;
        private Transform lastActiveIndicator = null;

        //blocks
        public CubeBlock closestCubeBlock = null;
        /// <summary>
        /// The runner-up to closestCubeBlock. CubeBlocks_CheckCurrentBlock swaps it in when the
        /// closest block is the one the head last occupied.
        /// </summary>
        public CubeBlock secondCubeBlock = null;
        /// <summary>
        /// The block nearest the head, recomputed every tick by CubeBlocks_AssignLastClosestBlock.
        /// It is the one block painted with highlightMaterial.
        /// </summary>
        public CubeBlock lastOccupied_CubeBlock = null;

        //direction indicators
        public List<Transform> direction_Indicators = new List<Transform>();

        /// <summary>
        /// Holds the previous block minus the new block, which is opposite to the direction of
        /// travel. Subtracting it from the head's position therefore steps the head forward again
        /// along the same line.
        /// </summary>
        public Vector3 lastDirection = Vector3.zero;

        private const float angleDampener = 0.01f;

        private List<Vector3> directions = new List<Vector3> {
            new Vector3( 1, 0, 0 ),
            new Vector3( -1, 0, 0 ),
            new Vector3( 0, 1, 0 ),
            new Vector3( 0, -1, 0 ),
            new Vector3( 0, 0, 1 ),
            new Vector3( 0, 0, -1 )
        };

        /// <summary>
        /// Slack added to the step length when gathering neighbours, so a block exactly one step
        /// away passes the strict less-than test despite float error. For example, a step of 0.5
        /// accepts a block at 0.5, because 0.5 &lt; 0.52.
        /// </summary>
        private float distanceLimiter = 0.02f;
        /// <summary>
        /// A block closer than this to the head counts as the head's own block and is not a
        /// neighbour. EnableConductors also treats two conductors this close as one.
        /// </summary>
        private float minimumDistance = 0.05f;

        //working variables for movement
        private Vector3 target = Vector3.zero;
        /// <summary>
        /// Set once the head reaches the gazed block. While it is set, FindNearestToGazeRaycast
        /// keeps going straight along dir instead of chasing the gaze point.
        /// </summary>
        private bool passedTarget = false;
        /// <summary>
        /// Head position minus the gazed block's position. It is compared by normalised direction
        /// to pick the next block on a straight line.
        /// </summary>
        private Vector3 dir = Vector3.zero;
        /// <summary>
        /// The game object hit by the most recent gaze raycast. It is compared against new hits to
        /// detect when the gaze moves to another object.
        /// </summary>
        private GameObject lastGazed = null;
        private float lastUpdated = -1f;
        #endregion

        #region[Variables - Game]

        //level system
        [Header( "Game" )]
        private List<SnakeLevel> gameLevels = new List<SnakeLevel> {
                new SnakeLevel( "Level 001"
                    , .9f
                    , 3f
                    , false
            , CubePartID.Front ),
                new SnakeLevel( "Level 002"
                    , .76f
                    , 6f
                    , false
                    , CubePartID.Front
                    | CubePartID.FrontTop
                    | CubePartID.Top ),
                new SnakeLevel( "Level 003"
                    , .62f
                    , 9f
                    , true
                    , CubePartID.Front
                    | CubePartID.FrontTop
                    | CubePartID.FrontRight
                    | CubePartID.TopRight
                    | CubePartID.Top
                    | CubePartID.Right ),
                new SnakeLevel( "Level 004"
                    , .5f
                    , 12f
                    , true
                    , CubePartID.Front
                    | CubePartID.FrontTop
                    | CubePartID.FrontBottom
                    | CubePartID.FrontRight
                    | CubePartID.Top
                    | CubePartID.Bottom
                    | CubePartID.Right
                    | CubePartID.BottomRight
                    | CubePartID.TopRight ),
                new SnakeLevel( "Level 005"
                    , .4f
                    , 15f
                    , true
                    , CubePartID.Front
                    | CubePartID.FrontTop
                    | CubePartID.FrontBottom
                    | CubePartID.FrontRight
                    | CubePartID.FrontLeft
                    | CubePartID.Top
                    | CubePartID.Bottom
                    | CubePartID.Right
                    | CubePartID.Left
                    | CubePartID.BottomRight
                    | CubePartID.BottomLeft
                    | CubePartID.TopRight ),
                new SnakeLevel( "Level 006"
                    , .3f
                    , 20f
                    , true
                    , CubePartID.Front
                    | CubePartID.Back
                    | CubePartID.Top
                    | CubePartID.Bottom
                    | CubePartID.Right
                    | CubePartID.Left
                    | CubePartID.FrontTop
                    | CubePartID.FrontBottom
                    | CubePartID.FrontRight
                    | CubePartID.FrontLeft
                    | CubePartID.BackTop
                    | CubePartID.BackBottom
                    | CubePartID.BackRight
                    | CubePartID.BackLeft
                    | CubePartID.TopRight
                    | CubePartID.TopLeft
                    | CubePartID.BottomRight
                    | CubePartID.BottomLeft )
        };

        /// <summary>
        /// Null until the first NextLevel call. Its movementSpeed is the tick interval in seconds,
        /// and its movementAmount is the step length used by every distance test.
        /// </summary>
        public static SnakeLevel gameLevel = null;
        /// <summary>
        /// Stays on the last index once the final level is reached, because SetGameLevel does not
        /// advance past the end of the list.
        /// </summary>
        public static int gameLevelIndex = 0;
        /// <summary>
        /// Guards Update, GameLoop, ScaleSnake, PortalWait and SnakeTrigger. StartGameTrigger sets
        /// it and EndGameTrigger clears it.
        /// </summary>
        public static bool gamePlaying = false;

        //routines
        private Coroutine gameLoop_Routine;
        private Coroutine endGame_Routine;
        #endregion

        #region[Variables - AlignmentBlocks]

        /// <summary>
        /// StartGameTrigger copies the rotation of whichever of these is nearest the AR camera onto
        /// gameEnvironment. GameEnded later restores the identity rotation.
        /// </summary>
        public List<Transform> alignmentBlocks = new List<Transform>();

        #endregion

        #region[Variables - Snake]

        /// <summary>
        /// The Front-face block nearest the local origin, chosen by Setup_Snake as the head's spawn
        /// point.
        /// </summary>
        public Transform startBlock_Snake = null;
        /// <summary>
        /// Limits the recognition particle burst to the first MelmeRaFound call.
        /// </summary>
        private bool initialRecognition = true;
        public ParticleSystem pSys_CubeRecognised;
        public ParticleSystem pSys_SnakeDeath;
        public ParticleSystem pSys_BiteFence;
        public Transform cubeArrowsParent;

        //score
        private const int maxTopScoreCount = 5;
        /// <summary>
        /// Reset by InitGame and raised by one per food eaten. SaveAndShowScores reuses this field
        /// as the value it carries during insertion, so afterwards it holds whatever score was
        /// displaced last.
        /// </summary>
        public static int score = 0;

        //snake scale routine
        Coroutine snakeScale_Routine;

        #endregion

        #region[Variables - Grid]

        [Header( "Grid" )]
        public Transform melmeRa = null;
        public GameObject gridCubePrefab = null;

        /// <summary>
        /// Edge length of the cube in local units, which is divided by the grid width to get the
        /// block size. For example, 2 / 4 = 0.5.
        /// </summary>
        private float melmeRaFullWidth = 2f;
        /// <summary>
        /// The cube's negative boundary on each local axis, used as the starting point for block
        /// centres.
        /// </summary>
        private float melmeRaHalfWidth = -1f;
        public int gridSize = 0;
        /// <summary>
        /// The step length, equal to the block size set by Setup_MelmeRaGrid. Setup_Levels copies
        /// it into every level.
        /// </summary>
        public float movementAmount = 0f;

        public Transform platformParts_Parent = null;
        public List<PlatformPart> platformParts = new List<PlatformPart>();
        /// <summary>
        /// CheckPlatformBlockLocation searches this list for a block at the same position, and
        /// Platform_ChangeColoursSame recolours its entries.
        /// </summary>
        public List<PlatformBlock> platform_Blocks = new List<PlatformBlock>();
        public GameObject platform_BlockPrefab = null;
        /// <summary>
        /// Platform_ChangeColoursFaces draws one colour per platform part without repeats, so the
        /// palette needs at least as many colours as there are platform parts.
        /// </summary>
        public List<Color> platform_Colours = new List<Color>();

        #endregion

        #region[Variables - Portals]

        /// <summary>
        /// The exit portal last chosen by PortalWarpTrigger. InitGame resets it to portalPoint001.
        /// </summary>
        [Header( "Portal" )]
        public Transform portalPoint = null;
        public Transform portalPoint001 = null;
        public Transform portalPoint002 = null;
        /// <summary>
        /// While true, CubeBlocks_UpdateOccupied also marks the blocks under either portal as
        /// occupied. A warp clears it.
        /// </summary>
        public bool portalsEnabled = false;
        /// <summary>
        /// Each wait in PortalWait, both before the portals appear and before they hide, is drawn
        /// between these two bounds in seconds.
        /// </summary>
        private float portalWaitTimeMin = 6f;
        private float portalWaitTimeMax = 12f;
        private float portalWaitTime = 0f;
        /// <summary>
        /// NextLevel starts PortalWait only while this is null, so the portal cycle starts at most
        /// once per game. InitGame clears it for the next game.
        /// </summary>
        private Coroutine portalWait_Routine;

        #endregion
        #region[Variables - Constants]

        /// <summary>
        /// The name Start passes to GameObject.Find to locate gameEnvironment.
        /// </summary>
        const string EnvironmentName = "GameEnvironment";

        #endregion

        #region[Variables - Debug]

        [Header( "Test/Debug" )]

        #endregion
        #region[Variables - AR]

        [Header( "Augmented Reality" )]
        public Transform arCamera = null;

        #endregion

        #region[Variables - SnakeRegion]

        /// <summary>
        /// The head. All movement compares its localPosition with the local positions of blocks,
        /// tail segments and portals, so those results only agree when they share a parent space.
        /// </summary>
        [Header( "Snake" )]
        public Transform snake = null;

        /// <summary>
        /// Body segments, with index 0 behind the head and the last index at the tip. Segments
        /// whose names contain "_Start" survive Setup_Snake.
        /// </summary>
        public List<Transform> snakeTail = new List<Transform>();
        /// <summary>
        /// The first transform under the head, inactive ones included, whose name contains
        /// "HeadAttachment". Start finds it.
        /// </summary>
        public static Transform snake_HeadAttachmentLocator = null;

        /// <summary>
        /// Spare segments are kept under this transform. GrowSnake takes from index 0 of tailPool,
        /// and Setup_TailPool refills the list from this parent's descendants.
        /// </summary>
        public Transform tailPool_Parent = null;
        public List<Transform> tailPool = new List<Transform>();

        public Vector3 directionCalc = Vector3.zero;
        public Vector3 direction;
        List<Vector3> allowedDirections = new List<Vector3>();
        public List<float> directionDistances = new List<float>();
        #endregion

        #region[Variables - MISC]

        /// <summary>
        /// Makes GameLoop seed lastOccupied_CubeBlock from the first tail segment on the first tick
        /// only.
        /// </summary>
        private bool isFirstMove = true;
        #endregion

        /// <summary>
        /// Set in Start. The static helpers read cubeParts through it, so calling them before Start
        /// throws a NullReferenceException.
        /// </summary>
        public static SnakeMechanics _instance = null;

        #region[Variables - Non Looping Audio]

        /// <summary>
        /// SnakeEvent forwards every SnakeEventType to this component to play a sound.
        /// </summary>
        [Header( "Non Looping Audio" )]
        public SnakeAudio snakeAudio = null;

        #endregion

        #region[Variables - Looping Audio]

        [Header( "Looping Audio" )]
        public AudioSource audioSource_Death;

        #endregion

        #region[Variables - Misc]

        /// <summary>
        /// These three materials are assigned by CubeBlock_HighlightLastOccupied: highlight for the
        /// occupied block, edge for edge blocks, normal for the rest.
        /// </summary>
        [Header( "Miscellaneous" )]
        public Material normalMaterial = null;

        public Material edgeMaterial = null;
        public Material highlightMaterial = null;

        #endregion

        #region[Methods - AR]

        /// <summary>
        /// The order matters. The current part comes first, then the neighbour list, then the gaze
        /// choice that consumes that list, and finally the guard against picking the last occupied
        /// block. Update calls this every frame and GameLoop calls it once per tick.
        /// </summary>
        private void CubeBlockMoveTasks() {
            AssignCurrentCubePart();
            CubeBlocks_AssignNearestToSnake();
            CubeBlocks_FindNearestToGaze();
            CubeBlocks_CheckCurrentBlock();
        }
        #endregion

        #region[Methods - Board Operations]

        /// <summary>
        /// Looks only at edge parts whose barrier is active. Every conductor on them is switched
        /// off first, then the first conductor found at each position is set to enable. Conductors
        /// shared by two edges are therefore not doubled, and edges with an inactive barrier keep
        /// their conductors untouched.
        /// </summary>
        private void EnableConductors( bool enable ) {
            List<CubePart> cubePartEdgesActive = new List<CubePart>();
            cubePartEdgesActive.AddRange( cubeParts );
            cubePartEdgesActive.RemoveAll( x => x.type != CubePartType.Edge );
            cubePartEdgesActive.RemoveAll( x => x.barrier.gameObject.activeSelf == false );

            List<Transform> foundConductors = new List<Transform>();

            foreach( CubePart cubePart in cubePartEdgesActive ) {
                foreach( Transform conductor in cubePart.conductors ) {
                    conductor.gameObject.SetActive( false );
                    // Duplicates are found by distance between positions, not by reference,
                    // because two edge parts can each own a conductor at the same corner.
                    bool hasDuplicate = foundConductors.Exists( x => Vector3.Distance( conductor.position, x.position ) < minimumDistance );
                    if( !hasDuplicate ) {
                        foundConductors.Add( conductor );
                    }
                }
            }
            // With enable false this leaves every considered conductor off. With enable true
            // exactly one per position is shown.
            foundConductors.ForEach( x => x.gameObject.SetActive( enable ) );
        }

        /// <summary>
        /// Toggles the barrier of every edge part whether or not the current level uses it.
        /// </summary>
        private void EnableEdgeBarriers( bool enable ) {
            List<CubePart> cubePartEdgesActive = cubeParts.FindAll( x => x.type == CubePartType.Edge );
            cubePartEdgesActive.ForEach( x => x.barrier.gameObject.SetActive( enable ) );
        }

        /// <summary>
        /// Works in two passes. The first finds the smallest distance from the head to any part
        /// locator, edge parts included. Find then returns the first part whose recomputed distance
        /// equals that value exactly, or null when cubeParts is empty.
        /// </summary>
        private void AssignCurrentCubePart() {
            //find closest real cube part to snake
            float distanceToFace = 9999999f;
            //get distances to closest front transforms
            foreach( CubePart cubePart in cubeParts ) {
                float d = Vector3.Distance( cubePart.locator.position, snake.position );
                if( d < distanceToFace ) {
                    distanceToFace = d;
                }
            }
            currentCubePart = cubeParts.Find( x => Vector3.Distance( x.locator.position, snake.position ) == distanceToFace );
        }

        /// <summary>
        /// Takes the minimum distance over non-edge parts only. The final lookup scans the whole
        /// cubeParts list, so on an exact tie the first part in list order is returned.
        /// </summary>
        private CubePart FindClosestCubePartToItem( Transform item ) {
            //find closest real cube part to snake
            float distanceToFace = 9999999f;

            List<CubePart> filteredCubeParts = new List<CubePart>();
            filteredCubeParts.AddRange( cubeParts );
            filteredCubeParts.RemoveAll( x => x.type == CubePartType.Edge );

            //get distances to closest front transforms
            foreach( CubePart cubePart in filteredCubeParts ) {
                float d = Vector3.Distance( cubePart.locator.position, item.position );
                if( d < distanceToFace ) {
                    distanceToFace = d;
                }
            }
            return cubeParts.Find( x => Vector3.Distance( x.locator.position, item.position ) == distanceToFace );
        }

        /// <summary>
        /// Refreshes both currentCubeFace fields as a side effect, which is why callers may run it
        /// several times. It returns true when the head and the AR camera are nearest the same
        /// face.
        /// </summary>
        private bool CheckSnakeCameraFaceMatch() {
            currentCubeFaceClosestToSnake = FindClosestCubePartToItem( snake );
            currentCubeFaceClosestToCamera = FindClosestCubePartToItem( arCamera );
            return currentCubeFaceClosestToSnake == currentCubeFaceClosestToCamera;
        }

        /// <summary>
        /// Scans every block of every part, active or not, by local position. It leaves null when
        /// there are no blocks, then repaints all blocks so the new occupied block shows the
        /// highlight.
        /// </summary>
        private void CubeBlocks_AssignLastClosestBlock() {
            float minDistance = 9999999f;
            lastOccupied_CubeBlock = null;
            foreach( CubePart cubePart in cubeParts ) {
                foreach( CubeBlock block in cubePart.blocks ) {
                    float d = Vector3.Distance( block.block.localPosition, snake.localPosition );
                    if( d < minDistance ) {
                        minDistance = d;
                        lastOccupied_CubeBlock = block;
                    }
                }
            }
            CubeBlock_HighlightLastOccupied();
        }

        /// <summary>
        /// Keeps blocks whose distance from the head lies between minimumDistance and one step plus
        /// distanceLimiter. With a step of 0.5 that is 0.05 to 0.52: orthogonal neighbours pass,
        /// while a diagonal block at about 0.71 does not. It reads gameLevel, so it needs a level
        /// selected.
        /// </summary>
        private void CubeBlocks_AssignNearestToSnake() {
            cubeBlocks_NearestToSnake = new List<CubeBlock>();

            foreach( CubePart cubePart in cubeParts ) {
                foreach( CubeBlock block in cubePart.blocks ) {
                    float d = Vector3.Distance( block.block.localPosition, snake.localPosition );
                    if( d < ( gameLevel.movementAmount + distanceLimiter )
                        && d > minimumDistance ) {
                        cubeBlocks_NearestToSnake.Add( block );
                    }
                }
            }
        }

        /// <summary>
        /// Picks the nearest and second-nearest neighbour to the AR camera by world position,
        /// removing the first from the list. Enumerable.Min throws InvalidOperationException on an
        /// empty sequence, so it needs at least two neighbours.
        /// </summary>
        private void CubeBlocks_FindNearestToCamera() {
            float distanceToFace = cubeBlocks_NearestToSnake.Min( x => Vector3.Distance( x.block.position, arCamera.position ) );
            closestCubeBlock = cubeBlocks_NearestToSnake.Find( x => Vector3.Distance( x.block.position, arCamera.position ) == distanceToFace );
            cubeBlocks_NearestToSnake.Remove( closestCubeBlock );
            distanceToFace = cubeBlocks_NearestToSnake.Min( x => Vector3.Distance( x.block.position, arCamera.position ) );
            secondCubeBlock = cubeBlocks_NearestToSnake.Find( x => Vector3.Distance( x.block.position, arCamera.position ) == distanceToFace );
        }

        /// <summary>
        /// Clears gaze tracking so the next game does not resume a stale direction. EndGameTrigger
        /// calls it.
        /// </summary>
        private void ResetCubeMethods() {
            lastGazed = null;
            dir = Vector3.zero;
            passedTarget = false;
            target = Vector3.zero;
        }

        /// <summary>
        /// Casts up to 1000 units along Camera.main's forward. A hit moves target to the hit point,
        /// while a miss keeps the previous target and passes null so the last gazed object is kept.
        /// </summary>
        private void CubeBlocks_FindNearestToGaze() {
            RaycastHit hit;

            if( Physics.Raycast( Camera.main.transform.position, Camera.main.transform.forward, out hit, 1000f ) ) {
                target = hit.point;
                FindNearestToGazeRaycast( hit.transform.gameObject );
            }
            else {
                FindNearestToGazeRaycast( null );
            }
        }

        //method to track what face is being gazed at to track when the gaze passes/reaches just beyond the cube
        //the nearest to gaze method does not work when the hit point is outside the bounds of the cube face
        public void FindNearestToGazeRaycast( GameObject hit ) {
            // A new hit on a different object than before cancels passedTarget, letting the gaze
            // steer again. A null hit changes nothing here.
            if( hit != null ) {
                //if no last gaze is recorded, assign last gaze
                if( lastGazed == null ) {
                    lastGazed = hit;
                    passedTarget = false;
                }
                else {
                    // Staying on the same object keeps the snake going straight after it has
                    // reached that object.
                    if( passedTarget && hit != lastGazed ) {
                        passedTarget = false;
                    }
                    lastGazed = hit;
                }
            }

            //if not beyond the point
            if( !passedTarget ) {
                //get closest block to gaze hit point
                float distanceToFace = float.MaxValue;
                // Finds the neighbour nearest the gaze point in world space. It is removed from
                // the list before the second search, so secondCubeBlock is always a different
                // block when at least two neighbours exist.
                foreach( CubeBlock block in cubeBlocks_NearestToSnake ) {
                    float d = Vector3.Distance( block.block.position, target );
                    if( d < distanceToFace ) {
                        distanceToFace = d;
                        closestCubeBlock = block;
                    }
                }

                distanceToFace = float.MaxValue;
                // This removal changes the shared neighbour list that CubeBlocks_CheckCurrentBlock
                // and later code see.
                cubeBlocks_NearestToSnake.Remove( closestCubeBlock );

                foreach( CubeBlock block in cubeBlocks_NearestToSnake ) {
                    float d = Vector3.Distance( block.block.position, target );
                    if( d < distanceToFace ) {
                        distanceToFace = d;
                        secondCubeBlock = block;
                    }
                }
                //dis is what the snake is heading towards
                if( closestCubeBlock.block.gameObject == lastGazed ) {
                    dir = snake.localPosition - closestCubeBlock.block.localPosition;
                }
                else if( lastGazed != null && snake.localPosition == lastGazed.transform.localPosition ) {
                    passedTarget = true;
                }
            }
            else {
                // Picks the neighbour whose offset from the head points the same way as dir, which
                // continues the straight line. If none matches, closestCubeBlock keeps its
                // previous value.
                foreach( CubeBlock cube in cubeBlocks_NearestToSnake ) {
                    Vector3 newDir = snake.localPosition - cube.block.localPosition;
                    if( dir.normalized == newDir.normalized ) {
                        lastUpdated = Time.time;
                        closestCubeBlock = cube;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the snake from choosing the block it last occupied. During play that is the block
        /// it just left, so the snake cannot reverse onto its own neck.
        /// </summary>
        private void CubeBlocks_CheckCurrentBlock() {
            if( lastOccupied_CubeBlock == closestCubeBlock ) {
                closestCubeBlock = secondCubeBlock;
            }
        }

        /// <summary>
        /// Called when the head touches an edge block. If that edge's part is active in the current
        /// level, the head jumps onto a face neighbour and keeps moving away from the edge.
        /// Otherwise the game ends with EdgeHit. For example, with the edge block at x = 1.25 and
        /// the chosen neighbour at 0.75, lastDirection becomes 0.5, so the next move lands at 0.25.
        /// </summary>
        private void EdgeJump( Transform trigger ) {
            CubeBlock triggerBlock = FindBlock( trigger );
            CubePart cubePart = cubeParts.Find( x => x.blocks.Contains( triggerBlock ) );
            if( cubePart.active ) {
                // Neighbours use the same distance window as CubeBlocks_AssignNearestToSnake. Edge
                // blocks and the last occupied block are then dropped, and the first remaining
                // block in list order wins. An empty list throws ArgumentOutOfRangeException at
                // the index.
                List<CubeBlock> nearbyCubeBlocks = new List<CubeBlock>();

                //find a nearby cubeblock using movement amount
                foreach( CubePart cubePart_L in cubeParts ) {
                    foreach( CubeBlock block in cubePart_L.blocks ) {
                        float d = Vector3.Distance( block.block.localPosition, snake.localPosition );
                        if( d < ( gameLevel.movementAmount + distanceLimiter )
                            && d > minimumDistance ) {
                            nearbyCubeBlocks.Add( block );
                        }
                    }
                }

                //remove edgeblocks from near by list
                nearbyCubeBlocks.RemoveAll( x => x.isEdge );

                //remove the last one
                nearbyCubeBlocks.Remove( lastOccupied_CubeBlock );

                //set occupied block to the edge of the cube
                lastOccupied_CubeBlock = triggerBlock;

                //jump snake to nearby front facing block
                snake.localPosition = nearbyCubeBlocks[0].block.localPosition;

                //use the jump back as a way to find the next directions
                lastDirection = -( snake.localPosition - lastOccupied_CubeBlock.block.localPosition );

                //jump the snake
                edgeJumped = true;
                // Repaints the highlight for the edge block now recorded as occupied, then
                // re-orients and updates the arrow display for the new face.
                CubeBlock_HighlightLastOccupied();
                CubeArrowManager.instance.ReorientateRootObject();
                CubeArrowManager.instance.ActivateCorrectCubeArrow();
            }
            else {
                // Sent through the messenger so that every game-event listener, this one included,
                // handles the end of the game.
                Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.EndGameTrigger( EndGameType.EdgeHit );
                } );
            }
        }

        /// <summary>
        /// Hides every indicator and then shows the one nearest the block the next move will use.
        /// The first condition reduces to "faces match or no edge jump", and the else-if covers the
        /// remaining case, so exactly one branch runs. This mirrors the branching in MoveSnake.
        /// </summary>
        private void UpdateDirectionIndicator() {
            float minDistance = 0f;
            direction_Indicators.ForEach( x => x.gameObject.SetActive( false ) );

            if( CheckSnakeCameraFaceMatch() //find a direction when there is a valid front facing block
               || ( !CheckSnakeCameraFaceMatch() && !edgeJumped ) ) //find a direction when no valid front facing block exists, and not jumped via edge
            {
                // Enumerable.Min throws if direction_Indicators is empty, and Find returns the
                // first indicator at that distance.
                minDistance = direction_Indicators.Min( x => Vector3.Distance( x.position, closestCubeBlock.block.position ) );
                direction_Indicators.Find( x => Vector3.Distance( x.position, closestCubeBlock.block.position ) == minDistance ).gameObject.SetActive( true );
            }
            else if( !CheckSnakeCameraFaceMatch() && edgeJumped ) //find a direction when the snake has jumped to a visible face of the cube, uses the last direction to find the nearest block incase the snake has jumped to an edge
            {
                // After an edge jump the next block is the one nearest head minus lastDirection,
                // searched over active parts only.
                CubeBlock nextBlock = FindBlockClosestToPoint( snake.localPosition - lastDirection );
                minDistance = direction_Indicators.Min( x => Vector3.Distance( x.position, nextBlock.block.position ) );
                direction_Indicators.Find( x => Vector3.Distance( x.position, nextBlock.block.position ) == minDistance ).gameObject.SetActive( true );
            }
        }

        /// <summary>
        /// Refreshes only active parts, so blocks on inactive parts keep their old flags. A block
        /// counts as occupied when the food, any tail segment or the head lies closer than one
        /// step, which catches the block at distance 0 but not neighbours exactly one step away.
        /// </summary>
        private void CubeBlocks_UpdateOccupied() {
            foreach( CubePart cubePart in GetActiveCubeParts() ) {
                foreach( CubeBlock block in cubePart.blocks ) {
                    //find food
                    float foodD = 9999999f;
                    // Without a food block the distance stays at 9999999, which is never under a
                    // step length.
                    if( FoodPool.foodBlock != null ) {
                        foodD = Vector3.Distance( FoodPool.foodBlock.transform.localPosition, block.block.localPosition );
                    }

                    //find body
                    float tailD = snakeTail.Min( x => Vector3.Distance( x.localPosition, block.block.localPosition ) );

                    //find portal1
                    float portal01D = Vector3.Distance( portalPoint001.localPosition, block.block.localPosition );
                    float portal02D = Vector3.Distance( portalPoint002.localPosition, block.block.localPosition );

                    //find head
                    float headD = Vector3.Distance( snake.localPosition, block.block.localPosition );
                    // snakeTail.Min above throws when the tail is empty, so at least one segment
                    // must exist.
                    block.isOccupied = ( foodD < gameLevel.movementAmount || tailD < gameLevel.movementAmount || headD < gameLevel.movementAmount );

                    // Portals only claim blocks while portalsEnabled is true, so hidden portals at
                    // stale positions do not block cells.
                    if( !block.isOccupied && portalsEnabled ) {
                        //find portals
                        block.isOccupied = ( portal01D < gameLevel.movementAmount || portal02D < gameLevel.movementAmount );
                    }
                }
            }
        }

        /// <summary>
        /// Walks every block without stopping early, so it returns the last match in list order, or
        /// null when the transform is not a block.
        /// </summary>
        private CubeBlock FindBlock( Transform blockToFind ) {
            CubeBlock block = null;
            foreach( CubePart cubePart in cubeParts ) {
                foreach( CubeBlock cubeBlock in cubePart.blocks ) {
                    if( cubeBlock.block == blockToFind ) {
                        block = cubeBlock;
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// Searches active parts only, edges included, and returns null when there are no active
        /// blocks.
        /// </summary>
        private CubeBlock FindBlockClosestToPoint( Vector3 point ) {
            CubeBlock block = null;
            float minDistance = 9999999f;
            foreach( CubePart cubePart in GetActiveCubeParts() ) {
                foreach( CubeBlock cubeBlock in cubePart.blocks ) {
                    float d = Vector3.Distance( cubeBlock.block.localPosition, point );
                    if( d < minDistance ) {
                        minDistance = d;
                        block = cubeBlock;
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// Precedence is highlight, then edge, then normal, so an occupied edge block shows the
        /// highlight.
        /// </summary>
        private void CubeBlock_HighlightLastOccupied() {
            foreach( CubePart cubePart in cubeParts ) {
                foreach( CubeBlock block in cubePart.blocks ) {
                    block.block.GetComponent<Renderer>().material = block == lastOccupied_CubeBlock ? highlightMaterial : block.isEdge ? edgeMaterial : normalMaterial;
                }
            }
        }

        /// <summary>
        /// Reads the static _instance, so it can only be used after Start has run.
        /// </summary>
        public static List<CubePart> GetActiveCubeParts() {
            // FindAll returns a new list, so callers can remove entries without changing cubeParts.
            return _instance.cubeParts.FindAll( x => x.active );
        }

        /// <summary>
        /// The result reflects isOccupied as of the last CubeBlocks_UpdateOccupied call and
        /// includes only non-edge blocks on active parts.
        /// </summary>
        public static List<CubeBlock> GetUnoccupiedFaceBlocks() {
            List<CubePart> cubeParts = GetActiveCubeParts();
            cubeParts.RemoveAll( x => x.type == CubePartType.Edge );
            List<CubeBlock> cubeBlocks = new List<CubeBlock>();
            cubeParts.ForEach( x => cubeBlocks.AddRange( x.blocks ) );
            cubeBlocks.RemoveAll( x => x.isOccupied );
            return cubeBlocks;
        }

        /// <summary>
        /// Compares local positions, so position must be given in the same space as the locators.
        /// Min throws if no active face part exists.
        /// </summary>
        public static CubePart GetClosestCubePart( Vector3 position ) {
            List<CubePart> cubeParts = GetActiveCubeParts();
            cubeParts.RemoveAll( x => x.type == CubePartType.Edge );

            float minDistance = cubeParts.Min( x => Vector3.Distance( x.locator.localPosition, position ) );
            return cubeParts.Find( x => Vector3.Distance( x.locator.localPosition, position ) == minDistance );
        }
        #endregion

        #region[MergeEvent]

        /// <summary>
        /// The order is significant. Parts, pool and levels are rebuilt first. gameLevel is then
        /// cleared so that NextLevel selects the first level and sets which parts are active, and
        /// only then is the snake placed, since its layout reads gameLevel.movementAmount.
        /// </summary>
        public void InitGame() {
            //init some game variables
            isFirstMove = true;
            score = 0;
            Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.OpenMenu( false, SnakeUI.MenuType.GridSetup );
            } );

            // Each game starts with portalPoint001 as the current portal and no portal timer
            // running.
            portalPoint = portalPoint001;
            portalWait_Routine = null;

            SetUp_CubeFaces();

            Setup_TailPool();

            Setup_Levels();

            // A null level makes SetGameLevel pick index 0 instead of advancing.
            gameLevel = null;
            Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.NextLevel();
            } );

            // Setup_Snake uses gameLevel.movementAmount for tail spacing, so it must follow the
            // NextLevel request.
            Setup_Snake();

            //reset the edge barriers
            cubeParts.Where( x => x.type == CubePartType.Edge ).ToList().ForEach( y => y.barrier.gameObject.SetActive( true ) );

            // Food setup is requested only after the snake is placed.
            Messenger.SystemMessenger.Send<ISnake_Food_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.FoodSetup();
            } );

            // Runs after the preceding line has reactivated every edge barrier, so conductors on
            // every edge are considered.
            EnableConductors( true );
            //set the occupied blocks within the cube
            CubeBlocks_UpdateOccupied();
            // Occupancy is computed before the food request, so any listener reading isOccupied
            // sees the snake's starting cells as taken.
            Messenger.SystemMessenger.Send<ISnake_Food_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.SpawnFood();
            } );
        }

        #endregion

        #region[MergeEvent - Game]

        public void StartCountdownTrigger() {
        }

        /// <summary>
        /// gamePlaying must be true before GameLoop starts, because the loop exits at once
        /// otherwise. Seeding lastOccupied from the first tail segment keeps the first move from
        /// turning back onto the body.
        /// </summary>
        public void StartGameTrigger() {
            gamePlaying = true;
            lastOccupied_CubeBlock = FindBlockClosestToPoint( snakeTail[0].localPosition );

            cubeArrowsParent.gameObject.SetActive( false );

            float minDistance = alignmentBlocks.Min( x => Vector3.Distance( arCamera.position, x.position ) );
            // gameEnvironment is assigned in Start. Its rotation is undone in GameEnded.
            gameEnvironment.localEulerAngles = alignmentBlocks.Find( x => Vector3.Distance( arCamera.position, x.position ) == minDistance ).localEulerAngles;

            SnakeAnalytics.ReportGameStart( MergeManager.instance.GetDifficultyString() );

            CubeArrowManager.instance.ReorientateRootObject();

            gameLoop_Routine = StartCoroutine( GameLoop() );
        }

        /// <summary>
        /// Each tick refreshes choices, records the head's current block, turns the head to face
        /// the nearest face, moves, and then updates occupancy. It then waits movementSpeed
        /// seconds. Because lastOccupied is taken before the move, on the next tick it is the block
        /// just left, which CubeBlocks_CheckCurrentBlock refuses.
        /// </summary>
        private IEnumerator GameLoop() {
            CornerCubeManager.instance.Init();
            CornerCubeManager.instance.SetCornerCubeActiveStates( true );

            while( gamePlaying ) {
                if( isFirstMove ) {
                    // Only for the first tick, when no move has yet recorded a previous block.
                    lastOccupied_CubeBlock = FindBlockClosestToPoint( snakeTail[0].localPosition );
                }
                CubeBlockMoveTasks();
                // Overwrites the first-tick seed after CubeBlockMoveTasks has already used it.
                CubeBlocks_AssignLastClosestBlock();
                // The head takes the rotation of the nearest active face's locator.
                snake.localEulerAngles = GetClosestCubePart( snake.localPosition ).locator.localEulerAngles;
                MoveSnake();
                CubeBlocks_UpdateOccupied();

                // A new ripple starts every tick, and the field keeps only the latest routine.
                snakeScale_Routine = StartCoroutine( ScaleSnake() );

                Messenger.SystemMessenger.Send<ISnake_Environment_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.SnakeEvent( SnakeEventType.Move );
                } );
                isFirstMove = false;
                // WaitForSeconds uses scaled time, so setting Time.timeScale to zero in PauseGame
                // freezes the loop.
                yield return new WaitForSeconds( gameLevel.movementSpeed );
            }
        }

        /// <summary>
        /// Snaps each segment to half size and tweens it back to full, going from the tip toward
        /// the head. The whole ripple spans 70% of a tick. For example, a speed of 0.9 with three
        /// tail segments gives 0.9 / 100 × 70 / 4 = 0.1575 s per segment.
        /// </summary>
        private IEnumerator ScaleSnake() {
            if( !gamePlaying ) {
                yield break;
            }

            float tweenSpeed = ( gameLevel.movementSpeed / 100 ) * 70 / ( snakeTail.Count + 1 );
            Vector3 startSize = new Vector3( gameLevel.movementAmount / 2, gameLevel.movementAmount / 2, gameLevel.movementAmount / 2 );
            Vector3 normalSize = new Vector3( gameLevel.movementAmount, gameLevel.movementAmount, gameLevel.movementAmount );

            // Iterates from the last index, the tip, down to index 0 so the ripple travels toward
            // the head, which tweens last without a wait.
            for( int i = snakeTail.Count - 1; i > -1; i-- ) {
                snakeTail[i].localScale = startSize;
                snakeTail[i].DOScale( normalSize, tweenSpeed );
                yield return new WaitForSeconds( tweenSpeed );
            }
            snake.localScale = startSize;
            snake.DOScale( normalSize, tweenSpeed );
        }

        /// <summary>
        /// Stops play before stopping routines, so any loop still running exits. StopAllCoroutines
        /// also ends PortalWait and any ripple. EndGame is started only after that call, so it
        /// survives.
        /// </summary>
        public void EndGameTrigger( EndGameType endGameType ) {
            Debug.Log( "GAME OVER!" );
            ResetCubeMethods();
            gamePlaying = false;

            CubeArrowManager.instance.DeactivateArrows();
            CornerCubeManager.instance.SetCornerCubeActiveStates( false );
            if( gameLoop_Routine != null ) {
                StopCoroutine( gameLoop_Routine );
            }

            if( snakeScale_Routine != null ) {
                StopCoroutine( snakeScale_Routine );
            }

            EnableConductors( false );
            EnableEdgeBarriers( false );
            // This also stops PortalWait, while portalWait_Routine keeps its old value until
            // InitGame clears it.
            StopAllCoroutines();
            Messenger.SystemMessenger.Send<ISnake_Environment_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.SnakeEvent( SnakeEventType.Kill );
            } );
            // Started after StopAllCoroutines so that the death sequence is not cancelled.
            endGame_Routine = StartCoroutine( EndGame() );
        }

        /// <summary>
        /// Kills running tweens first so growth tweens do not fight the shrink. It snapshots tail
        /// positions for the particle path and shrinks segments from the head end 74 ms apart.
        /// GameEnded is broadcast after a final 0.82 s. With three segments the sequence takes
        /// about 0.03 + 3 × 0.074 + 0.82 = 1.072 s.
        /// </summary>
        public IEnumerator EndGame() {
            EmitGameEndParticles();

            // DOKill on the head and on each segment stops their active tweens.
            snake.DOKill();
            snakeTail.ForEach( x => x.DOKill() );
            List<Vector3> pSysPath = new List<Vector3>();
            snakeTail.ForEach( x => pSysPath.Add( x.localPosition ) );
            snake.DOScale( Vector3.zero, .3f );

            // These waits use scaled time, so a pause from lost tracking stretches the sequence.
            yield return new WaitForSeconds( .03f );
            for( int i = 0; i < snakeTail.Count; i++ ) {
                pSys_SnakeDeath.transform.localPosition = pSysPath[i];
                pSys_SnakeDeath.Emit( 50 );
                snakeTail[i].DOScale( 0f, .5f );
                yield return new WaitForSeconds( 74f / 1000f );
                snakeTail[i].localScale = Vector3.zero;
            }
            yield return new WaitForSeconds( .82f );
            // Broadcast rather than called directly, so other game-event listeners also learn that
            // the game has ended.
            Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.GameEnded();
            } );
        }

        public void GameEnded() {
            // Undoes the rotation taken from the alignment blocks in StartGameTrigger.
            gameEnvironment.localRotation = Quaternion.identity;
            SnakeAnalytics.ReportGameEnd( SnakeMechanics.score );
            if( CheckIfHighScore() ) {
                Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.OpenMenu( true, SnakeUI.MenuType.HighScoresKeyboard );
                } );
            }
            else {
                Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.OpenMenu( true, SnakeUI.MenuType.Restart );
                } );
            }
            CubeOrientation.OrientateToCamera( MergeMultiTarget.instance.transform, MergeManager.instance.snakeGameRoot.transform );
            cubeArrowsParent.gameObject.SetActive( true );
        }

        #endregion

        #region[GameFlow]
        /// <summary>
        /// Pauses by zeroing Time.timeScale, which freezes every scaled-time wait in this class.
        /// </summary>
        private void PauseGame( bool pause ) {
            Time.timeScale = pause ? 0f : 1f;
        }

        private void EmitGameEndParticles() {
            pSys_SnakeDeath.transform.localPosition = snake.localPosition;
            pSys_SnakeDeath.transform.localEulerAngles = snake.localEulerAngles;
            pSys_SnakeDeath.Emit( 50 );

            pSys_BiteFence.transform.localPosition = snake.localPosition;
            pSys_BiteFence.transform.localEulerAngles = snake.localEulerAngles;
            pSys_BiteFence.Emit( 50 );
        }

        /// <summary>
        /// Returns true only when the eaten count equals this level's foodCount exactly.
        /// </summary>
        private bool CheckForNextLevel() {
            if( FoodPool.foodEaten == gameLevel.foodCount ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// On the last level, SetGameLevel keeps the same level, so NextLevel re-applies it. Each
        /// part is first made inactive with its barrier raised. It is then activated with its
        /// barrier lowered if its flag is in the level mask. For example, Level 002 activates
        /// FrontTop and drops that edge's barrier, while the FrontRight barrier stays up.
        /// </summary>
        public void NextLevel() {
            SetGameLevel();
            // The portal cycle starts on the first level that has portals and keeps running across
            // later levels.
            if( gameLevel.hasPortals && portalWait_Routine == null ) {
                PortalWaitTrigger();
            }
            foreach( CubePart cubePart in cubeParts ) {
                cubePart.active = false;
                ActivateBarrier( true, cubePart );

                foreach( var id in Enum.GetValues( typeof( CubePartID ) ) ) {
                    // Masking the level flags with one enum value yields the part's own ID only
                    // when that value is the part's flag and it is set.
                    if( ( gameLevel.activeParts & ( CubePartID )id ) == cubePart.partID ) {
                        cubePart.active = true;
                        ActivateBarrier( false, cubePart );
                    }
                }
            }
        }

        /// <summary>
        /// A null level selects index 0. A level not found in the list gives IndexOf -1, which also
        /// selects index 0.
        /// </summary>
        private void SetGameLevel() {
            if( gameLevel != null ) {
                // At the last index no branch runs, so gameLevel and gameLevelIndex stay
                // unchanged.
                int levelIndex = gameLevels.IndexOf( gameLevel );

                if( levelIndex < gameLevels.Count - 1 ) {
                    gameLevel = gameLevels[levelIndex + 1];
                    gameLevelIndex = levelIndex + 1;
                }
            }
            else {
                gameLevel = gameLevels[0];
                gameLevelIndex = 0;
            }
        }

        /// <summary>
        /// Only edge parts have their barrier toggled, so calls for face parts do nothing.
        /// </summary>
        private void ActivateBarrier( bool activate, CubePart cubePart ) {
            if( cubePart.type == CubePartType.Edge ) {
                cubePart.barrier.gameObject.SetActive( activate );
            }
        }

        /// <summary>
        /// Reads a comma-joined string from PlayerPrefs. A missing key yields an empty string and
        /// so an empty list, and RemoveEmptyEntries drops the trailing comma written by
        /// SaveAndShowScores.
        /// </summary>
        private List<string> GetScoreNameList() {
            string scoreNameText = PlayerPrefs.GetString( "Names" );
            return scoreNameText.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries ).ToList();
        }

        /// <summary>
        /// Entries are parsed with int.Parse, which throws FormatException on any non-numeric
        /// entry.
        /// </summary>
        private List<int> GetScoresList() {
            string scoresText = PlayerPrefs.GetString( "Scores" );
            var scoresTextList = scoresText.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries ).ToList();
            List<int> scores = new List<int>();
            // The list order matches the names list index by index.
            scoresTextList.ForEach( x => scores.Add( int.Parse( x ) ) );
            return scores;
        }

        /// <summary>
        /// With fewer than maxTopScoreCount saved scores any score qualifies, even zero. Otherwise
        /// the score must strictly beat the fifth entry. For example, with saved scores 9, 7, 5, 4,
        /// 2, a score of 3 qualifies and 2 does not.
        /// </summary>
        public bool CheckIfHighScore() {
            bool isHighscore = false;

            List<int> scores = GetScoresList();

            if( scores.Count < maxTopScoreCount )
                isHighscore = true;

            // Relies on the list being sorted high to low, which SaveAndShowScores maintains.
            if( scores.Count >= maxTopScoreCount && score > scores[maxTopScoreCount - 1] )
                isHighscore = true;

            return isHighscore;
        }

        /// <summary>
        /// Inserts the current score into a high-to-low list, carrying each displaced entry further
        /// down. For example, saved 9, 5, 2 and a new 6 give 9, 6, 5 with 2 carried, and 2 is
        /// appended because fewer than five remain. A tie places the new score above the equal old
        /// one.
        /// </summary>
        public void SaveAndShowScores() {
            string currentName = PlayerPrefs.GetString( "PlayerName" );

            List<string> scoreNames = GetScoreNameList();
            List<int> scores = GetScoresList();

            Console.WriteLine( "Adding new Score : " + currentName + " : " + score );
            // An empty list skips the loop, because the comparison needs existing entries.
            if( scores.Count == 0 ) {
                scores.Add( score );
                scoreNames.Add( currentName );
            }
            else {
                // Only the first maxTopScoreCount slots are considered, so a full list drops
                // whatever is carried out of the last slot.
                for( int i = 0; i < maxTopScoreCount; i++ ) {
                    if( i < scores.Count && score >= scores[i] ) {
                        string swap_Name = scoreNames[i];
                        int swap_Score = scores[i];
                        scoreNames[i] = currentName;
                        scores[i] = score;

                        currentName = swap_Name;
                        // The displaced name and score become the values carried into the next
                        // slots.
                        score = swap_Score;
                    }
                }

                // The list grows only while below the maximum, keeping at most five entries.
                if( scores.Count < maxTopScoreCount ) {
                    scoreNames.Add( currentName );
                    scores.Add( score );
                }
            }

            // Each entry ends with a comma, and the readers discard the empty piece after the last
            // one.
            string scoreText = String.Empty;
            scores.ForEach( x => scoreText += x + "," );

            string nameText = String.Empty;
            scoreNames.ForEach( x => nameText += x + "," );

            PlayerPrefs.SetString( "Scores", scoreText );
            PlayerPrefs.SetString( "Names", nameText );
            Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.OpenMenu( true, SnakeUI.MenuType.HighScores );
            } );
        }

        /// <summary>
        /// Every level shares the grid geometry set by Setup_MelmeRaGrid, so this must follow that
        /// method.
        /// </summary>
        private void Setup_Levels() {
            gameLevels.ForEach( x => x.gridSize = gridSize );
            gameLevels.ForEach( x => x.movementAmount = movementAmount );
        }

        /// <summary>
        /// Puts segments back into the pool only when the tail holds more than three, keeping those
        /// named "_Start" as the starting body. It then places the head on the Front face and lays
        /// the remaining segments in a line one step apart.
        /// </summary>
        private void Setup_Snake() {
            Vector3 snakeScale = new Vector3( movementAmount, movementAmount, movementAmount );
            //move all tails into the tailPool and start creating the snake anew

            List<Transform> tailsToSort = new List<Transform>();
            tailsToSort.AddRange( snakeTail );
            // Pooled segments are reparented under tailPool_Parent at the local origin.
            if( tailsToSort.Count > 3 ) {
                tailsToSort.RemoveAll( x => x.name.Contains( "_Start" ) );
                tailsToSort.ForEach( x => x.SetParent( tailPool_Parent ) );
                tailsToSort.ForEach( x => x.localPosition = Vector3.zero );
                tailPool.AddRange( tailsToSort );
            }

            snakeTail.RemoveAll( x => !x.name.Contains( "_Start" ) );

            // Uses the Front-face block nearest the local origin. With an even grid, four blocks
            // tie and Find takes the first in list order.
            float minDistance = cubeParts.Find( x => x.partID == CubePartID.Front ).blocks.Min( y => Vector3.Distance( y.block.localPosition, Vector3.zero ) );
            startBlock_Snake = cubeParts.Find( x => x.partID == CubePartID.Front ).blocks.Find( y => Vector3.Distance( y.block.localPosition, Vector3.zero ) == minDistance ).block;

            snake.localPosition = startBlock_Snake.localPosition;
            snake.localScale = snakeScale;

            // Each segment sits one step further along -x. For example, a head at x = 0.25 with a
            // step of 0.5 puts three segments at -0.25, -0.75 and -1.25.
            for( int i = 0; i < snakeTail.Count; i++ ) {
                Vector3 localPosition = new Vector3( snake.localPosition.x - ( ( i + 1 ) * gameLevel.movementAmount ), snake.localPosition.y, snake.localPosition.z );
                snakeTail[i].localPosition = localPosition;
                snakeTail[i].localScale = snakeScale;
            }
            // Pooled segments are pre-scaled so they match when GrowSnake brings them in.
            tailPool.ForEach( x => x.localScale = snakeScale );
        }
        #endregion

        #region[MelmeRa Events]

        /// <summary>
        /// Resumes time on every recognition but emits the recognition burst only the first time.
        /// </summary>
        public void MelmeRaFound() {
            if( initialRecognition ) {
                initialRecognition = false;
                pSys_CubeRecognised.Emit( 300 );
            }
            PauseGame( false );
        }

        /// <summary>
        /// Freezes scaled time while the tracked target is lost.
        /// </summary>
        public void MelmeRaLost() {
            PauseGame( true );
        }

        #endregion

        #region[Board/Grid]
        /// <summary>
        /// Rebuilds the cube blocks and platform blocks for an N by N grid, stores gridSize and
        /// movementAmount, and announces completion. Faces get N by N blocks and edges get N
        /// blocks.
        /// </summary>
        public void Setup_MelmeRaGrid( int gridWidthHeight ) {
            cubeParts = new List<CubePart>();
            // Destroys the previous platform blocks before the platform parts are recreated.
            platformParts.ForEach( y => y.blocks.ForEach( x => Destroy( x.block.gameObject ) ) );
            platform_Blocks = new List<PlatformBlock>();
            platformParts.Clear();

            foreach( Transform platformParent in platformParts_Parent ) {
                PlatformPart platformPart = new PlatformPart();
                platformPart.parent = platformParent;
                platformPart.Setup();
                platformParts.Add( platformPart );
            }

            // For N = 4 the block size is 0.5, the half size 0.25 and the step 1.25. Block centres
            // therefore sit half a block outside the surface at 1, so the blocks rest on the cube.
            float blockSize = melmeRaFullWidth / gridWidthHeight;
            float blockSizeHalf = blockSize / 2;
            float blockSizeStep = blockSizeHalf * ( gridWidthHeight + 1 );

            //this creates an offset from the face to allow for the cube placement to be extended
            float blockSizeOffset = blockSize - ( blockSize / 10 );
            // These become the geometry that Setup_Levels later copies into every level.
            gridSize = gridWidthHeight;
            movementAmount = blockSize;

            //seed the new grid
            Vector3 blockScale = new Vector3( blockSize, blockSize, blockSize );

            List<GameObject> gridBlocksToDestroy = new List<GameObject>();
            // Each child of cubePartsParent is cleared of generated blocks and wrapped in a new
            // CubePart.
            foreach( Transform cubeFace in cubePartsParent ) {
                // do not destory the first or last object of the cube hierarchy (locator and barrier objects)
                foreach( Transform foundChild in cubeFace ) {
                    // Only children whose names contain neither LOCATOR nor BARRIER are destroyed,
                    // so locators and barriers survive a rebuild.
                    if( foundChild.name.Contains( "LOCATOR" ) == false && foundChild.name.Contains( "BARRIER" ) == false ) {
                        gridBlocksToDestroy.Add( foundChild.gameObject );
                    }
                }
                // Object.Destroy is deferred to the end of the frame, so the old children still
                // exist while the rest of this method runs.
                gridBlocksToDestroy.ForEach( x => Destroy( x ) );

                CubePart part = new CubePart();
                part.parent = cubeFace;
                part.Setup();
                cubeParts.Add( part );
            }

            // Face parts get a square of blocks. Edge parts get a single row along their length.
            foreach( CubePart cubePart in cubeParts ) {
                if( cubePart.type == CubePartType.Face ) {
                    //cube face directions

                    bool zPlus = cubePart.locator.localPosition.z == 1;
                    // Like zPlus above, these compare exactly, so a face locator must sit at
                    // exactly plus or minus 1 on its axis to be recognised.
                    bool zMinus = cubePart.locator.localPosition.z == -1;
                    bool yPlus = cubePart.locator.localPosition.y == 1;
                    bool yMinus = cubePart.locator.localPosition.y == -1;
                    bool xPlus = cubePart.locator.localPosition.x == 1;
                    bool xMinus = cubePart.locator.localPosition.x == -1;

                    // For N = 4, x = 1 and y = 2 give in-plane centres of -0.75 + 0.5 = -0.25 and
                    // -0.75 + 1.0 = 0.25.
                    for( int x = 0; x < gridWidthHeight; x++ ) {
                        for( int y = 0; y < gridWidthHeight; y++ ) {
                            //create the blocks that fill the cube face
                            GameObject cubeBlock = GameObject.Instantiate( gridCubePrefab, Vector3.zero, Quaternion.identity );
                            cubeBlock.transform.SetParent( cubePart.parent );
                            cubeBlock.transform.localEulerAngles = Vector3.zero;
                            cubeBlock.transform.localScale = blockScale;
                            // melmeRaHalfWidth is -1, so the first centre sits at -1 + half a
                            // cell. With 4 cells the centres fall at -0.75, -0.25, 0.25 and 0.75.
                            float blockCentroidOffset = melmeRaHalfWidth + blockSizeHalf;

                            // A matching platform block is made for every face cell, parented
                            // under the platform root.
                            GameObject platformBlock = GameObject.Instantiate( platform_BlockPrefab, Vector3.zero, Quaternion.identity );
                            platformBlock.transform.SetParent( platformParts_Parent );
                            platformBlock.transform.localEulerAngles = Vector3.zero;
                            // Platform blocks are 1/1.1 of the cube block size.
                            platformBlock.transform.localScale = cubeBlock.transform.localScale / 1.1f;
                            platformBlock.name = "PlatformCube";

                            Vector3 locationPos = Vector3.zero;
                            Vector3 platformLocationPos = Vector3.zero;

                            // The two face axes in the first pair place the depth on z or y. The x
                            // test below is a separate if, so a locator at plus or minus 1 on x
                            // overrides these branches.
                            if( zPlus || zMinus ) {
                                float depthOffset = cubePart.locator.localPosition.z < 0 ? -blockSizeStep : blockSizeStep;
                                locationPos = new Vector3( blockCentroidOffset + x * blockSize, blockCentroidOffset + y * blockSize, depthOffset );
                                // The platform is pulled inward by 90% of a block. For N = 4, a +z
                                // face at 1.25 puts its platform at 1.25 - 0.45 = 0.8.
                                platformLocationPos = new Vector3( blockCentroidOffset + x * blockSize, blockCentroidOffset + y * blockSize, depthOffset + ( zMinus ? blockSizeOffset : -blockSizeOffset ) );
                            }
                            else if( yPlus || yMinus ) {
                                float depthOffset = cubePart.locator.localPosition.y < 0 ? -blockSizeStep : blockSizeStep;
                                locationPos = new Vector3( blockCentroidOffset + x * blockSize, depthOffset, blockCentroidOffset + y * blockSize );
                                platformLocationPos = new Vector3( blockCentroidOffset + x * blockSize, depthOffset + ( yMinus ? blockSizeOffset : -blockSizeOffset ), blockCentroidOffset + y * blockSize );
                            }
                            // An x-facing face uses x as depth and maps the loop indices to y and
                            // z.
                            if( xPlus || xMinus ) {
                                float depthOffset = cubePart.locator.localPosition.x < 0 ? -blockSizeStep : blockSizeStep;
                                locationPos = new Vector3( depthOffset, blockCentroidOffset + x * blockSize, blockCentroidOffset + y * blockSize );
                                platformLocationPos = new Vector3( depthOffset + ( xMinus ? blockSizeOffset : -blockSizeOffset ), blockCentroidOffset + x * blockSize, blockCentroidOffset + y * blockSize );
                            }
                            //setup the mesh block
                            cubeBlock.transform.localPosition = locationPos;

                            // The loop indices are appended after "00", so the names encode a
                            // 1-based row and column.
                            cubeBlock.name = "CubeBlock_Row00" + ( x + 1 ) + "_Column00" + ( y + 1 );

                            //setup the platform block
                            platformBlock.transform.localPosition = platformLocationPos;
                            // A platform block is attached to its part only when no listed block
                            // already holds that position. The PlatformPart is matched by the
                            // face's partID.
                            if( !CheckPlatformBlockLocation( platformBlock.transform ) ) {
                                PlatformBlock pFBlock = new PlatformBlock( platformBlock.transform, platformBlock.GetComponent<MeshRenderer>() );
                                PlatformPart platformPart = platformParts.Find( z => z.partID == cubePart.partID );
                                pFBlock.block.SetParent( platformPart.parent );
                                platformPart.blocks.Add( pFBlock );
                            }
                        }
                    }
                }
                else if( cubePart.type == CubePartType.Edge ) {
                    // Edge orientation comes from substrings of the enum name, so edge IDs must
                    // spell their sides with these words.
                    bool isRight = cubePart.partID.ToString().Contains( "Right" ); //+++
                    bool isFront = cubePart.partID.ToString().Contains( "Front" ); //-++
                    bool isTop = cubePart.partID.ToString().Contains( "Top" );     //+-+
                    bool isLeft = cubePart.partID.ToString().Contains( "Left" );   //--+
                    bool isBack = cubePart.partID.ToString().Contains( "Back" );   //+-- ---
                    bool isBottom = cubePart.partID.ToString().Contains( "Bottom" );
                    float x_Depth_Offset = 0;
                    float y_Depth_Offset = 0;
                    float z_Depth_Offset = 0;

                    // Right sets the x offset, Front the y offset and Top the z offset, each on
                    // the positive side when present and negative otherwise.
                    x_Depth_Offset = isRight ? blockSizeStep : -blockSizeStep;
                    y_Depth_Offset = isFront ? blockSizeStep : -blockSizeStep;
                    z_Depth_Offset = isTop ? blockSizeStep : -blockSizeStep;

                    // Blocks run along the remaining axis starting one block past the negative
                    // offset. For N = 4 they fall at -1.25 + (x + 1) × 0.5, giving -0.75, -0.25,
                    // 0.25 and 0.75.
                    for( int x = 0; x < gridWidthHeight; x++ ) {
                        //create the blocks that fill the cube face
                        GameObject cubeEdgeBlock = GameObject.Instantiate( gridCubePrefab, Vector3.zero, Quaternion.identity );
                        // The block is reparented to the part's parent before its local position
                        // is set, so locationPos is in the parent's space.
                        cubeEdgeBlock.transform.SetParent( cubePart.locator );
                        cubeEdgeBlock.transform.localEulerAngles = Vector3.zero;
                        cubeEdgeBlock.transform.localPosition = Vector3.zero;
                        cubeEdgeBlock.transform.localScale = blockScale;
                        Vector3 locationPos = Vector3.zero;

                        //down/up and left/right set
                        if( ( isBottom || isTop ) && ( isLeft || isRight ) ) {
                            // Edges naming a top or bottom side with a left or right side run
                            // along y.
                            locationPos = new Vector3( x_Depth_Offset, y_Depth_Offset + ( ( x + 1 ) * blockSize ), z_Depth_Offset );
                        }
                        //back/front and left/right set
                        else if( ( isBack || isFront ) && ( isLeft || isRight ) ) {
                            locationPos = new Vector3( x_Depth_Offset, y_Depth_Offset, z_Depth_Offset + ( ( x + 1 ) * blockSize ) );
                        }
                        else {
                            locationPos = new Vector3( x_Depth_Offset + ( ( x + 1 ) * blockSize ), y_Depth_Offset, z_Depth_Offset );
                        }

                        //setup the mesh block
                        cubeEdgeBlock.transform.SetParent( cubePart.parent );
                        // Assigned after reparenting, which makes it final in the parent's space.
                        cubeEdgeBlock.transform.localPosition = locationPos;
                        // The name must contain "EdgeBlock", because SnakeTrigger routes a
                        // lower-case match on "edgeblock" to EdgeJump.
                        cubeEdgeBlock.name = "CubeEdgeBlock_00" + x;
                    }
                }
            }

            // Sent through the messenger, so this object's own empty handler and any other setup
            // listeners receive it.
            Messenger.SystemMessenger.Send<ISnake_SetupEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                x.MelmeRaGrid_SetupComplete();
            } );
        }

        /// <summary>
        /// Uses Unity's Vector3 equality, which treats vectors within a tiny tolerance as equal.
        /// </summary>
        private bool CheckPlatformBlockLocation( Transform platformBlock ) {
            return platform_Blocks.Exists( x => x.block.localPosition == platformBlock.localPosition );
        }

        public void MelmeRaGrid_SetupComplete() {
        }

        /// <summary>
        /// Writing through sharedMaterial changes the material for every renderer that shares it,
        /// so blocks sharing one material end up with the last colour drawn.
        /// </summary>
        private void Platform_ChangeColoursSame() {
            platform_Blocks.ForEach( x => x.renderer.sharedMaterial.color = platform_Colours[UnityEngine.Random.Range( 0, platform_Colours.Count )] );
        }

        /// <summary>
        /// Gives each platform part a different colour, removing each used colour from the working
        /// list. More parts than colours leaves the list empty, and indexing it then throws.
        /// </summary>
        private void Platform_ChangeColoursFaces() {
            List<Color> coloursToUse = new List<Color>();
            coloursToUse.AddRange( platform_Colours );
            foreach( PlatformPart platformPart in platformParts ) {
                // Integer Random.Range excludes its upper bound, so the index is always within the
                // current list.
                int index = UnityEngine.Random.Range( 0, coloursToUse.Count );
                Color newColor = coloursToUse[index];
                platformPart.blocks.ForEach( x => x.renderer.material.color = newColor );
                coloursToUse.RemoveAt( index );
            }
        }

        private void Platform_IncreaseIntensity( float intensityDivider ) {
            platformParts.ForEach( x => x.blocks.ForEach( y => y.TweenEmission( intensityDivider ) ) );
        }

        #endregion

        #region[Portal Events]

        /// <summary>
        /// The exit is the other portal. The head jumps there, both portals hide, and
        /// portalsEnabled is cleared so their blocks free up at the next occupancy refresh.
        /// </summary>
        public void PortalWarpTrigger( Transform portalTrigger ) {
            portalPoint = GetPortal( portalTrigger );
            snake.localPosition = portalPoint.localPosition;
            PortalsSetActive( false );
            portalsEnabled = false;
        }

        private void PortalWaitTrigger() {
            portalWait_Routine = StartCoroutine( PortalWait() );
        }

        /// <summary>
        /// Repeats a cycle of waiting, showing portals, waiting and hiding them. gamePlaying is
        /// checked only between cycles. Hiding leaves portalsEnabled unchanged, since only a warp
        /// clears it.
        /// </summary>
        private IEnumerator PortalWait() {
            while( gamePlaying ) {
                // Float Random.Range can return any value between 6 and 12 seconds.
                portalWaitTime = UnityEngine.Random.Range( portalWaitTimeMin, portalWaitTimeMax );
                yield return new WaitForSeconds( portalWaitTime );
                PortalsEnable();
                portalWaitTime = UnityEngine.Random.Range( portalWaitTimeMin, portalWaitTimeMax );
                yield return new WaitForSeconds( portalWaitTime );
                PortalsSetActive( false );
            }
        }

        public void PortalsEnable() {
            PortalsSetPosition();
            PortalsSetActive( true );
            portalsEnabled = true;
        }

        /// <summary>
        /// Both portals draw from one list, and PortalSetup removes each chosen block, so the two
        /// portals never share a block.
        /// </summary>
        private void PortalsSetPosition() {
            List<CubeBlock> cubeBlocks = GetUnoccupiedFaceBlocks();
            PortalSetup( cubeBlocks, portalPoint001 );
            PortalSetup( cubeBlocks, portalPoint002 );
        }

        /// <summary>
        /// Marks the chosen block occupied and removes it from the list. An empty list gives index
        /// 0, which throws when indexed.
        /// </summary>
        private void PortalSetup( List<CubeBlock> cubeBlocks, Transform portalPoint ) {
            // Integer Random.Range excludes its upper bound, so the index is valid whenever the
            // list is not empty.
            int randomIndex = UnityEngine.Random.Range( 0, cubeBlocks.Count );
            Vector3 setPosition = cubeBlocks[randomIndex].block.localPosition;
            cubeBlocks[randomIndex].isOccupied = true;
            portalPoint.localPosition = setPosition;
            Debug.Log( "Block Name for Portal:  " + cubeBlocks[randomIndex].block.name );
            Debug.Log( "Block Occupied for Portal:  " + cubeBlocks[randomIndex].isOccupied );
            cubeBlocks.RemoveAt( randomIndex );
        }

        private void PortalsSetActive( bool activate ) {
            portalPoint001.gameObject.SetActive( activate );
            portalPoint002.gameObject.SetActive( activate );
        }

        /// <summary>
        /// Anything other than portalPoint001 maps to portalPoint001, so a trigger on portal two
        /// exits at portal one.
        /// </summary>
        public Transform GetPortal( Transform portalTrigger ) {
            return portalTrigger == portalPoint001 ? portalPoint002 : portalPoint001;
        }
        #endregion

        #region[MonoBehaviour]

        /// <summary>
        /// Sets the static instance before anything else uses it. GameObject.Find returns null when
        /// no object has that name, which makes the .transform access throw.
        /// </summary>
        void Start() {
            _instance = this;
            // Searches inactive children too, because of the true argument.
            snake_HeadAttachmentLocator = snake.GetComponentsInChildren<Transform>( true ).ToList().Find( x => x.name.Contains( "HeadAttachment" ) );
            // Shared statically so that other components can parent segments and read the board.
            gameEnvironment = GameObject.Find( EnvironmentName ).transform;
            Messenger.SystemMessenger.AddListener( gameObject );

            AssignCurrentCubePart();
        }

        public static Transform gameEnvironment = null;

        /// <summary>
        /// While playing, recomputes the gaze choice and indicator every frame, so the next move
        /// follows the gaze between ticks.
        /// </summary>
        void Update() {
            if( gamePlaying ) {
                CubeBlockMoveTasks();
                UpdateDirectionIndicator();
                CubeArrowManager.instance.ActivateCorrectCubeArrow();
            }
            if( Input.GetKeyDown( KeyCode.I ) ) {
                Platform_IncreaseIntensity( UnityEngine.Random.Range( 1, 20 ) );
            }

            // Keeps this object at the tracked target's world position every frame, whether or not
            // a game is running.
            this.transform.position = MergeMultiTarget.instance.transform.position;
        }

        /// <summary>
        /// Uses the same branch choice as UpdateDirectionIndicator, then moves only one tail
        /// segment. For example, a tail of A, B, C becomes C, A, B, with C placed where the head
        /// was.
        /// </summary>
        private void MoveSnake() {
            Vector3 prevSnakePosition = snake.localPosition;
            if( CheckSnakeCameraFaceMatch() //find a direction when there is a valid front facing block
               || ( !CheckSnakeCameraFaceMatch() && !edgeJumped ) ) //find a direction when no valid front facing block exists, and not jumped via edge
            {
                // Gaze mode places the head on the chosen neighbour.
                snake.localPosition = closestCubeBlock.block.localPosition;
            }
            else if( !CheckSnakeCameraFaceMatch() && edgeJumped ) //find a direction when the snake has jumped to a visible face of the cube, uses the last direction to find the nearest block incase the snake has jumped to an edge
            {
                // After an edge jump, and while the faces differ, the head keeps stepping in the
                // stored direction.
                snake.localPosition = snake.localPosition - lastDirection;
            }
            //tail
            if( snakeTail.Count > 0 ) {
                // The tip moves to the old head position, is inserted at the front and its old
                // slot is removed.
                snakeTail.Last().localPosition = prevSnakePosition;
                snakeTail.Insert( 0, snakeTail.Last() );
                snakeTail.RemoveAt( snakeTail.Count - 1 );
            }

            // The face test now uses the head's new position. lastDirection only updates when the
            // head is on the camera-facing face.
            if( CheckSnakeCameraFaceMatch() ) {
                lastDirection = lastOccupied_CubeBlock.block.localPosition - closestCubeBlock.block.localPosition;
            }

            // Ends edge-jump mode once the head is back on the face nearest the camera.
            if( edgeJumped && CheckSnakeCameraFaceMatch() ) {
                edgeJumped = false;
            }
        }

        #endregion

        #region[interfaces]

        public void SpawnFood() {
        }

        public void EatFood() {
        }

        /// <summary>
        /// Growth and scoring happen before the level check, and the check compares
        /// FoodPool.foodEaten with the level's foodCount.
        /// </summary>
        public void FoodEaten() {
            GrowSnake();
            IncreaseScore();
            // Advances via the messenger and plays the level sound through the environment event.
            if( CheckForNextLevel() ) {
                Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.NextLevel();
                } );
                Messenger.SystemMessenger.Send<ISnake_Environment_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                    x.SnakeEvent( SnakeEventType.Level );
                } );
            }
            // CornerCubeManager re-checks its cubes after every meal.
            CornerCubeManager.instance.CheckCubeActiveStates();
        }

        /// <summary>
        /// Takes the first pooled segment and places it on the tip's position. An empty pool throws
        /// at the index.
        /// </summary>
        private void GrowSnake() {
            Transform newTailSegment = tailPool[0];
            newTailSegment.SetParent( gameEnvironment );
            newTailSegment.localEulerAngles = Vector3.zero;
            newTailSegment.localPosition = snakeTail[snakeTail.Count - 1].localPosition;
            tailPool.RemoveAt( 0 );

            // Inserted before the last element, so the old tip is the one recycled to the front on
            // the next move and the new segment becomes the tip.
            snakeTail.Insert( snakeTail.Count - 1, newTailSegment );
        }

        public void FoodSetup() {
        }

        /// <summary>
        /// One point per food eaten.
        /// </summary>
        private void IncreaseScore() {
            score += 1;
        }

        /// <summary>
        /// Ignored unless a game is running. Names are matched case-insensitively in the order
        /// edgeblock, tail, food, portal, and the first match wins.
        /// </summary>
        public void SnakeTrigger( Transform trigger ) {
            if( gamePlaying ) {
                // Face block names start "CubeBlock_" and do not contain "edgeblock", so only edge
                // blocks reach EdgeJump.
                if( trigger.name.ToLower().Contains( "edgeblock" ) ) {
                    EdgeJump( trigger );
                }
                else if( trigger.name.ToLower().Contains( "tail" ) ) {
                    Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                        x.EndGameTrigger( EndGameType.TailBite );
                    } );
                }
                else if( trigger.name.ToLower().Contains( "food" ) ) {
                    Messenger.SystemMessenger.Send<ISnake_Food_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                        x.EatFood();
                    } );
                    Messenger.SystemMessenger.Send<ISnake_Environment_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                        x.SnakeEvent( SnakeEventType.Eat );
                    } );
                }
                else if( trigger.name.ToLower().Contains( "portal" ) ) {
                    Messenger.SystemMessenger.Send<ISnake_Portal_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                        x.PortalWarpTrigger( trigger );
                    } );
                    Messenger.SystemMessenger.Send<ISnake_Environment_MessageTarget>( new BaseEventData( EventSystem.current ), ( x, y ) => {
                        x.SnakeEvent( SnakeEventType.Warp );
                    } );
                }
            }
        }

        /// <summary>
        /// Plays the audio for the event type.
        /// </summary>
        public void SnakeEvent( SnakeEventType snakeEventType ) {
            snakeAudio.PlayAudio( snakeEventType );
        }
        #endregion

        #region[SETUP]

        /// <summary>
        /// Creates fresh CubePart objects, so fields such as currentCubePart keep pointing at the
        /// previous instances until they are recomputed.
        /// </summary>
        private void SetUp_CubeFaces() {
            cubeParts.Clear();
            foreach( Transform cubeParent in cubePartsParent ) {
                CubePart cubePart = new CubePart();
                cubePart.parent = cubeParent;
                cubePart.Setup();
                cubeParts.Add( cubePart );
            }
        }

        /// <summary>
        /// GetComponentsInChildren with true returns the parent itself and all descendants,
        /// inactive ones included.
        /// </summary>
        private void Setup_TailPool() {
            tailPool = tailPool_Parent.GetComponentsInChildren<Transform>( true ).ToList();
            // Removing the parent leaves only its descendants in the pool.
            tailPool.Remove( tailPool_Parent );
        }
        #endregion
    }
}
