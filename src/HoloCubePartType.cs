/*
 * Names the parts of a holographic cube: six faces, then twelve edges grouped as top, middle and
 * bottom, followed by further position names.
 */
using UnityEngine;


public enum HoloCubePartType
{
    Face_Top,
    Face_Bottom,
    Face_Left,
    Face_Right,
    Face_Back,
    Face_Front,

    Edge_TopBack,
    Edge_TopFront,
    Edge_TopLeft,
    Edge_TopRight,

    Edge_MidBackLeft,
    Edge_MidBackRight,
    Edge_MidFrontLeft,
    Edge_MidFrontRight,

    Edge_BottomBack,
    Edge_BottomFront,
    Edge_BottomLeft,
    Edge_BottomRight,

    /// <summary>
    /// These camel-case members carry implicit values that continue after the edges, starting at 18
    /// for topLeftFront, so reordering any earlier member shifts them.
    /// </summary>
    topLeftFront,
    topRightFront,
    topFront,
    bottomFront,
    topLeft,
    topRight,
    bottomRightBack,
    bottomLeftBack,
    bottomLeftFront,
    bottomRightFront,
    topLeftBack,
    topRightBack,
    topLeftBackHalf,
    bottomLeftBackHalf,
    topRightFrontHalf,
    topLeftFrontHalf,
    bottomLeftFrontHalf,
    bottomRightFrontHalf
};
