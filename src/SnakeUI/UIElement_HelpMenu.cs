/*
 * The help menu panel. It becomes visible only for an OpenMenu broadcast carrying its own type,
 * and any other type hides it and disables its colliders.
 */
using Messenger;
using UIMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_HelpMenu : UIElement_Menu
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
