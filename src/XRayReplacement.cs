using UnityEngine;

/// <summary>
/// Because of ExecuteInEditMode, the replacement also applies in the editor. It lasts while the
/// component is enabled.
/// </summary>
[ExecuteInEditMode]
public class XRayReplacement : MonoBehaviour
{

    public Shader XRayShader;

    // Use this for initialization
    void OnEnable()
    {
        // Needs a Camera on this object. Only shaders with an "XRay" tag are drawn, each with the
        // subshader whose tag value matches.
        GetComponent<Camera>().SetReplacementShader(XRayShader, "XRay");
    }

    void OnDisable()
    {
        GetComponent<Camera>().ResetReplacementShader();
    }
}
