/*
 * Plays the InvertedSnake scene through Session command scripts and checks how the view sets the
 * direction, the three-second steps, growth after eating, game over at a wall or on the tail with
 * a reload seven seconds later, and waiting and pausing. Each test chains Run calls on one
 * Session, so each assertion sees all earlier commands. Snake and Head look the head up again on
 * every use, so after a reload they reach the new one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InvertedSnakeTests
{
    static InvertedSnake Snake => Session.Find("SnakeHead").GetComponent<InvertedSnake>();
    static Transform Head => Snake.snake_Head.block;

    [Theory]
    [InlineData("camera 3 0 -3", 0.2501f, 0)]
    [InlineData("camera -3 0 -3", -0.2501f, 0)]
    [InlineData("camera 0 3 -3", 0, 0.2501f)]
    [InlineData("camera 0 -3 -3", 0, -0.2501f)]
    public void EachDiagonalViewStepsTheSnakeItsWay(string view, float x, float z)
    {
        // The direction is set 0.9 s after the cube is found, before any step; steps then come
        // about 1 s and 4 s after it, so they are three seconds apart. Views from the left or
        // right give ±x, views from above or below give ±z.
        Session inverted = new Session("InvertedSnake").Run(view, "found", "wait 0.9");
        Vector3 start = Head.localPosition;
        Assert.Equal(new Vector3(x, 0, z), Snake.direction);
        inverted.Run("wait 0.2");
        Assert.Equal(start + new Vector3(x, 0, z), Head.localPosition);
        inverted.Run("wait 2.8");
        Assert.Equal(start + new Vector3(x, 0, z), Head.localPosition);
        inverted.Run("wait 0.2");
        Assert.Equal(start + new Vector3(x, 0, z) * 2, Head.localPosition);
    }

    [Fact]
    public void ViewsOutsideTheTableKeepTheLastDirection()
    {
        // Views straight ahead and straight above leave currentDirection at the -x set by the
        // first view, while holoCube.direction still follows the last view.
        Session inverted = new Session("InvertedSnake").Run("camera -3 0 -3", "wait 0.1", "camera 0 0 -5", "wait 0.1", "camera 0 5 0", "wait 0.1");
        Assert.Equal(new Vector3(-0.2501f, 0, 0), Snake.holoCube.currentDirection);
        Assert.Equal(new Vector3(0, -1, 0), Snake.holoCube.direction);
    }

    [Fact]
    public void EatingGrowsTheTailOnTheNextStepAndSpawnsFoodOnAFreeCell()
    {
        // After 7.1 s the snake has eaten, but the tail grows only on the next step; Single needs
        // exactly one Food_ transform with x below 5, and a printed line reading 1 is expected.
        Session inverted = new Session("InvertedSnake").Run("found", "wait 7.1");
        Assert.True(Snake.hasEaten);
        Assert.Empty(Snake.snake_Tail);
        Transform food = Snake.arena.outerWorld.GetComponentsInChildren<Transform>().Single(t => t.name.StartsWith("Food_") && t.position.x < 5);
        Assert.Contains("1", inverted.Output.Split('\n').Select(l => l.Trim()));
        inverted.Run("wait 3");
        Assert.Single(Snake.snake_Tail);
        Assert.Equal(Head.position - Snake.direction, Snake.snake_Tail[0].block.position);
        Assert.Equal(2, Snake.arena.spaces.Count(s => s.occupied));
        Assert.Contains(Snake.arena.spaces, s => s.occupied && Vector3.Distance(s.block.position, Snake.snake_Tail[0].block.position) < 0.1f);
        Assert.DoesNotContain(Snake.arena.spaces, s => s.occupied && Vector3.Distance(s.block.position, food.position) < 0.1f);

        // A second meal adds a segment behind the head and leaves the first where it was.
        food.position = Head.position + Snake.direction;
        inverted.Run("wait 6");
        Assert.Equal(2, Snake.snake_Tail.Count);
        Assert.Equal(3, Snake.arena.spaces.Count(s => s.occupied));
    }

    [Fact]
    public void AWallEndsTheGameAndTheSceneReloadsSevenSecondsLater()
    {
        // Heading +z for 13.1 s reaches the wall; the old head stays put for 6.8 s, and by 7.1 s
        // the scene has reloaded with a new head and no GameOverText.
        Session inverted = new Session("InvertedSnake").Run("found", "camera 0 3 -3", "wait 13.1");
        Assert.Contains("GAME-OVER!", inverted.Output);
        Assert.NotNull(Session.Find("GameOverText"));
        Vector3 stopped = Head.localPosition;
        Transform oldHead = Head;
        inverted.Run("wait 6.8");
        Assert.Equal(stopped, oldHead.localPosition);
        inverted.Run("wait 0.3");
        Assert.Equal("InvertedSnake", SceneManager.GetActiveScene().name);
        Assert.NotSame(oldHead, Head);
        Assert.Null(Session.Find("GameOverText"));
    }

    [Fact]
    public void BitingTheTailEndsTheGame()
    {
        Session inverted = new Session("InvertedSnake").Run("found", "wait 1.1");
        // Putting the first pooled tail block in the head's path makes the next step a bite, which
        // ends play.
        Transform tail = Snake.tailPool[0];
        tail.position = Head.position + Snake.direction;
        inverted.Run("wait 3");
        Assert.Contains("GAME-OVER!", inverted.Output);
        Assert.False(Snake.gamePlaying);
    }

    [Fact]
    public void TheSnakeWaitsForTheCubeAndLostFoundAndSpacePauseAndResume()
    {
        // Before the cube is found, time is stopped and the head waits; lost stops the head again,
        // a first Space pauses it even when found, and a second Space resumes it.
        Session inverted = new Session("InvertedSnake").Run("wait 2");
        Vector3 start = Head.localPosition;
        Assert.Equal(0f, Time.timeScale);
        inverted.Run("found", "wait 1.1");
        Vector3 moved = Head.localPosition;
        Assert.NotEqual(start, moved);
        inverted.Run("lost", "wait 4");
        Assert.Equal(moved, Head.localPosition);
        inverted.Run("found", "key Space", "wait 4");
        Assert.Equal(moved, Head.localPosition);
        inverted.Run("key Space", "wait 3");
        Assert.NotEqual(moved, Head.localPosition);
    }
}
