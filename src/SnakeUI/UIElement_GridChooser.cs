/*
 * The menu for choosing a grid size. It shows itself when an OpenMenu broadcast names its own menu
 * type and hides itself for any other type, toggling its box colliders to match so hidden buttons
 * cannot be raycast.
 */
using Messenger;
using UIMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

namespace SnakeUI
{
    using Messenger = global::Messenger;

    public class UIElement_GridChooser : UIElement_Menu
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
