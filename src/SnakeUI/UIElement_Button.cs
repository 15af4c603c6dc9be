/*
 * A world-space button that runs a fill-and-pitch animation while gaze rests on it, and fires when
 * the fill completes or when the attached gaze button reports input. Start reads the button's
 * payload from its GameObject name: a key label for keyboard buttons, or a grid size for
 * grid-setup buttons. Raycast messages drive Highlight and Reset. AR tracking messages, enable and
 * disable also call Reset, but only once Start has run. ButtonSelected broadcasts the press
 * through the system messenger, and for grid buttons it checks the static countdown flag first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UIMessages;
using ARMessages;
using Messenger;
using UnityEngine.EventSystems;
using SnakeMessages;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_Button : MonoBehaviour,
        IUI_RayCast_MessageTarget,
        IAR_Vuforia_MessageTarget
    {

        public Image fill;
        public Text text;
        public AudioSource audioSource;

        /// <summary>
        /// Highlight creates these tweens and Reset kills them; the scale tween exists only for
        /// button types other than Keyboard and SaveHighScore.
        /// </summary>
        Tweener fillTweener, audioTweener, scaleTweener;

        Vector3 originScale;

        public float fillTweenTime;
        public ButtonType buttonType;
        /// <summary>
        /// Set in Start from the name, e.g. "Key_Q" gives "Q"; only meaningful for Keyboard
        /// buttons.
        /// </summary>
        string keyName;
        /// <summary>
        /// Parsed in Start from the last character of the name, so only a single digit works, e.g.
        /// "Grid_5" gives 5.
        /// </summary>
        int gridSize;
        /// <summary>
        /// Guards Reset in OnEnable/OnDisable, because fill and audioSource are only looked up in
        /// Start.
        /// </summary>
        bool initialised = false;

        public BasicGazeButton gazeButton;

        void OnDisable()
        {
            if (initialised)
                Reset();
        }

        void OnEnable()
        {
            if (initialised)
                Reset();
        }

        // Use this for initialization
        void Start()
        {
            Messenger.SystemMessenger.AddListener(gameObject);

            gazeButton = transform.GetComponent<BasicGazeButton>();
            gazeButton.OnGazeInput.AddListener(ButtonSelected);
            originScale = transform.localScale;

            // Picks the first child Image and Text whose names contain "fill" or "text", ignoring
            // case; Find returns null if none matches.
            fill = transform.GetComponentsInChildren<Image>().ToList().Find(x => x.name.ToLower().Contains("fill"));
            text = transform.GetComponentsInChildren<Text>().ToList().Find(x => x.name.ToLower().Contains("text"));
            audioSource = transform.GetComponent<AudioSource>();

            switch (buttonType)
            {
                case ButtonType.Keyboard:
                    // The second underscore-separated part is taken, with empty parts dropped, so
                    // "Key__Q" still yields "Q"; a name without an underscore throws here.
                    keyName = transform.name.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    break;
                case ButtonType.GridSetup:
                    gridSize = int.Parse(transform.name[transform.name.Length - 1].ToString());
                    break;
                default:
                    break;
            }

            initialised = true;
        }

        public void OnUICast(Transform transformSent)
        {
            if (transform == transformSent)
            {
                Highlight();
            }
        }

        public void OnUILost(Transform transformSent)
        {
            if (transform == transformSent)
            {
                Reset();
            }
        }

        void Highlight()
        {
            Debug.Log("Highlight");
            if (buttonType != ButtonType.Keyboard && buttonType != ButtonType.SaveHighScore)
                scaleTweener = transform.DOShakeScale(fillTweenTime, 0.26f, 10, 2);

            // Dwell selection: once the fill reaches 1 after fillTweenTime, ButtonSelected fires
            // just as if the gaze button had reported input.
            fillTweener = fill.DOFillAmount(1, fillTweenTime).OnComplete(ButtonSelected);

            audioSource.Play();
            float startPitch = UnityEngine.Random.Range(-0.4f, 0.2f);
            // Pitch starts at 0 and rises to 2.5 over the same duration as the fill, so the rising
            // tone tracks the fill's progress.
            audioSource.pitch = 0;
            audioTweener = audioSource.DOPitch(2.5f, fillTweenTime);
        }

        void Reset()
        {
            // Skipped for these types because Highlight never starts a scale tween for them.
            if (buttonType != ButtonType.Keyboard && buttonType != ButtonType.SaveHighScore)
                scaleTweener.Kill();

            fillTweener.Kill();
            fill.fillAmount = 0;

            audioTweener.Kill();
            audioSource.Stop();

            // Undoes any leftover offset from a shake that was killed partway through.
            transform.localScale = originScale;
        }

        public void ButtonSelected()
        {
            audioSource.Stop();
            Messenger.SystemMessenger.Send<IUI_Interaction_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.ButtonSelected(buttonType));

            if (buttonType == ButtonType.Keyboard)
            {
                Messenger.SystemMessenger.Send<IUI_Keyboard_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.OnKeyPressed(keyName));
            }

            if (buttonType == ButtonType.GridSetup)
            {
                // The difficulty string is set even while a countdown runs; only the grid setup
                // message is suppressed then.
                MergeManager.instance.SetDifficultyString(gridSize);
                if(!UIElement_Countdown.countingDown)
                    Messenger.SystemMessenger.Send<ISnake_SetupEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.Setup_MelmeRaGrid(gridSize));
            }
        }

        // when the melmera is found we need to reset the button fill amount
        public void MelmeRaFound()
        {
            Reset();
        }
        // and when its lost again
        public void MelmeRaLost()
        {
            Reset();
        }
    }
}
