/*
 * Runs a grid snake whose step direction is taken from the HoloCube view each frame. MoveSnake
 * runs every 3 seconds after a 1-second delay. It moves the head, then either adds a pooled tail
 * segment or moves the last segment to the head's old spot, and refreshes arena occupancy. Trigger
 * contact with food marks the snake as fed and spawns new food on a free space. Contact with a
 * tail segment or an outer wall stops movement, shows the game-over text and reloads the scene
 * after 7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;


public class InvertedSnake : MonoBehaviour
{
    public SnakeBlock snake_Head;
    public AudioSource audioSource;

    public AudioClip audioClip_Move;
    public AudioClip audioClip_Eat;
    public AudioClip audioClip_GameOver;

    public Vector3 direction;
    public bool hasEaten;

    public Transform tailPool_Parent;
    public Transform foodPool_Parent;

    public Arena arena;
    public HoloCube holoCube;

    public Text ui_Text_GameOver;

    public List<SnakeBlock> snake_Tail = new List<SnakeBlock>();
    public List<Transform> tailPool = new List<Transform>();
    public List<Transform> foodPool = new List<Transform>();

    public Vector3 foodPool_ResetPos = new Vector3(10000, 0, 0);

    public bool gamePlaying = true;

    void OnTriggerEnter(Collider trigger)
    {

        if (trigger.gameObject.tag == "SnakeFood")
        {
            EatFood();

            // The eaten food transform is parked far away and joins tailPool, so it can later be
            // reused as a tail segment.
            trigger.transform.position = foodPool_ResetPos;
            trigger.gameObject.SetActive(false);
            tailPool.Add(trigger.transform);

        }
        else if (trigger.gameObject.tag == "SnakeTail" || trigger.gameObject.tag == "OuterWall" )
        {
            Debug.Log("GAME-OVER!");
            StartCoroutine(GameOver());
        }


    }
    void Start()
    {
        // Pause toggles whatever its argument, so every lost and every found event flips between
        // paused and running, as the space key does.
        MergeMultiTarget.instance.OnTrackingLost += delegate { Pause(true); };
        MergeMultiTarget.instance.OnTrackingFound += delegate { Pause(true); };

        // GetComponentsInChildren skips inactive objects and includes the parent's own Transform,
        // which is removed next.
        tailPool = tailPool_Parent.GetComponentsInChildren<Transform>().ToList();
        tailPool.Remove(tailPool_Parent);

        foodPool = foodPool_Parent.GetComponentsInChildren<Transform>().ToList();
        foodPool.Remove(foodPool_Parent);

        arena.Setup();

        direction = new Vector3(0.2501f, 0, 0);


        // Invoke timing follows Time.timeScale, so while paused no moves happen.
        InvokeRepeating("MoveSnake", 1, 3);
    }
    private void Update()
    {
        direction = holoCube.currentDirection;
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Pause(false);
        }
    }

    public void Pause(bool off)
    {
        // Only the exact values 1 and 0 are toggled; any other time scale is left unchanged.
        if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
        }
        else if(Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
    }

    IEnumerator GameOver()
    {
        audioSource.PlayOneShot(audioClip_GameOver);

        gamePlaying = false;
        CancelInvoke("MoveSnake");
        
        ui_Text_GameOver.gameObject.SetActive(true);


        // This wait runs in scaled time, so if the game is paused the reload is delayed until it
        // resumes.
        yield return new WaitForSeconds(7f);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    void MoveSnake()
    {
        Vector3 prevPos = snake_Head.block.position;


        // Translate moves along the head's local axes by the current step vector.
        snake_Head.block.Translate(direction);

        if (hasEaten)
        {
            // tailPool must be non-empty. The new segment is placed at the head's previous
            // position and inserted first, keeping the list ordered from head to end.
            SnakeBlock newTailBlock = new SnakeBlock();
            newTailBlock.block = tailPool[0];
            newTailBlock.block.parent = arena.outerWorld;
            newTailBlock.block.rotation = snake_Head.block.rotation;
            newTailBlock.block.position = prevPos;
            newTailBlock.block.gameObject.SetActive(true);

            snake_Tail.Insert(0, newTailBlock);

            tailPool.RemoveAt(0);
            hasEaten = false;
        }
        // Otherwise the last segment jumps to the head's previous spot and is moved to the front,
        // so only one transform moves per step.
        else if(snake_Tail.Count > 0)
        {
            // For example, tail [A, B, C] becomes [C, A, B], with C now just behind the head.
            snake_Tail.Last().block.position = prevPos;
            snake_Tail.Insert(0, snake_Tail.Last());
            snake_Tail.RemoveAt(snake_Tail.Count - 1);
        }

        UpdateArena();

        audioSource.PlayOneShot(audioClip_Move);
      
    }
    void UpdateArena()
    {
        // Occupancy is rebuilt from scratch each step, matching positions within 0.1 units.
        arena.spaces.ForEach(x => x.occupied = false);

        GridSpace curGridSpace = arena.spaces.Find(x => Vector3.Distance(x.block.position, snake_Head.block.position) < 0.1f);

        if (curGridSpace != null)
        {
            curGridSpace.occupied = true;

        }
        else
        {
            // If the head is on no grid space, the tail is left unmarked for this step.
            return;
        }
        foreach (SnakeBlock snakeBlock in snake_Tail)
        {
            // Every tail segment must sit within 0.1 of some space, otherwise Find returns null
            // here.
            arena.spaces.Find(x => Vector3.Distance(x.block.position, snakeBlock.block.position) < 0.1f).occupied = true;
        }

        Debug.Log(arena.spaces.Where(x => x.occupied).Count());
    }
    void SpawnFood()
    {

        List<GridSpace> availableBlocks = arena.spaces.Where(x => !x.occupied).ToList();
        if (availableBlocks.Count > 0 && foodPool.Count > 0)
        {
            // Picks uniformly among unoccupied spaces; nothing spawns if there are none or the
            // food pool is empty.
            GridSpace selectedFreeSpace = availableBlocks[Random.Range(0, availableBlocks.Count)];

            foodPool[0].parent = arena.outerWorld;
            foodPool[0].position = selectedFreeSpace.block.position;
            foodPool[0].rotation = snake_Head.block.rotation;
            foodPool[0].gameObject.SetActive(true);
            foodPool.RemoveAt(0);
        }
    }
    void EatFood()
    {

        // Growth is applied on the next MoveSnake, one step after eating.
        hasEaten = true;
        SpawnFood();
        audioSource.PlayOneShot(audioClip_Eat);
    }

}
