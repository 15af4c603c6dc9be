/*
 * Decides when the snake game root is visible. The root is hidden when the title sequence
 * completes and shown when the intro completes. After the intro it is parented to the tracked
 * multi-target and follows that target's found and lost events. Each event is forwarded as a
 * message to IAR_Vuforia_MessageTarget handlers. The gameStart flag lets only the first found
 * event after the intro show the root and orient it to the camera. Grid sizes are also mapped to a
 * difficulty label.
 */
using Messenger;
using UnityEngine;
using ARMessages;

public class MergeManager : MonoBehaviour
{
    public GameObject snakeGameRoot;
    public Transform UIRoot;

    public static MergeManager instance;

    public bool gameStart = false;
    string difficulty = string.Empty;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        Application.targetFrameRate = 60;
    }


    void Start()
    {
        // TitleScreenManager.instance and IntroSequencer.instance must already be set when this
        // Start runs.
        TitleScreenManager.instance.OnTitleSequenceComplete += DeactivateGameRoot;
        IntroSequencer.instance.OnIntroSequenceComplete += ActivateGameRoot;
        IntroSequencer.instance.OnIntroSequenceComplete += OnIntroDone;
    }

    void ActivateGameRoot()
    {
        snakeGameRoot.SetActive(true);
    }
    void DeactivateGameRoot(bool dummy2)
    {
        snakeGameRoot.SetActive(false);
    }

    void OnIntroDone()
    {
        MergeMultiTarget.instance.OnTrackingFound += OnTrackingFound;
        MergeMultiTarget.instance.OnTrackingLost += OnTrackingLost;
        // Zero local position and identity rotation place the game root exactly on the target's
        // origin.
        snakeGameRoot.transform.parent = MergeMultiTarget.instance.transform;
        snakeGameRoot.transform.localPosition = Vector3.zero;
        snakeGameRoot.transform.localRotation =  Quaternion.identity;
        gameStart = true;
        // Tracking events raised before this subscription were missed, so the current state is
        // applied by hand. When the cube is not tracked, the game root is hidden until it is found.
        if (MergeMultiTarget.instance.isTracking)
        {
            OnTrackingFound();
        }
        else
        {
            snakeGameRoot.SetActive(false);
            OnTrackingLost();
        }
    }

    void OnTrackingFound()
    {
        Messenger.SystemMessenger.Send<IAR_Vuforia_MessageTarget>(new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), (x, y) =>
        {
            x.MelmeRaFound();
        });
        // gameStart is cleared here, so later found events only forward the message and leave the
        // root's visibility and orientation unchanged.
        if (gameStart)
        {
            snakeGameRoot.SetActive(true);
            MelmeRa.CubeOrientation.OrientateToCamera(MergeMultiTarget.instance.transform, snakeGameRoot.transform);
            gameStart = false;
        }
    }
    void OnTrackingLost()
    {
        Messenger.SystemMessenger.Send<IAR_Vuforia_MessageTarget>(new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), (x, y) =>
        {
            x.MelmeRaLost();
        });
    }

    public string GetDifficultyString()
    {
        return difficulty;
    }

    public void SetDifficultyString(int gridSize)
    {
        switch (gridSize)
        {
            case 5:
                difficulty = "Hard";
                break;

            case 7:
                difficulty = "Normal";
                break;

            case 9:
                difficulty = "Easy";
                break;

            default:
                Debug.LogError("MergeManager difficulty variable setter error.");
                difficulty = "INVALID_NUMBER";
                break;
        }
    }
}
