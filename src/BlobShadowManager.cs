/*
 * Keeps one shared blob shadow transform. PlaceBlobShadow parents it to a given object and copies
 * that object's position and rotation. ResetBlobShadow returns it to this manager's local origin.
 */
using UnityEngine;

public class BlobShadowManager : MonoBehaviour
{
    public static BlobShadowManager instance;
    public Transform blobShadow;

    void Awake()
    {
        // The first instance becomes the shared one, and any later copy destroys its whole
        // GameObject at once.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }


    public void PlaceBlobShadow(Transform newObjectTransform)
    {
        if (blobShadow.parent != newObjectTransform)
        {
            blobShadow.parent = newObjectTransform;
        }
        blobShadow.position = newObjectTransform.position;
        blobShadow.rotation = newObjectTransform.rotation;
        // Unit local scale makes the shadow's world scale match its new parent's scale.
        blobShadow.localScale = Vector3.one;
    }
    public void ResetBlobShadow()
    {
        blobShadow.parent = transform;
        blobShadow.localPosition = Vector3.zero;
    }

    public void SetBlobScale(Vector3 newScale)
    {
    }
}
