/*
 * Handles the phase before a game starts. When the tracked target is found, it plays a start sound
 * and particle burst once, then anchors the instructions panel at the face block nearest the AR
 * camera. Each frame it casts a ray along the camera's forward axis and acts on what the ray hits.
 * Gazing at "GameStarter" counts a shared timer down to start the snake and then switches this
 * object off. Gazing at "IMAGE_RestartButton" counts the same timer down to reload the scene.
 * Looking anywhere else resets the timer and both labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExternalSnake_Mechanics : MonoBehaviour
{
    public ExternalSnake snake;

    public Camera arCamera;
    public Transform bottomFace;
    public Transform holoCube;

    public Transform ui_Instructions_ParentMain;
    public GameObject holoCube_Instructions_Parent;
    public GameObject ui_InstructionsCanvas;

    public Text ui_StartGameCounter;
    public Image ui_StartButton;
    public Color ui_StartButton_ActiveColour;
    public Color ui_StartButton_InactiveColour;

    public Text ui_GameRestarterText;
    public Image ui_GameRestarterButton;

    public Ray rayRay;
    public RaycastHit rayHit;
    public ParticleSystem pSys_CubeStart;

    public AudioSource audioSource;
    public AudioClip audioClip_StartGame;

    /// <summary>
    /// Gates both the instruction anchoring and the space-key start; nothing in this class sets it
    /// to false.
    /// </summary>
    public bool gameStart = true;

    float timerMax = 3;
    /// <summary>
    /// Shared by both gaze targets and reset to timerMax whenever the ray hits neither of them.
    /// </summary>
    public float timerCurrent = 3;

    public List<FaceBlock> faceBlocks = new List<FaceBlock>();
    /// <summary>
    /// Cleared inside LoadInstructions before its first yield, so later tracking events never start
    /// a second intro.
    /// </summary>
    public bool firstRecognition = true;

    private void Start()
    {
        timerCurrent = timerMax;
        // The anonymous delegate cannot be unsubscribed, so it fires on every tracking-found event
        // for the life of this object.
        MergeMultiTarget.instance.OnTrackingFound += delegate { SetupInstructions(true); };
    }

    public void SetupInstructions(bool on)
    {

        if (firstRecognition)
        {
            StartCoroutine(LoadInstructions());
        }
        if (gameStart)
        {

            // faceBlocks must hold at least one entry, because bestFace is dereferenced right
            // after the loop.
            float minDist = 999999;
            FaceBlock bestFace = null;

            foreach (FaceBlock faceBlock in faceBlocks)
            {
                float distance = Vector3.Distance(arCamera.transform.position, faceBlock.transform.position);
                if (distance < minDist)
                {
                    bestFace = faceBlock;
                    minDist = distance;
                }
            }
            // Parenting to the block and zeroing the local pose snaps the panel onto that block.
            // SetParent keeps world pose by default, so after the second SetParent the panel stays
            // there under the face's parent before its local scale is set to one.
            ui_Instructions_ParentMain.SetParent(bestFace.block.transform);
            ui_Instructions_ParentMain.localPosition = Vector3.zero;
            ui_Instructions_ParentMain.localEulerAngles = Vector3.zero;
            ui_Instructions_ParentMain.localScale = new Vector3(0.526316f, 0.526316f, 0.526316f);
            ui_Instructions_ParentMain.SetParent(bestFace.transform.parent);
            ui_Instructions_ParentMain.localScale = Vector3.one;

            ui_Instructions_ParentMain.Translate(arCamera.transform.forward * 0.05f);
        }

    }
    IEnumerator LoadInstructions()
    {
        audioSource.PlayOneShot(audioClip_StartGame);
        pSys_CubeStart.Emit(300);
        firstRecognition = false;
        // The panel appears 1.4 seconds after the sound and particle burst.
        yield return new WaitForSeconds(1.4f);
        ui_Instructions_ParentMain.gameObject.SetActive(true);
    }

    private void Update()
    {
        // The ray has no length limit and only hits colliders; all branches below compare the hit
        // object's name.
        if (Physics.Raycast(arCamera.transform.position, arCamera.transform.forward, out rayHit))
        {
            if (rayHit.transform.name == "GameStarter")
            {
                // Counts down in seconds; from 3, RoundToInt shows 3, 2, 1, 0.
                timerCurrent -= Time.deltaTime;
                ui_StartGameCounter.text = Mathf.RoundToInt(timerCurrent).ToString();
                ui_StartButton.color = ui_StartButton_ActiveColour;
                // On reaching zero the instructions are hidden and the canvas is detached from its
                // parent. The snake then starts, and this component and its GameObject are turned
                // off, so this Update does not run again.
                if (timerCurrent <= 0)
                {
                    holoCube_Instructions_Parent.SetActive(false);
                    ui_InstructionsCanvas.SetActive(false);
                    ui_InstructionsCanvas.transform.SetParent(null);
                    snake.StartGame();
                    enabled = false;
                    gameObject.SetActive(false);
                }
            }
            else if (rayHit.transform.name == "IMAGE_RestartButton")
            {
                // The restart button's Text and Image are found lazily from the hit object. They
                // are cleared on look-away, so the next restart button gazed at is looked up
                // again.
                if (ui_GameRestarterText == null)
                {
                    ui_GameRestarterText = rayHit.transform.GetComponentInChildren<Text>();

                }
                if (ui_GameRestarterButton == null)
                {
                    ui_GameRestarterButton = rayHit.transform.GetComponentInChildren<Image>();

                }
                // Uses the same timer as the start button, so with timerMax 3 a steady gaze
                // reloads the scene after about three seconds.
                timerCurrent -= Time.deltaTime;
                ui_GameRestarterText.text = Mathf.RoundToInt(timerCurrent).ToString();
                ui_GameRestarterButton.color = ui_StartButton_ActiveColour;
                if (timerCurrent <= 0)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }
            else
            {
                // Ray hit something else: reset to the idle state; the no-hit branch below does
                // the same.
                ui_StartButton.color = ui_StartButton_InactiveColour;
                ui_StartGameCounter.text = "Look Here to Start";
                timerCurrent = timerMax;
                if (ui_GameRestarterText != null)
                {
                    ui_GameRestarterText.text = "Look Here to Restart";

                }
                if (ui_GameRestarterButton != null)
                {
                    ui_GameRestarterButton.color = ui_StartButton_InactiveColour;
                }
                ui_GameRestarterText = null;
                ui_GameRestarterButton = null;
            }
        }
        else
        {
            ui_StartButton.color = ui_StartButton_InactiveColour;
            ui_StartGameCounter.text = "Look Here to Start";
            timerCurrent = timerMax;
            if (ui_GameRestarterText != null)
            {
                ui_GameRestarterText.text = "Look Here to Restart";

            }
            if (ui_GameRestarterButton != null)
            {
                ui_GameRestarterButton.color = ui_StartButton_InactiveColour;
            }
            ui_GameRestarterText = null;
            ui_GameRestarterButton = null;
        }
        // Starts the game regardless of gaze; because gameStart stays true, each press calls
        // StartGame again.
        if (Input.GetKeyDown(KeyCode.Space) && gameStart)
        {
            snake.StartGame();
        }


    }
}
