/*
 * Gives the scene builders helpers that create objects and attach components in one call. Object
 * places a new object under an optional parent at a local position. The other helpers add a box
 * collider, an audio source, a text or a mesh renderer and fill in its first settings.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a scene file would hold, made in code: objects with their place in the hierarchy,
/// blank placeholders for art.
/// </summary>
public static class Make
{
    public static GameObject Object(string name, Transform parent, Vector3 localPosition)
    {
        GameObject made = new GameObject(name);
        // Passing false keeps the new object's local values instead of shifting them to hold its
        // world place. A null parent leaves the object at the root.
        if (parent != null) made.transform.SetParent(parent, false);
        made.transform.localPosition = localPosition;
        return made;
    }

    public static GameObject Object(string name, Transform parent) => Object(name, parent, Vector3.zero);

    public static T Component<T>(string name, Transform parent, Vector3 localPosition) where T : Component =>
        Object(name, parent, localPosition).AddComponent<T>();

    public static BoxCollider Box(GameObject on, bool trigger)
    {
        BoxCollider box = on.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        return box;
    }

    public static AudioSource Audio(GameObject on, string clip)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        // Every source gets a fresh clip named by the argument, even when that name is null.
        source.clip = new AudioClip(clip);
        return source;
    }

    public static Text Text(string name, Transform parent, Vector3 localPosition, string text)
    {
        Text label = Component<Text>(name, parent, localPosition);
        label.text = text;
        return label;
    }

    public static MeshRenderer Renderer(GameObject on, string material, Color color)
    {
        MeshRenderer renderer = on.AddComponent<MeshRenderer>();
        // Each call makes its own material, so changing one renderer's colour leaves the others as
        // they are.
        renderer.sharedMaterial = new Material(Shader.Find(material)) { color = color };
        return renderer;
    }
}
