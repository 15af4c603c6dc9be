/*
 * Builds the About and Loading scenes in code: About adds an AboutScreen object and a Logo
 * spinning on its Y axis with a LogoRing child spinning on Z, and Loading adds a delayed
 * AsyncSceneLoader and a text.
 */
using UnityEngine;

/// <summary>The About and Loading scenes, as the engine's loader would build them.</summary>
public static class TitleScenes
{
    public static void About()
    {
        Make.Object("AboutScreen", null).AddComponent<AboutScreen>();
        GameObject logo = Make.Object("Logo", null);
        Rotate rotate = logo.AddComponent<Rotate>();
        rotate.speed = 1f;
        rotate.spinOnYAxis = true;
        RotateLocal rotateLocal = Make.Component<RotateLocal>("LogoRing", logo.transform, Vector3.zero);
        rotateLocal.speed = 2f;
        rotateLocal.spinOnZAxis = true;
    }

    public static void Loading()
    {
        Make.Object("Loader", null).AddComponent<AsyncSceneLoader>().loadingDelay = 5f;
        Make.Text("LoadingText", null, Vector3.zero, "Loading...");
    }
}
