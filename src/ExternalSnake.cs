/*
 * Runs a snake game on the outside of a cube in an AR scene. StartGame fills the tail and food
 * pools, builds the cube-part direction table, prepares the arena and first food, and then starts
 * a coroutine that calls MoveSnake every globalWaitTime seconds until gameOver is set. Each move
 * ranks the face blocks by distance to the camera, may take a new direction from the snake face
 * pair that matches those faces and the head's face, moves the head, and then grows or shifts the
 * tail. Trigger contacts on this object drive eating, redirection at edge blocks, and game over
 * when the snake touches its tail. UpdateArena marks the occupied spaces so that SpawnFood places
 * food only on a free one, and losing or regaining tracking pauses or resumes play through
 * Time.timeScale.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

public class ExternalSnake : MonoBehaviour
{
	//::-------------------------------->> Variables and declarations -->>

	[Header("Mechanics")]
	public ExternalSnake_Mechanics snakeMechanics;

	[Header("Components")]
	[Header("Arena")]

	public Transform arCamera;
	/// <summary>
	/// Re-sorted by distance to arCamera on every move, so entries 0 and 1 are the two face blocks
	/// nearest the camera at that moment.
	/// </summary>
	public List<FaceBlock> faceBlocks = new List<FaceBlock>();

	public List<EdgeBlock> edgeBlocks = new List<EdgeBlock>();

	public Transform holoCube;
	public Material edgeBlock_Material_Normal;
	public Material edgeBlock_Material_Highlight;

	public Transform cubePlatform;
	public Material cubePlatform_Material;


	/// <summary>
	/// StartGame sets entry 0, and EatFood steps through the entries, so the list needs at least
	/// one colour.
	/// </summary>
	public List<Color> cubePlatform_Colours = new List<Color>();
	public int cubePlatform_ColourIndex = 0;

	/// <summary>
	/// MoveSnake picks the pair whose faceBlocks contain both camera-nearest blocks and the head's
	/// block. The head block's index in faceBlocks selects the matching entry of snakeDirections.
	/// </summary>
	[HideInInspector]
	public List<SnakeFacePair> snakeFacePairs = new List<SnakeFacePair>();

	public FaceBlock current_ClosestBlock01;
	public FaceBlock current_ClosestBlock02;
	[HideInInspector]
	public SnakeBlock snake_Head;

	/// <summary>
	/// Ordered from the head backwards: entry 0 sits on the square the head has just left.
	/// </summary>
	[HideInInspector]
	public List<SnakeBlock> snake_Tail = new List<SnakeBlock>();

	/// <summary>
	/// Local position of the arena space nearest the head, refreshed at the end of each move.
	/// Subtracting current_Direction from it gives the square the head came from.
	/// </summary>
	[HideInInspector]
	public Vector3 currentPosition;

	[Header("Audio")]
	//Audio
	public AudioSource audioSource;
	public AudioSource audioSource_Move;
	public AudioClip audioClip_Move;
	public AudioClip audioClip_Eat;
	public AudioClip audioClip_EatBurp;
	public AudioClip audioClip_GameOver;
	public AudioSource audioSource_002;
	public AudioClip audio_StartGame;
	[Header("Direction")]

	public Vector3 last_Direction;
	public Vector3 current_Direction;
	public Vector3 current_EdgeDirection;
	/// <summary>
	/// Steering from the face pairs is applied only while one of the two camera-nearest face blocks
	/// has this part's type.
	/// </summary>
	public holoCubePart current_CubePart;

	[Header("Mechanics")]


	//Snake Mechanics
	public List<GridBlock> gridBlocks = new List<GridBlock>();

	public List<holoCubePart> cubeParts = new List<holoCubePart>();

	/// <summary>
	/// Set by EatFood and used up by the next MoveSnake, which then takes a block from tailPool
	/// instead of moving the last tail block.
	/// </summary>
	public bool hasEaten = false;

	public bool isWarping = false;

	public EdgeBlock current_EdgeBlock = null;
	public bool isOnEdge = false;

	public Transform tailPool_Parent;
	/// <summary>
	/// Blocks are always taken from the front of this list.
	/// </summary>
	public List<Transform> tailPool = new List<Transform>();

	public Transform foodPool_Parent;
	public List<Transform> foodPool = new List<Transform>();
	public Vector3 foodPool_ResetPos = new Vector3(10000, 0, 0);
	/// <summary>
	/// The food currently placed in the arena. EatFood returns it to foodPool.
	/// </summary>
	public Transform foodBlock = null;
	private Coroutine eatFoodTween_Coroutine;

	public Arena arena;
	
	[Header("User Interface")]
	public Transform ui_ScoreParent;
	public Text ui_Text_Score;

	public GameObject ui_Reticule;

	public Text ui_Text_GameOver;

	public Transform ui_GameOverCanvasParent;
	public Material gameOver_Material;

	[Header("Particle Systems")]
	public ParticleSystem pSys_CubeMain;
	public ParticleSystem pSys_CubeDeath;

	private Coroutine moveSnake;

	public ParticleSystem pSys_SnakeFood_Eat;

	/// <summary>
	/// Allows the Space key to start the game, and only until StartGame clears it.
	/// </summary>
	public bool gameStart = true;
	public bool gameOver = false;

	private bool isFirstScan = true;



	/// <summary>
	/// Seconds between moves. Each meal cuts it by 10%, for example 0.8 to 0.72 to 0.648.
	/// </summary>
	private float globalWaitTime = 0.8f;



	//<<-------------------------------- Variables and declarations --<<


	//::-------------------------------------->> Unity callbacks -->>

	private void OnTriggerEnter(Collider trigger)
	{
		if (trigger.gameObject.tag == "SnakeFood")
		{

			EatFood();

			// Eaten food is parked far off the arena and hidden until the food pool hands it out
			// again.
			trigger.transform.position = foodPool_ResetPos;
			trigger.gameObject.SetActive(false);
		}
		else if (trigger.gameObject.tag == "SnakeTail")
		{
			// Runs as a coroutine because it waits before hiding the head.
			StartCoroutine(GameOver());
		}
		else if (trigger.gameObject.tag == "EdgeBlock")
		{
			Debug.Log("JUMP:  " + trigger.name);
			isOnEdge = true;
			// Edge contact replaces the direction at once and pushes the head one step past the
			// edge.
			ChangeSnakeDirection_EdgeBlock(trigger.transform);
		}
	}

	private void OnTriggerExit(Collider trigger)
	{
		

	}

	public void StartGame()
	{
		Debug.Log("GAME STARTING");
		ui_ScoreParent.gameObject.SetActive(true);

		// The edge blocks are activated before Setup runs on them.
		edgeBlocks.ForEach(x=> x.block.gameObject.SetActive(true));
		edgeBlocks.ForEach(x => x.Setup());

		ui_Reticule.SetActive(false);

		cubePlatform.GetComponent<Renderer>().material = cubePlatform_Material;
		cubePlatform.GetComponent<Renderer>().material.color = cubePlatform_Colours[0];
		

		// Losing tracking pauses the game and finding it again resumes play.
		MergeMultiTarget.instance.OnTrackingLost += () => Pause(true);
		MergeMultiTarget.instance.OnTrackingFound += () => Pause(false);

		//Generate Tail Blocks
		

		tailPool = tailPool_Parent.GetComponentsInChildren<Transform>(false).ToList();
		tailPool.Remove(tailPool_Parent);
		// The first child of each tail block is its visible part, and it is later stored as the
		// block's representation.
		tailPool.ForEach(x => x.GetChild(0).gameObject.SetActive(true));

		//Generate Food Object Pool
		foodPool = foodPool_Parent.GetComponentsInChildren<Transform>().ToList();
		foodPool.Remove(foodPool_Parent);


			// Each cube part pairs a part type with four axis steps of 0.2501 units. That is the
			// same length as one head move.
			cubeParts = new List<holoCubePart>{
			new holoCubePart(HoloCubePartType.topLeftFront, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, 0, -0.2501f)
			}),
			new holoCubePart(HoloCubePartType.topRightFront, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, 0, -0.2501f)
			}),
			new holoCubePart(HoloCubePartType.topFront, new List<Vector3>{
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, -0.2501f, 0),
				new Vector3(0, 0, -0.2501f)
			}),
			new holoCubePart(HoloCubePartType.bottomFront, new List<Vector3>{
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, -0.2501f, 0),
				new Vector3(0, 0, -0.2501f)
			}),
			new holoCubePart(HoloCubePartType.topLeft, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, -0.2501f, 0)
			}),
			new holoCubePart(HoloCubePartType.topRight, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, -0.2501f, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomRightBack, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, -0.2501f, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomLeftBack, new List<Vector3>{
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0.2501f, 0, 0),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, -0.2501f, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomLeftFront, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, -0.2501f, 0),
				new Vector3(0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomRightFront, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, -0.2501f, 0),
				new Vector3(-0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.topLeftBack, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, -0.2501f, 0),
				new Vector3(0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.topRightBack, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, -0.2501f, 0),
				new Vector3(-0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.topLeftBackHalf, new List<Vector3>{
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, -0.2501f, 0),
				new Vector3(0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomLeftBackHalf, new List<Vector3>{
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0, -0.2501f, 0),
				new Vector3(-0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.topRightFrontHalf, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.topLeftFrontHalf, new List<Vector3>{
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0.2501f, 0, 0),
				new Vector3(-0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomLeftFrontHalf, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(-0.2501f, 0, 0),
				new Vector3(0.2501f, 0, 0)
			}),
			new holoCubePart(HoloCubePartType.bottomRightFrontHalf, new List<Vector3>{
				new Vector3(0, 0, -0.2501f),
				new Vector3(0, 0, 0.2501f),
				new Vector3(0, 0.2501f, 0),
				new Vector3(0.2501f, 0, 0)
			}),
		};


		// Runs before UpdateArena, which reads arena.spaces.
		arena.Setup();

		gridBlocks.ForEach(x => x.Setup());

		//Initialise Snake Head
		snake_Head.block.gameObject.SetActive(true);

		snake_Tail.ForEach(x => x.block.gameObject.SetActive(true));


		//Spawn Food
		UpdateArena();
		// Occupancy is updated first so that the food cannot land on the snake.
		SpawnFood();


		//Particle System
		//Dramatic Power On particle system from Cube Platform
		pSys_CubeMain.Emit(400);

		//Audio
		//Power On Sound
		audioSource_002.Play();



		// The first move is one step along negative x in the head's local space.
		current_Direction = new Vector3(-0.2501f, 0, 0);

		//Movement Coroutine
		moveSnake = StartCoroutine(MoveSnakeCoroutine());

		snakeMechanics.gameStart = false;
		gameStart = false;
	}

	private IEnumerator MoveSnakeCoroutine()
	{
		// WaitForSeconds uses scaled time, so a Time.timeScale of 0 from Pause holds the snake in
		// place. globalWaitTime is read again on each pass, so a speed-up applies from the next
		// wait.
		while (!gameOver)
		{
			MoveSnake();
			yield return new WaitForSeconds(globalWaitTime);
		}
	}

	private void Start()
	{
		


	}

	private void Update()
	{
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{

			}
		}
		else if (Input.GetMouseButtonDown(0))
		{

		}

		// Space starts the game only while gameStart is still true.
		if (Input.GetKeyDown(KeyCode.Space) && gameStart)
		{
			StartGame();
		}
	}

	//<<-------------------------------------- Unity callbacks --<<


	//::---------------------------------->> Custom functions -->>

	public void Pause(bool off)
	{
		// A value of true means pause: 0 freezes scaled time and 1 restores normal speed.
		if (off)
		{
			Time.timeScale = 0f;
		}
		else if (!off)
		{
			Time.timeScale = 1f;
			if (isFirstScan)
			{

				isFirstScan = false;
			}
		}
	}

	//Game Over
	private IEnumerator GameOver()
	{
		// Set first so that the move loop ends at its next check.
		gameOver = true;
		ui_Reticule.SetActive(true);

		edgeBlocks.ForEach(x => x.block.gameObject.SetActive(false));

		Debug.Log("GAME OVER!");



		//Particle System
		var pSys_Death_Main = pSys_CubeDeath.main;
		// The death particles take the colour of the game-over material.
		pSys_Death_Main.startColor = gameOver_Material.color;
		pSys_CubeDeath.Emit(400);

		if (moveSnake != null)
		{
			StopCoroutine(moveSnake);
		}

		cubePlatform.GetComponent<Renderer>().material = gameOver_Material;

		// The game-over canvas is parented to the holo cube with a zero local offset and rotation,
		// so it sits at the cube's centre and matches its orientation.
		ui_GameOverCanvasParent.SetParent(holoCube);
		ui_GameOverCanvasParent.gameObject.SetActive(true);
		ui_GameOverCanvasParent.localPosition = Vector3.zero;
		ui_GameOverCanvasParent.localEulerAngles = Vector3.zero;

		snake_Tail.ForEach(x => x.block.gameObject.SetActive(false));
		snakeMechanics.gameObject.SetActive(true);
		snakeMechanics.enabled = true;
		audioSource.PlayOneShot(audioClip_GameOver);

		// After three seconds the head is shrunk to nothing and this component disables itself,
		// which stops Update from running.
		yield return new WaitForSeconds(3);

		//Clearing Snake
		snake_Head.block.localScale = Vector3.zero;

	

		enabled = false;
	}

	//Snake Movement
	private void MoveSnake()
	{
		// Sorting by distance to the camera lets the first two entries stand for the faces the
		// player is looking at.
		faceBlocks = faceBlocks.OrderBy(x => Vector3.Distance(x.block.position, arCamera.position)).ToList();

		current_ClosestBlock01 = faceBlocks[0];
		current_ClosestBlock02 = faceBlocks[1];

		// The head's face block is found by the same distance expression that produced the
		// minimum, so the equality test finds that block.
		float snakeToFaceBlockMin = faceBlocks.Min(x => Vector3.Distance(snake_Head.block.position, x.block.position));

		FaceBlock snakeFaceBlock = faceBlocks.Find(x => Vector3.Distance(snake_Head.block.position, x.block.position) == snakeToFaceBlockMin);


		// Returns null when no pair matches, and then the direction stays as it is.
		SnakeFacePair snakeFacePair = snakeFacePairs.Find(x => x.faceBlocks.Contains(current_ClosestBlock01) && x.faceBlocks.Contains(current_ClosestBlock02) && x.faceBlocks.Contains(snakeFaceBlock));


		// Stays -1 when no pair matched, and it is read only inside the branches that need a pair.
		int snakeFacePair_Index = -1;
		if (snakeFacePair != null)
		{
			snakeFacePair_Index = snakeFacePair.faceBlocks.IndexOf(snakeFaceBlock);
		}


		//Check for Edge Blocks
		EdgeBlock edgeBlock = CheckForEdgeBlock();

		// Steering is ignored unless the camera faces the cube part the snake is currently on.
		if (current_ClosestBlock01.holoCubePartType == current_CubePart.holoCubePartType ||
			current_ClosestBlock02.holoCubePartType == current_CubePart.holoCubePartType)
		{
			Vector3 snake_FollowingCoord;
			// The square the head came from, used to block moves straight back onto the previous
			// square.
			Vector3 snake_LastCoord = currentPosition - current_Direction;


			// Near an edge block, a new direction is accepted only if it is not the reverse of the
			// current one and does not lead back onto the last square. For example, with a current
			// direction of (-0.2501,0,0), an offer of (0.2501,0,0) is refused.
			if (edgeBlock != null && snakeFacePair != null)
			{
				Debug.Log("EDGE BLOCK IS NOT NULL");

				if (snakeFacePair.snakeDirections[snakeFacePair_Index] == -current_Direction)
				{
					Debug.Log("NO NO NO NO NO NO NO 001!!!");
				}
				else
				{
					if (snakeFacePair.snakeDirections[snakeFacePair_Index] + currentPosition == snake_LastCoord)
					{
						Debug.Log("NO NO NO NO NO NO NO 002!!!");
					}
					else
					{
						if (snakeFacePair.snakeDirections[snakeFacePair_Index] != -current_Direction && snakeFacePair.snakeDirections[snakeFacePair_Index] + currentPosition != snake_LastCoord)
						{
							Debug.Log("Ok, YOU CAN MOVE NOW!");
							current_Direction = snakeFacePair.snakeDirections[snakeFacePair_Index];
						}
					}
				}
			}
			else if (edgeBlock == null && snakeFacePair != null)
			{
				Debug.Log("EDGE BLOCK IS NULL");

				//Update Snake Coordinate
				snake_FollowingCoord = snake_Head.block.localPosition + snakeFacePair.snakeDirections[snakeFacePair_Index];



				Debug.Log("Last Pos:  " + snake_LastCoord.ToString("F1") + ", Next Post:  " + snake_FollowingCoord.ToString("F1"));
				if (snake_FollowingCoord.ToString("F1") != snake_LastCoord.ToString("F1"))
				{
					Debug.Log("CHANGE DIRECTION");
					current_Direction = snakeFacePair.snakeDirections[snakeFacePair_Index];
				}
				else if (snake_FollowingCoord.ToString("F1") == snake_LastCoord.ToString("F1"))
				{

					Debug.Log("DON'T CHANGE DIRECTION");

				}
			}
		}


		//Collect Last Snake Head Pos, and then move
		var snake_LastPos = snake_Head.block.position;
		snake_Head.block.Translate(current_Direction);

		//Add New Tail Block, if you have eaten and reset
		if (hasEaten)
		{

			// Growing takes the front pool block, puts it on the head's old square with the head's
			// rotation, and inserts it at the front of the tail.
			var snakeNewBlock = new SnakeBlock();
			snakeNewBlock.block = tailPool[0];
			snakeNewBlock.block.parent = arena.outerWorld;
			snakeNewBlock.block.rotation = snake_Head.block.rotation;
			snakeNewBlock.block.position = snake_LastPos;
			Debug.Log("SNAKE TAIL CHILD COUNT:  " + snakeNewBlock.block.childCount);
			snakeNewBlock.representation = snakeNewBlock.block.GetChild(0);

			snake_Tail.Insert(0, snakeNewBlock);
			tailPool.RemoveAt(0);
			hasEaten = false;
		}


		//Update Tail
		else if (snake_Tail.Count > 0)
		{
			// Otherwise the last tail block jumps to the head's previous square and is moved to the
			// front. This keeps the list ordered from the head backwards without moving every block.
			snake_Tail.Last().block.position = snake_LastPos;
			snake_Tail.Insert(0, snake_Tail.Last());
			snake_Tail.RemoveAt(snake_Tail.Count - 1);
		}

		// Occupancy is recomputed after the head and tail move, so SpawnFood sees the new layout.
		UpdateArena();




		//Change Current Position
		float currentArenaSpaceMin = arena.spaces.Min(x => Vector3.Distance(snake_Head.block.localPosition, x.block.localPosition));
		currentPosition = arena.spaces.Find(x => Vector3.Distance(snake_Head.block.localPosition, x.block.localPosition) == currentArenaSpaceMin).block.localPosition;

		//Set Is On Edge Block Bool to False
		isOnEdge = false;
		current_EdgeBlock = null;


		//Audio
		audioSource_Move.PlayOneShot(audioClip_Move, 0.4f);


		// Records the direction actually used by this move.
		last_Direction = current_Direction;
	}

	//Check and Change Direction for Edge Block
	private EdgeBlock CheckForEdgeBlock()
	{
		// Returns the edge block whose local position is nearest the head's. The edge block
		// materials are reset to normal each time it runs.
		EdgeBlock foundEdgeBlock = null;


		//Change Edge Block Material
		edgeBlocks.ForEach(x => x.block.GetComponent<Renderer>().material = edgeBlock_Material_Normal);

		foreach (EdgeBlock edgeBlock in edgeBlocks)
		{

			//Check if Head Tile is in contact with Edge Block Part
			Vector3 subBlocksLocalPositionX_Vector;
			Vector3 snakeHeadXPos_Vector;
			float subBlocksLocalPositionX;

			Vector3 subBlocksLocalPositionY_Vector;
			Vector3 snakeHeadYPos_Vector;
			float subBlocksLocalPositionY;

			Vector3 subBlocksLocalPositionZ_Vector;
			Vector3 snakeHeadZPos_Vector;
			float subBlocksLocalPositionZ;

			bool edgeBlockFound_X = false;
			bool edgeBlockFound_Y = false;
			bool edgeBlockFound_Z = false;

			foreach (Transform subBlock in edgeBlock.subBlocks)
			{

				//Vector Creations
				subBlocksLocalPositionX_Vector = new Vector3(subBlock.localPosition.x, 0, 0);
				snakeHeadXPos_Vector = new Vector3(snake_Head.block.localPosition.x, 0, 0);


				subBlocksLocalPositionY_Vector = new Vector3(subBlock.localPosition.y, 0, 0);
				snakeHeadYPos_Vector = new Vector3(snake_Head.block.localPosition.y, 0, 0);

				subBlocksLocalPositionZ_Vector = new Vector3(subBlock.localPosition.z, 0, 0);
				snakeHeadZPos_Vector = new Vector3(snake_Head.block.localPosition.z, 0, 0);



				//X
				subBlocksLocalPositionX = Mathf.Abs(Vector3.Distance(subBlocksLocalPositionX_Vector, snakeHeadXPos_Vector));

				if (subBlocksLocalPositionX <= 0.27f)
				{
					edgeBlockFound_X = true;
				}


				//Y
				subBlocksLocalPositionY = Mathf.Abs(Vector3.Distance(subBlocksLocalPositionY_Vector, snakeHeadYPos_Vector));


				if (subBlocksLocalPositionY <= 0.27f)
				{
					edgeBlockFound_Y = true;
				}


				//Z
				subBlocksLocalPositionZ = Mathf.Abs(Vector3.Distance(subBlocksLocalPositionZ_Vector, snakeHeadZPos_Vector));


				if (subBlocksLocalPositionZ <= 0.27f)
				{
					edgeBlockFound_Z = true;
				}
			}
		}


		//Find nearest edgeBlock
		float edgeBlockToSnakeMin = edgeBlocks.Min(x => Vector3.Distance(x.block.localPosition, snake_Head.block.localPosition));
		// The Find repeats the distance expression used for the minimum, so the equality picks
		// that block.
		foundEdgeBlock = edgeBlocks.Find(x => Vector3.Distance(x.block.localPosition, snake_Head.block.localPosition) == edgeBlockToSnakeMin);

		return foundEdgeBlock;

	}

	//Snake Direction Changer: Edge Blocks
	private void ChangeSnakeDirection_EdgeBlock(Transform edgeBlockTransform)
	{

		// Unity's Vector3 equality is approximate, so the changer whose currentDirection matches
		// the snake's direction within a small tolerance is chosen.
		current_EdgeBlock = edgeBlockTransform.GetComponent<EdgeBlock>();
		var currentDirectionChanger = current_EdgeBlock.directionChangers.Find(x => x.currentDirection == current_Direction);



		Debug.Log("DIRECTION CHANGER NEW DIRECTION:  " + currentDirectionChanger.newDirection);
		current_Direction = currentDirectionChanger.newDirection;
		current_EdgeDirection = currentDirectionChanger.newDirection;

		// The head takes one extra step in the new direction, so it leaves the edge square.
		snake_Head.block.localPosition = snake_Head.block.localPosition + current_Direction;


		//Change Cube Visual
		//Find current nearest faceBlock
		float faceBlockMin = faceBlocks.Min(x => Vector3.Distance(snake_Head.block.position, x.block.position));

		foreach (FaceBlock faceBlock in faceBlocks)
		{

			if (Vector3.Distance(faceBlock.block.position, snake_Head.block.position) == faceBlockMin)
			{
				current_CubePart = cubeParts.Find(x => x.holoCubePartType == faceBlock.holoCubePartType);
				current_CubePart.holoCubePartType = faceBlock.holoCubePartType;
			}
		}
	}

	/// <summary>
	/// Clears every space and then marks the spaces within 0.1 world units of the head and of each
	/// tail block. If the head is on no space, the method returns with every space left free.
	/// </summary>
	private void UpdateArena()
	{
		//Update
		arena.spaces.ForEach(x => x.occupied = false);
		var snakeHeadSpaceCheck = arena.spaces.Find(x => Vector3.Distance(x.block.position, snake_Head.block.position) < 0.1f);
		if (snakeHeadSpaceCheck != null)
		{
			snakeHeadSpaceCheck.occupied = true;
		}
		else
		{
			return;
		}

		foreach (SnakeBlock snakeBlock in snake_Tail)
		{
			arena.spaces.Find(x => Vector3.Distance(x.block.position, snakeBlock.block.position) < 0.1f).occupied = true;
		}
	}

	/// <summary>
	/// Does nothing when no space is free or the food pool is empty.
	/// </summary>
	private void SpawnFood()
	{
		//Find free space
		var freeSpaces = arena.spaces.Where(x => x.occupied == false).ToList();

		if (freeSpaces.Count > 0)
		{
			if (foodPool.Count > 0)
			{

				//Select free space from pool
				GridSpace selectedFreeSpace = freeSpaces[Random.Range(0, freeSpaces.Count)];
				foodPool[0].parent = arena.outerWorld;
				foodPool[0].localPosition = selectedFreeSpace.block.localPosition;

				// The food takes the head's rotation so that it lines up with the snake on the
				// cube face.
				foodPool[0].rotation = snake_Head.block.rotation;
				foodPool[0].gameObject.SetActive(true);


				//Get Food Block
				foodBlock = foodPool[0];
				foodPool.RemoveAt(0);
			}
		}
	}


	//Eating
	private void EatFood()
	{
		//::-->> Eating
		//Update tail position on next control
		hasEaten = true;
		//Audio
		audioSource.PlayOneShot(audioClip_Eat);
		// The integer range gives values from 0 to 99, so the burp plays on 30 of the 100 values,
		// a 30% chance.
		if (Random.Range(0, 100) < 30)
		{
			audioSource.PlayOneShot(audioClip_EatBurp);
		}

		// Shortens the move interval by 10% of its current value, so the speed-ups get smaller as
		// play goes on.
		globalWaitTime -= (globalWaitTime / 100) * 10;

		//Particle System
		pSys_SnakeFood_Eat.transform.localPosition = snake_Head.block.localPosition;
		pSys_SnakeFood_Eat.transform.localEulerAngles = snake_Head.block.localEulerAngles;
		pSys_SnakeFood_Eat.Emit(80);

		//Audio
		audioSource_Move.pitch += 0.025f;

		//<<-- Eating




		//::--> Snake Platform Change
		cubePlatform_ColourIndex = cubePlatform_Colours.IndexOf(cubePlatform.GetComponent<Renderer>().material.color);
		cubePlatform_ColourIndex++;
		// The index wraps once it passes the last colour, so every colour is used in turn.
		if (cubePlatform_ColourIndex >= cubePlatform_Colours.Count)
		{
			cubePlatform_ColourIndex = 0;
		}

		cubePlatform.GetComponent<Renderer>().material.color = cubePlatform_Colours[cubePlatform_ColourIndex];
		//<<-- Snake Platform Change




		//::-->> Eating






		foodPool.Add(foodBlock);

		// The punch runs before SpawnFood, so it covers the head and the tail blocks that exist at
		// this moment.
		EatFood_ScaleTween();

		// The head counts as one segment, and the block just eaten joins the tail on the next
		// move, so the score is tail count plus two.
		ui_Text_Score.text = "Tail Length:  " + (snake_Tail.Count + 2);

		SpawnFood();

		//<<-- Eating
	}

	private void EatFood_ScaleTween()
	{
		float scale = 0.28f;
		// The punch lasts 80% of the move interval, for example 0.64 s at 0.8, so it ends before
		// the next move. The arguments 10 and 1 are DOTween's vibrato and elasticity.
		snake_Head.representation.DOPunchScale(new Vector3(scale, scale, scale), globalWaitTime - ((globalWaitTime / 10) * 2), 10, 1);
		foreach (SnakeBlock snakeBlock in snake_Tail)
		{
			snakeBlock.representation.DOPunchScale(new Vector3(scale, scale, scale), globalWaitTime - ((globalWaitTime / 10) * 2), 10, 1);
		}
	}

	//<<---------------------------------- Custom functions --<<
}
