/*
 * The main menu. When an OpenMenu broadcast names it, it switches input to tap-only on open and
 * shows or hides itself to match. Any other menu type hides it and disables its colliders.
 */
using Messenger;
using UIMessages;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_MainMenu : UIElement_Menu
    {
        // Use this for initialization
        void Start()
        {
            Messenger.SystemMessenger.AddListener(gameObject);

            image = transform.GetComponent<UnityEngine.UI.Image>();
            colliders = transform.GetComponentsInChildren<BoxCollider>().ToList();
        }

        public override void OpenMenu(bool open, MenuType _menuType)
        {

            if (menuType == _menuType)
            {
                if (open)
                {
                    GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.tapOnly);
                }

                menu.SetActive(open);
                colliders.ForEach(x => x.enabled = open);
            }
            else
            {
                menu.SetActive(false);
                colliders.ForEach(x => x.enabled = false);
            }
        }
    }
}
