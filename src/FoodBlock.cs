/*
 * Gives a food block an endless pulsing scale animation through DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class FoodBlock : MonoBehaviour
{

    [Header("Animation")]
    public float tweenTime;
    float scaleX, scaleY, scaleZ;
    public Transform block;
    public float scaleRatio = 1.1f;
    public void Setup()
    {
        block = transform;
        // The target scale is the current scale divided by scaleRatio, so with 0.25 and 1.1 the
        // target is about 0.227. For this reason the final scale must be set before Setup runs.
        scaleX = transform.localScale.x / scaleRatio;
        scaleY = transform.localScale.y / scaleRatio;
        scaleZ = transform.localScale.z / scaleRatio;

        // Yoyo looping with a count of -1 shrinks to the target and grows back forever.
        transform.DOScale(new Vector3(scaleX, scaleY, scaleZ), tweenTime).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }
}
