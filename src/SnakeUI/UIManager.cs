/*
 * Turns UI button presses into menu and game messages sent through SystemMessenger, playing a
 * select sound before each one. UIManager registers its GameObject as a listener at Start, so it
 * can receive the UI interaction, AR and game event messages whose interfaces it implements; the
 * AR and game handlers here are empty. The S key sends a grid setup of size 5 and then the game
 * init message, in that order. AlignUIToCamera turns this object toward the camera by choosing the
 * configured face that is nearest to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Messenger;
using UIMessages;
using SnakeMessages;
using UnityEngine.UI;
using DG.Tweening;

namespace SnakeUI
{
    public class UIManager : MonoBehaviour, IUI_Interaction_MessageTarget, ARMessages.IAR_Vuforia_MessageTarget, ISnake_GameEvents_MessageTarget
    {
        /// <summary>
        /// Source required for playing audio
        /// </summary>
        public AudioSource audioSource;

        /// <summary>
        /// Clip played when a button is selected
        /// </summary>
        public AudioClip buttonSelectSFX;
        
        /// <summary>
        /// AlignUIToCamera measures every face's distance from this transform's position.
        /// </summary>
        public Transform arCamera;
        public Transform uiLink;
        /// <summary>
        /// Each aligner pairs a face with the local euler angles applied when that face is nearest
        /// the camera; AlignUIToCamera needs at least one entry, because Min throws on an empty
        /// sequence.
        /// </summary>
        public List<UIAligner> uiAligners = new List<UIAligner>();


        private const float menuOffScreenPosY = 30;
        private const float menuOffScreenFillValue = .1444f;
        private const float menuNavTime = .42f;

        /// <summary>
        /// Limits the inspector value to the range 0.1 to 600.
        /// </summary>
        [Range(.1f, 600)]
        public float menuAngleAdjuster;

        // Use this for initialization
        void Start()
        {
            // Registers this GameObject so messages for the interfaces this class implements reach
            // it.
            SystemMessenger.AddListener(this.gameObject);
        }

        // Update is called once per frame
        void Update()
        {
            // The setup message is sent before InitGame, with a grid size of 5.
            if (Input.GetKeyDown(KeyCode.S))
            {
                SystemMessenger.Send<ISnake_SetupEvents_MessageTarget>(new BaseEventData(EventSystem.current),(x, y) => { x.Setup_MelmeRaGrid(5); } );
                SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.InitGame(); });
            }
        }


        /// <summary>
        /// First finds the smallest camera distance to any face, then takes the first aligner whose
        /// distance equals it exactly; the same calculation on the same positions makes that match.
        /// With faces at 2 and 3 units, the first face's direction is used, and on a tie the
        /// earlier list entry wins.
        /// </summary>
        private void AlignUIToCamera()
        {
            var minDistanceToCamera = uiAligners.Min(x => Vector3.Distance(arCamera.position, x.face.position));
            transform.localEulerAngles = uiAligners.Find(x => Vector3.Distance(arCamera.position, x.face.position) == minDistanceToCamera).direction;
        }

        public void ButtonSelected(ButtonType buttonType)
        {
            // The sound plays for every button type, including the ones with no action.
            audioSource.PlayOneShot(buttonSelectSFX);

            // StartGame, Options and Tab only play the sound.
            switch (buttonType)
                    {
                case ButtonType.MainMenu:
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.Main); });
                    break;
                case ButtonType.GridMenu:
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.GridSetup); });
                    break;
                case ButtonType.StartGame:
                    break;
                case ButtonType.Options:
                    break;
                case ButtonType.Help:
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.Help); });
                    break;
                case ButtonType.HighScores:
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.HighScores); });
                    break;
                case ButtonType.HighScoresMain:
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.HighScoresMain); });
                    break;
                case ButtonType.Tab:
                    break;
                case ButtonType.MenuHighScore:
                    // Closes the keyboard menu, asks the game to save and show scores, then opens
                    // the main menu.
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(false, MenuType.HighScoresKeyboard); }); 
                    SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.SaveAndShowScores(); });
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(true, MenuType.Main); });
                    break;
                // Same as MenuHighScore, but the main menu is not opened.
                case ButtonType.SaveHighScore:                       
                    SystemMessenger.Send<IUI_Menu_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OpenMenu(false, MenuType.HighScoresKeyboard); });
                    SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.SaveAndShowScores(); });
                    break;
                case ButtonType.Restart:
                    // The static countingDown flag stops a second countdown request while one is
                    // already running.
                    if (!UIElement_Countdown.countingDown)
                        SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.StartCountdownTrigger(); });
                    break;
            }
        }


        /// <summary>
        /// These empty handlers complete the AR and game event interfaces, so those messages reach
        /// this object but change nothing.
        /// </summary>
        public void MelmeRaFound() {}
        public void MelmeRaLost() { }
        public void StartCountdownTrigger() { }
        public void StartGameTrigger() { }
        public void EndGameTrigger(Snake.EndGameType endGameType) { }
        public void GameEnded() { }
        public void InitGame() { }
        public void NextLevel() { }
        public void SaveAndShowScores() { }
    }


    /// <summary>
    /// Serializable so the uiAligners list can be edited and saved in the inspector.
    /// </summary>
    [System.Serializable]
    public class UIAligner
    {
        public Transform face;
        public Vector3 direction;
    }


}
