/*
 * An on-screen keyboard for entering up to three initials before a high score is saved. Key names
 * arrive through OnKeyPressed from keyboard buttons and fill the three Text slots from left to
 * right; backspace clears them from right to left. Every change rewrites the "PlayerName"
 * PlayerPrefs entry, which falls back to "---" when all slots are empty. Opening the menu switches
 * to gaze-only input, and closing it switches back to tap-only. An OpenMenu for any other menu
 * type also clears the entered initials.
 */
using Messenger;
using UIMessages;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections.Generic;
using SnakeMessages;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_HighScoresKeyboard : UIElement_Menu,
        IUI_Keyboard_MessageTarget,
        IUI_Menu_MessageTarget
    {
        public List<Text> initialTexts = new List<Text>();

        const string okButtonKey = "OK", backspaceButtonKey = "BackSpace";

        // Use this for initialization
        void Start()
        {
            Messenger.SystemMessenger.AddListener(gameObject);

            colliders = transform.GetComponentsInChildren<BoxCollider>().ToList();
            // Clears the slots and writes "---" so PlayerName is defined before any key is
            // pressed.
            ResetInitials();
            SetPlayerName();
        }

        void EnterInitial(string initial)
        {
            // Fills the first empty slot. Once the first two are filled, every further letter goes
            // to the third slot and overwrites what is there.
            if (initialTexts[0].text == string.Empty)
            {
                initialTexts[0].text = initial;
            }
            else if (initialTexts[0].text != string.Empty && initialTexts[1].text == string.Empty)
            {
                initialTexts[1].text = initial;
            }
            else if (initialTexts[0].text != string.Empty && initialTexts[1].text != string.Empty)
            {
                initialTexts[2].text = initial;
            }
            SetPlayerName();
        }

        void RemoveInitial()
        {
            // Clears the rightmost filled slot. If all slots are already empty, the last branch
            // just clears slot 0 again.
            if (initialTexts[2].text != string.Empty)
            {
                initialTexts[2].text = string.Empty;
            }
            else if (initialTexts[2].text == string.Empty && initialTexts[1].text != string.Empty)
            {
                initialTexts[1].text = string.Empty;
            }
            else if (initialTexts[2].text == string.Empty && initialTexts[1].text == string.Empty)
            {
                initialTexts[0].text = string.Empty;
            }
            SetPlayerName();
        }

        void ResetInitials()
        {
            initialTexts[0].text = string.Empty;
            initialTexts[1].text = string.Empty;
            initialTexts[2].text = string.Empty;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                // The A key wipes every PlayerPrefs entry, stored scores and names included, and
                // then resets the name to "---".
                PlayerPrefs.DeleteAll();
                ResetInitials();
                SetPlayerName();
            }
        }

        void SetPlayerName()
        {
            // Any non-empty slot counts as a name, so a single initial such as "Q" is stored as
            // "Q".
            bool playerNameEmpty = true;
            foreach (var letter in initialTexts)
            {
                if (letter.text != string.Empty)
                {
                    playerNameEmpty = false;
                    break;
                }
            }
            if (!playerNameEmpty)
            {
                PlayerPrefs.SetString("PlayerName", initialTexts[0].text + initialTexts[1].text + initialTexts[2].text);
            }
            else
            {
                PlayerPrefs.SetString("PlayerName", "---");
            }
        }

        public void OnKeyPressed(string keyName)
        {
            // "OK" falls through both branches and has no effect in this class.
            if (keyName != okButtonKey && keyName != backspaceButtonKey)
            {
                EnterInitial(keyName);
            }
            else
            {
                if (keyName == backspaceButtonKey)
                {
                    RemoveInitial();
                }
            }
        }

        public override void OpenMenu(bool open, MenuType _menuType)
        {
            if (menuType == _menuType)
            {
                if (open)
                {
                    GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.gazeOnly);
                }
                else
                {
                    GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.tapOnly);
                }
                menu.SetActive(open);
                colliders.ForEach(x => x.enabled = open);
            }
            else
            {
                // Another menu being opened resets input to tap-only and discards the partly typed
                // initials.
                GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.tapOnly);
                menu.SetActive(false);
                colliders.ForEach(x => x.enabled = false);
                ResetInitials();
                SetPlayerName();
            }
        }
    }
}
