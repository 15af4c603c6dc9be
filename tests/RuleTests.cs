/*
 * Tests three rules in isolation, each on an empty scene from Fresh.Scene with GameObjects built
 * by hand: how CubePart.Setup reads a part's ID, type, blocks, conductors and barrier from child
 * names and colliders; which receivers SystemMessenger.Send reaches; and when
 * CornerCube.SetCornerCubeActiveState keeps the cube shown.
 */
using System;
using System.Collections.Generic;
using Messenger;
using Snake;
using UIMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Records each key name it is sent, so the messenger test can tell which components were
    /// reached.
    /// </summary>
    class KeyListener : MonoBehaviour, IUI_Keyboard_MessageTarget
    {
        public List<string> keys = new List<string>();
        public void OnKeyPressed(string keyName) => keys.Add(keyName);
    }

    [Fact]
    public void CubePartSetupReadsFacesAndEdgesFromTheirNames()
    {
        Fresh.Scene();
        GameObject face = new GameObject("Front");
        Fresh.Child(face, "LOCATOR", new Vector3(0, 1, 0));
        // This x of 0.8754 is slightly off; the test expects Setup to mark this block as a corner
        // and leave its local x at exactly 0.875, while the block at x 0.25 is not a corner.
        GameObject corner = Fresh.Child(face, "Block", new Vector3(0.8754f, 1.5f, -0.875f));
        GameObject middle = Fresh.Child(face, "Block", new Vector3(0.25f, 1.5f, 0));
        corner.AddComponent<BoxCollider>();
        middle.AddComponent<BoxCollider>();
        CubePart facePart = new CubePart { parent = face.transform };
        facePart.Setup();

        Assert.Equal(CubePartID.Front, facePart.partID);
        Assert.Equal(CubePartType.Face, facePart.type);
        Assert.Equal(2, facePart.blocks.Count);
        Assert.True(facePart.blocks[0].isCorner);
        Assert.Equal(0.875f, corner.transform.localPosition.x);
        Assert.False(facePart.blocks[1].isCorner);
        // Face blocks keep solid colliders; the edge block further down is expected to be a
        // trigger.
        Assert.False(facePart.blocks[0].boxCollider.isTrigger);

        GameObject edge = new GameObject("EDGES_FrontRight");
        Fresh.Child(edge, "LOCATOR", Vector3.zero);
        GameObject barrier = Fresh.Child(edge, "BARRIER", Vector3.zero);
        // The conductor is inactive yet is still expected to be counted in conductors.
        Fresh.Child(barrier, "Conductor_1", Vector3.zero).SetActive(false);
        Fresh.Child(barrier, "Fence", Vector3.zero);
        Fresh.Child(edge, "EdgeBlock", new Vector3(1.2f, 1.2f, 0)).AddComponent<BoxCollider>();
        CubePart edgePart = new CubePart { parent = edge.transform };
        edgePart.Setup();

        Assert.Equal(CubePartID.FrontRight, edgePart.partID);
        Assert.Equal(CubePartType.Edge, edgePart.type);
        // Setup is expected to hide the barrier of an edge part.
        Assert.False(barrier.activeSelf);
        Assert.Single(edgePart.conductors);
        Assert.Single(edgePart.blocks);
        Assert.True(edgePart.blocks[0].isEdge && edgePart.blocks[0].boxCollider.isTrigger);

        // An EDGES_ name whose remainder is no known part ID makes Setup throw ArgumentException.
        GameObject foo = new GameObject("EDGES_Foo");
        Fresh.Child(foo, "BARRIER", Vector3.zero);
        CubePart unknown = new CubePart { parent = foo.transform };
        Assert.Throws<ArgumentException>(() => unknown.Setup());
    }

    [Fact]
    public void SystemMessengerReachesOnlyActiveRegisteredImplementers()
    {
        Fresh.Scene();
        GameObject listening = new GameObject("Listening");
        KeyListener first = listening.AddComponent<KeyListener>();
        KeyListener second = listening.AddComponent<KeyListener>();
        listening.AddComponent<AudioSource>();
        GameObject hidden = new GameObject("Hidden");
        KeyListener inactive = hidden.AddComponent<KeyListener>();
        hidden.SetActive(false);
        GameObject other = new GameObject("Other");
        other.AddComponent<AudioSource>();
        KeyListener unregistered = new GameObject("Unregistered").AddComponent<KeyListener>();
        // Three registrations: an active object with two implementers and an AudioSource, an
        // inactive one, and one with no implementer, which Send must pass over without throwing.
        SystemMessenger.AddListener(listening);
        SystemMessenger.AddListener(hidden);
        SystemMessenger.AddListener(other);

        SystemMessenger.Send<IUI_Keyboard_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.OnKeyPressed("Q"));

        // Both components on the one active object receive the message once each; the inactive
        // object and the one never registered receive nothing.
        Assert.Equal(new[] { "Q" }, first.keys);
        Assert.Equal(new[] { "Q" }, second.keys);
        Assert.Empty(inactive.keys);
        Assert.Empty(unregistered.keys);
    }

    [Fact]
    public void CornerCubeStaysOnlyWhileActiveWithAnActiveBarrier()
    {
        Fresh.Scene();
        GameObject open = new GameObject("Open"), closed = new GameObject("Closed");
        open.SetActive(false);
        CornerCube cube = new GameObject("Corner").AddComponent<CornerCube>();
        cube.barriers = new List<GameObject> { open, closed };

        cube.SetCornerCubeActiveState();
        Assert.True(cube.gameObject.activeSelf);

        closed.SetActive(false);
        cube.SetCornerCubeActiveState();
        // With no barrier active, the cube is hidden.
        Assert.False(cube.gameObject.activeSelf);

        closed.SetActive(true);
        cube.SetCornerCubeActiveState();
        // Turning a barrier back on is expected to leave the cube hidden; this method is not
        // expected to show it again.
        Assert.False(cube.gameObject.activeSelf);

        cube.gameObject.SetActive(true);
        cube.barriers.Clear();
        cube.SetCornerCubeActiveState();
        // An empty barrier list counts as no active barrier, so the cube, active again, is hidden.
        Assert.False(cube.gameObject.activeSelf);
    }
}
