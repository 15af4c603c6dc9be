/*
 * Describes platform parts made of blocks whose emission pulses. Creating a PlatformBlock starts
 * an endless yoyo DOTween tween of the block material's emission colour toward a darker shade of
 * its base colour. PlatformPart.Setup, which needs parent assigned first, takes its name and
 * CubePartID from that parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Snake;

namespace Snake
{
    [System.Serializable]
    public class PlatformBlock
    {
        public Transform block;
        public MeshRenderer renderer;
        public Tweener tweener;//tween the emission color
        float tweenTime = 4f;

        public PlatformBlock(Transform _block, MeshRenderer _renderer)
        {
            block = _block;
            renderer = _renderer;

            TweenEmission(1f);
        }

        /// <summary>
        /// Dividing the value by 2.5 turns a base value of 1.0 into 0.4. A divider of 2 halves the
        /// 4-second cycle to 2 seconds. Accessing material gives this renderer its own material
        /// instance.
        /// </summary>
        public void TweenEmission(float intensityDivider)
        {
            renderer.material.EnableKeyword("_EMISSION");

            float hue;
            float saturation;
            float value;

            Color.RGBToHSV(renderer.material.color, out hue, out saturation, out value);

            value /= 2.5f;

            Color emissionColor = Color.HSVToRGB(hue, saturation, value);

            tweener = renderer.material.DOColor(emissionColor, "_EmissionColor", tweenTime / intensityDivider).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
    }

    [System.Serializable]
    public class PlatformPart
    {
        public string name;
        public Transform parent;
        public CubePartID partID;

        public List<PlatformBlock> blocks = new List<PlatformBlock>();

        float faceExtent = 0.875f;

        public PlatformPart()
        {
            
        }

        /// <summary>
        /// Enum.Parse throws when the parent name is not a CubePartID member name.
        /// </summary>
        public void Setup()
        {
            name = parent.name;
            partID = (CubePartID)System.Enum.Parse(typeof(CubePartID), name);
        }
    }
}
