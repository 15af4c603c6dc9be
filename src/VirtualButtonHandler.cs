/*
 * Registers itself with the Vuforia virtual button on the same GameObject and logs presses and
 * releases.
 */
using UnityEngine;
using Vuforia;

public class VirtualButtonHandler : MonoBehaviour, IVirtualButtonEventHandler
{
    public delegate void OnDockEvent(bool docked);

    [Header("Vuforia and Virtual Buttons")]
    VirtualButtonBehaviour virtualButton;


    public static OnDockEvent onDocked;

    // Use this for initialization
    void Start()
    {
        // Needs a VirtualButtonBehaviour on this GameObject. The press and release methods are
        // called only after this registration.
        virtualButton = GetComponent<VirtualButtonBehaviour>();
        virtualButton.RegisterEventHandler(this);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnButtonPressed(VirtualButtonBehaviour vb)
    {
        Debug.Log("Button Pressed");
    }

    public void OnButtonReleased(VirtualButtonBehaviour vb)
    {
        Debug.Log("Button Released");
    }
}
