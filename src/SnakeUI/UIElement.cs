using UnityEngine;
using UnityEngine.UI;

namespace SnakeUI
{
	/// <summary>
	/// Abstract Class representing UI Shown in Game.
	/// </summary>
    public abstract class UIElement : MonoBehaviour
    {
		//==== Public Variables
		public UIElementType uiElementType;			// setting type
        
		//==== Connections
		public GameObject gameObject;
		/// <summary>
		/// These references are assigned by hand, not looked up at runtime.
		/// </summary>
		public RectTransform rectTransform;
	}
}
