/*
 * Checks Snake scene behaviour through SnakeMechanics: portals, level events, block highlighting,
 * the game root's visibility and the chosen difficulty. Record registers an EventRecorder with
 * SystemMessenger so that a test can read the SnakeEvent values sent during play. NextLevel
 * broadcasts a level change to registered ISnake_GameEvents_MessageTarget implementers in place of
 * the game.
 */
using System.Collections.Generic;
using System.Linq;
using Messenger;
using Snake;
using SnakeMessages;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SnakeMechanicsTests
{
    /// <summary>
    /// Keeps each SnakeEvent it receives, in order; SnakeTrigger calls are ignored.
    /// </summary>
    class EventRecorder : MonoBehaviour, ISnake_Environment_MessageTarget
    {
        public List<SnakeEventType> events = new List<SnakeEventType>();
        public void SnakeTrigger(Transform trigger) { }
        public void SnakeEvent(SnakeEventType snakeEventType) => events.Add(snakeEventType);
    }

    static SnakeMechanics Mechanics => MergeManager.instance.snakeGameRoot.GetComponent<SnakeMechanics>();

    static List<SnakeEventType> Record()
    {
        EventRecorder recorder = new GameObject("Recorder").AddComponent<EventRecorder>();
        SystemMessenger.AddListener(recorder.gameObject);
        return recorder.events;
    }

    static void NextLevel() =>
        SystemMessenger.Send<ISnake_GameEvents_MessageTarget>(new BaseEventData(EventSystem.current), (x, y) => x.NextLevel());

    [Fact]
    public void PortalsOpenOnAPortalLevelAndWarpTheSnakeToTheOtherPortal()
    {
        // Looks at the world origin through the countdown, so play begins without steering.
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.2", "look 0 0 0", "wait 4.4");
        List<SnakeEventType> events = Record();
        // After the first level change and 12.1 s, the portals are still hidden.
        NextLevel();
        snake.Run("wait 12.1");
        Assert.False(Mechanics.portalPoint001.gameObject.activeSelf);
        NextLevel();
        Transform portal1 = Mechanics.portalPoint001, portal2 = Mechanics.portalPoint002;
        // Polls every 0.1 s, at most 121 times, until the first portal shows after the second
        // level change.
        for (int i = 0; i < 121 && !portal1.gameObject.activeSelf; i++) snake.Run("wait 0.1");
        Assert.True(portal1.gameObject.activeSelf && portal2.gameObject.activeSelf);
        Assert.True(SnakeMechanics.gamePlaying);
        // The exit portal sits on a block of an active face part.
        Assert.Contains(SnakeMechanics.GetActiveCubeParts().Where(p => p.type == CubePartType.Face).SelectMany(p => p.blocks), b => b.block.localPosition == portal2.localPosition);

        // Moving the first portal onto the head sets off the warp within 0.04 s: the head jumps to
        // the second portal, both portals hide, a Warp event is sent and the warp clip plays.
        portal1.localPosition = Mechanics.snake.localPosition;
        snake.Run("wait 0.04");
        Assert.Equal(portal2.localPosition, Mechanics.snake.localPosition);
        Assert.False(portal1.gameObject.activeSelf || portal2.gameObject.activeSelf);
        Assert.Equal(SnakeEventType.Warp, events.Last());
        Assert.Equal("SnakeWarp", Session.Find("SnakeAudio").GetComponent<AudioSource>().played.Last().name);
    }

    [Fact]
    public void ReachingTheNextLevelDuringPlaySendsTheLevelEvent()
    {
        Session snake = new Session("Snake", seed: 2).Run(Session.PlayGrid5);
        List<SnakeEventType> events = Record();
        // With seed 2, keeps eating until the level index leaves 0.
        for (int i = 0; i < 400 && SnakeMechanics.gameLevelIndex == 0; i++)
        {
            Vector3 food = FoodPool.foodBlock.transform.position;
            snake.Run($"look {food.x} {food.y} {food.z}", "wait 0.1");
        }
        // Exactly one Level event among three Eat events, and an Eat event comes right after it.
        Assert.Single(events, e => e == SnakeEventType.Level);
        Assert.Equal(3, events.Count(e => e == SnakeEventType.Eat));
        Assert.Equal(SnakeEventType.Eat, events[events.IndexOf(SnakeEventType.Level) + 1]);
    }

    [Fact]
    public void TheBlockUnderTheHeadIsHighlightedAndTheOthersKeepTheirMaterials()
    {
        new Session("Snake").Run(Session.PlayGrid5);
        List<CubeBlock> blocks = Mechanics.cubeParts.SelectMany(p => p.blocks).ToList();
        // Exactly one block carries the highlight material, and it is the block last occupied;
        // each of the others keeps the edge or normal material according to its isEdge flag.
        CubeBlock under = blocks.Single(b => b.block.GetComponent<Renderer>().sharedMaterial == Mechanics.highlightMaterial);
        Assert.Equal(Mechanics.lastOccupied_CubeBlock, under);
        Assert.All(blocks.Where(b => b != under), b => Assert.Same(b.isEdge ? Mechanics.edgeMaterial : Mechanics.normalMaterial, b.block.GetComponent<Renderer>().sharedMaterial));
    }

    [Fact]
    public void TheGameRootHidesAfterTheTitleAndTheFirstRecognitionPlaysItsEffect()
    {
        Session snake = new Session("Snake").Run("wait 0.1");
        Assert.True(MergeManager.instance.snakeGameRoot.activeSelf);
        // The root is shown during the title, hidden after the tap, and shown again once the cube
        // is found.
        snake.Run("tap", "wait 0.1");
        Assert.False(MergeManager.instance.snakeGameRoot.activeSelf);
        snake.Run("found", "wait 0.1", "lost", "found");
        Assert.True(MergeManager.instance.snakeGameRoot.activeSelf);
        // After the found, lost, found sequence the recognition effect holds 300 particles.
        Assert.Equal(300, Session.Find("PS_CubeRecognised").GetComponent<ParticleSystem>().particleCount);
    }

    [Fact]
    public void TheDifficultyIsThatOfTheGridButtonChosen()
    {
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Play", "wait 1.4");
        // Before a grid is chosen, the difficulty name is empty.
        Assert.Equal(string.Empty, MergeManager.instance.GetDifficultyString());
        snake.Run("look Grid_7", "wait 1.2");
        Assert.Equal("Normal", MergeManager.instance.GetDifficultyString());
    }
}
