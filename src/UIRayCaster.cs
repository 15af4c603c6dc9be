/*
 * Each frame, UIRayCaster casts a ray along the camera's forward direction against the UI layers
 * and reports what it hits through SystemMessenger. The last hit is remembered between frames.
 * When the hit changes, a cast message goes out for the new element and a lost message for the
 * previous one. While nothing is hit, a lost message goes out every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Messenger;
using UIMessages;



public class UIRayCaster : MonoBehaviour
{
    public Camera casterCamera;
    public LayerMask uiLayerMask;

    private RaycastHit rayHit;
    private Transform lastButtonTransform;
    private Transform currentButtonTransform;

    // Use this for initialization
    void Start () {
		
	}

	// Update is called once per frame
	void Update () {
        if (Physics.Raycast(casterCamera.transform.position, casterCamera.transform.forward, out rayHit, 9999999f, uiLayerMask))
        {
            currentButtonTransform = rayHit.transform;

            // On the first hit the previous transform is still null, so OnUILost receives null.
            if (lastButtonTransform != currentButtonTransform)
            {
                SystemMessenger.Send<IUI_RayCast_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OnUICast(currentButtonTransform); });
                SystemMessenger.Send<IUI_RayCast_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OnUILost(lastButtonTransform); });
            }            
        }
        else
        {
            currentButtonTransform = null;
            SystemMessenger.Send<IUI_RayCast_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => { x.OnUILost(lastButtonTransform); });
        }

        // After a miss this becomes null, so later misses send OnUILost with null.
        lastButtonTransform = currentButtonTransform;
    }
}
