/*
 * Shows a 3-2-1 countdown before a round and then starts the game. MelmeRaGrid_SetupComplete opens
 * this menu and broadcasts StartCountdownTrigger. That runs the StartCountdown coroutine, which
 * ticks once per second with a beep and then calls FinishCountdown and StartGame. StartGame
 * broadcasts InitGame, closes this menu and broadcasts StartGameTrigger. The static countingDown
 * flag is shared with UIElement_Button so that a countdown cannot start twice and grid-setup
 * buttons do nothing while one runs.
 */
using Messenger;
using SnakeMessages;
using UIMessages;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using UnityEngine.EventSystems;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_Countdown : UIElement_Menu, 
        ISnake_GameEvents_MessageTarget,
        ISnake_SetupEvents_MessageTarget
    {
        public Text countdown_Text;

        const float countdown_WaitTime = 0.74f;

        Coroutine countdown_Routine;
        bool countdown_Active;
        float countdown_StartTime;
        /// <summary>
        /// counter starts at 3.4 rather than 3, so rounding shows 3, 2, 1 as it drops by one each
        /// second.
        /// </summary>
        float countdown_MaxTime = 3f, counter = 3.4f;

        int maxFontSize = 140;
        int minFontSize = 77;

        public AudioSource audioSource;

        public MergeLocalization.DynamicTextAgent dta;
        /// <summary>
        /// True from the coroutine's first line until after FinishCountdown; read by
        /// StartCountdownTrigger and by grid-setup buttons.
        /// </summary>
        public static bool countingDown = false;

        // Use this for initialization
        void Start()
        {
            Messenger.SystemMessenger.AddListener(gameObject);

            image = transform.GetComponent<Image>();
            colliders = transform.GetComponentsInChildren<BoxCollider>().ToList();
        }

        // Update is called once per frame
        void Update()
        {
            if (countdown_Active)
            {
            }
        }

        IEnumerator StartCountdown()
        {
            countingDown = true;
            counter = 3.4f;
            countdown_MaxTime = 3.4f;

            countdown_Text.text = "3";

            // Open the Countdown Menu
            Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.OpenMenu(true, menuType));

            countdown_StartTime = Time.time;
            countdown_Text.fontSize = maxFontSize;
            audioSource.pitch = 1;
            audioSource.Play();
            // Trace: 3.4 shows "3"; after 1s 2.4 shows "2"; then 1.4 shows "1"; then 0.4 rounds to
            // "0". 0.4 is below 1.2, so the last beep plays at pitch 1.5. The loop ends there, and
            // the "0" is replaced in the same frame with no yield in between.
            while (counter > 1f)
            {
                yield return new WaitForSeconds(1f);
                counter -= 1f;
                countdown_Text.text = Mathf.RoundToInt(counter).ToString();
                if(counter < 1.2f)
                {
                    audioSource.pitch = 1.5f;
                }
                audioSource.Play();
            }

            countdown_Text.fontSize = minFontSize;
            // The localized text from the dynamic text agent stays on screen for the final second
            // before "GO!".
            countdown_Text.text = dta.GetValue();

            yield return new WaitForSeconds(1f);
            FinishCountdown();
            // Cleared only after StartGame has dispatched its messages, so button presses during
            // that step are still treated as mid-countdown.
            countingDown = false;
        }

        void FinishCountdown()
        {
            countdown_Text.fontSize = 133;
            countdown_Text.text = "GO!";
            countdown_Active = false;
            StartGame();
        }

        public override void OpenMenu(bool open, MenuType _menuType)
        {
            if (menuType == _menuType)
            {
                // Switches to gaze-only input whenever this menu is the target, whether it is
                // opening or closing.
                GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.gazeOnly);
                menu.SetActive(open);
                colliders.ForEach(x => x.enabled = open);
            }
            else
            {
                // Any other menu type hides this one and disables its colliders, so only the
                // targeted menu receives raycasts.
                menu.SetActive(false);
                colliders.ForEach(x => x.enabled = false);
            }
        }

        public void StartCountdownTrigger()
        {
            // Ignores repeat triggers while a countdown is already running.
            if(!countingDown)
                countdown_Routine = StartCoroutine(StartCountdown());
        }

        public void StartGameTrigger()
        {
            // Closes the countdown menu when the round-start message arrives.
            OpenMenu(false, menuType);
        }

        public void EndGameTrigger(Snake.EndGameType endGameType)
        {
        }

        public void GameEnded()
        {
        }

        public void InitGame()
        {
        }

        public void NextLevel()
        {
        }

        public void SaveAndShowScores()
        {
        }

        // we have ordered MergeBlocks to initiate next Grid setup
        public void Setup_MelmeRaGrid(int gridWidthHeight)
        {
            // we wait until the MergeBlocks have notified that setup is complete
        }

        // MergeBlocks has notified that setup is complete; we can now start the Countdown
        public void MelmeRaGrid_SetupComplete()
        {
            // Open the Countdown Menu
            Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.OpenMenu(true, menuType));
            // Sent to every game-event listener, which includes this component, whose
            // StartCountdownTrigger then launches the coroutine.
            Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.StartCountdownTrigger());
        }

        void StartGame()
        {
            // init gamestate
            Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.InitGame());

            // hide the countdown menu
            Messenger.SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.OpenMenu(false, menuType));

            // tell the game that the round has started
            Messenger.SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.StartGameTrigger());
        }
    }
}
