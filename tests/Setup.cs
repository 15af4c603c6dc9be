using UnityEngine;
using Xunit;

// The engine's state is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
    static bool added;

    /// <summary>An empty scene, so no object of another test is left.</summary>
    public static void Scene()
    {
        if (!added)
        {
            Host.Start(null);
            Engine.AddScene("Empty", () => { });
        }
        added = true;
        Engine.LoadScene("Empty");
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }
}
