/*
 * The shared base for menu panels. Each subclass receives every OpenMenu broadcast and decides
 * what to do by comparing the broadcast type with its own menuType.
 */
using System.Collections.Generic;
using UIMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SnakeUI
{
    abstract public class UIElement_Menu : MonoBehaviour, IUI_Menu_MessageTarget
    {
        public GameObject menu;
        public MenuType menuType;
        public RectTransform rectTransform;
        public Image image;

        abstract public void OpenMenu(bool open, MenuType _menuType);

        /// <summary>
        /// Filled by subclasses in Start from their child box colliders; toggled together with the
        /// menu's visibility.
        /// </summary>
        public List<BoxCollider> colliders = new List<BoxCollider>();
    }
}
