/*
 * Plays the ExternalSnake scene through Session command scripts and checks the intro, the
 * look-to-start countdown, timed steps and edge jumps, eating, the tail bite with restart, and
 * freezing while the cube is lost. Each test builds its own Session and chains Run calls, so every
 * assertion sees the state left by all commands before it. Objects are looked up by name through
 * Session.Find, and a null result is how a test checks that an object is gone or not yet made.
 * Timings in the waits are the delays the game is expected to keep.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ExternalSnakeTests
{
    /// <summary>
    /// Both accessors look the head up again on every use, so after the game starts or the scene
    /// reloads they reach the current SnakeHead; if no SnakeHead exists, GetComponent is called on
    /// null and throws.
    /// </summary>
    static ExternalSnake Snake => Session.Find("SnakeHead").GetComponent<ExternalSnake>();
    static Transform Head => Snake.snake_Head.block;

    /// <summary>From (6, 0, 0): the cube found, the instructions shown, GameStarter looked at until the game starts.</summary>
    static Session Started(int seed = 0) =>
        new Session("ExternalSnake", seed: seed).Run("camera 6 0 0", "found", "wait 1.5", "look GameStarter", "wait 3.1");

    /// <summary>Puts the food on the cell the head steps to next, and waits for that step.</summary>
    static void FeedNext(Session session)
    {
        // The 0.8 s wait covers one step at the first speed; after meals the interval shrinks (0.7
        // to 0.74 s after one meal, as a later test expects), so the wait still reaches the step
        // onto the food.
        Snake.foodBlock.position = Head.position + Snake.current_Direction;
        session.Run("wait 0.8");
    }

    [Fact]
    public void FindingTheCubePlaysTheIntroAndShowsTheInstructionsOnTheNearestFace()
    {
        // The camera sits off centre on the +x side, and the final x > 1.2 check expects the
        // instructions on that face; the waits bracket their delay: absent 1.3 s after the cube is
        // found, present by 1.5 s.
        Session external = new Session("ExternalSnake").Run("camera 6 0.5 0", "found", "wait 0.1");
        Assert.Equal(300, Session.Find("PS_CubeStart").GetComponent<ParticleSystem>().particleCount);
        Assert.Equal("StartGame", Session.Find("GameMechanics").GetComponent<AudioSource>().played.Single().name);
        Assert.Null(Session.Find("Instructions"));
        external.Run("wait 1.2");
        Assert.Null(Session.Find("Instructions"));
        external.Run("wait 0.2");
        Assert.True(Session.Find("Instructions").transform.position.x > 1.2f);
    }

    [Fact]
    public void LookingAtGameStarterCountsDownAndStartsAndLookingAwayResets()
    {
        Session external = new Session("ExternalSnake").Run("found", "wait 1.5", "look GameStarter", "wait 1");
        Text counter = Session.Find("StartCounter").GetComponent<Text>();
        // One second of looking takes the counter to 2; looking away puts the prompt back, and
        // looking again restarts the count, so 2.1 s later it reads 1 and the game has not yet
        // started.
        Assert.Equal("2", counter.text);
        external.Run("look 0 5 0", "wait 0.1");
        Assert.Equal("Look Here to Start", counter.text);
        external.Run("look GameStarter", "wait 2.1");
        Assert.Equal("1", counter.text);
        Assert.Null(Session.Find("SnakeHead"));
        external.Run("wait 1");
        Assert.Contains("GAME STARTING", external.Output);
        Assert.NotNull(Session.Find("SnakeHead"));
        Assert.Null(Session.Find("GameMechanics"));
        Assert.Equal(400, Session.Find("PS_CubeMain").GetComponent<ParticleSystem>().particleCount);

        // Space starts the game at once, without the cube being found or GameStarter being looked
        // at.
        Session spaced = new Session("ExternalSnake").Run("key Space");
        Assert.Contains("GAME STARTING", spaced.Output);
        Assert.NotNull(Session.Find("SnakeHead"));
        // Space starts the game once, and again during play does nothing.
        spaced.Run("wait 0.5", "key Space", "wait 0.5");
        // Splitting on the marker gives one more piece than it occurs, so one piece left after
        // Skip(1) means it was printed once.
        Assert.Single(spaced.Output.Split("GAME STARTING").Skip(1));
        Assert.DoesNotContain("Exception", spaced.Output);
    }

    [Fact]
    public void TheSnakeStepsOnATimerTurnsTowardTheFacesLookedAtAndCrossesEdges()
    {
        Session external = Started();
        Vector3 start = Head.localPosition;
        external.Run("wait 0.8");
        Assert.Equal(start + new Vector3(-0.2501f, 0, 0), Head.localPosition);
        // Viewing from above and in front turns the snake to -z; 3.3 s later it has reached the
        // top-front edge, jumped, turned to -y and sits just below y 1 with z near -1.125.
        external.Run("camera 0 5 -5", "wait 0.8");
        Assert.Equal(new Vector3(0, 0, -0.2501f), Snake.current_Direction);
        external.Run("wait 3.3");
        Assert.Contains("JUMP:  Edge_TopFront", external.Output);
        Assert.Equal(new Vector3(0, -0.2501f, 0), Snake.current_Direction);
        Assert.InRange(Head.localPosition.z, -1.13f, -1.12f);
        Assert.True(Head.localPosition.y < 1);
        external.Run("wait 0.8");
        Assert.Contains("NO NO NO NO NO NO NO 001!!!", external.Output);
        Assert.Equal(new Vector3(0, -0.2501f, 0), Snake.current_Direction);
    }

    [Fact]
    public void EatingGrowsTheTailSpeedsUpChangesThePlatformColourAndRespawnsFood()
    {
        // With this seed the first food would land on the snake if its cells were not marked first.
        Session external = Started(seed: 62);
        Transform eaten = Snake.foodBlock;
        // With seed 62 the food must still avoid every snake cell, including the head.
        Assert.DoesNotContain(Snake.snake_Tail.Select(t => t.block).Append(Head), b => Vector3.Distance(b.position, eaten.position) < 0.1f);
        Renderer platform = Session.Find("CubePlatform").GetComponent<Renderer>();
        Assert.Equal(Color.cyan, platform.material.color);
        FeedNext(external);
        Assert.False(eaten.gameObject.activeSelf);
        Assert.NotSame(eaten, Snake.foodBlock);
        // The label reads 4 right after the meal; after the next step the tail holds three blocks,
        // which with the head make the four occupied cells.
        Assert.Equal("Tail Length:  4", Snake.ui_Text_Score.text);
        Assert.DoesNotContain(Snake.tailPool, t => t == eaten);
        Assert.Equal(Color.green, platform.material.color);
        Assert.Equal(80, Session.Find("PS_FoodEat").GetComponent<ParticleSystem>().particleCount);
        external.Run("wait 0.9");
        Assert.Equal(3, Snake.snake_Tail.Count);
        List<GridSpace> occupied = Snake.arena.spaces.Where(s => s.occupied).ToList();
        Assert.Equal(4, occupied.Count);
        Assert.All(Snake.snake_Tail.Select(t => t.block).Append(Head), b => Assert.Contains(occupied, s => Vector3.Distance(s.block.position, b.position) < 0.1f));
        Assert.DoesNotContain(occupied, s => Vector3.Distance(s.block.position, Snake.foodBlock.position) < 0.1f);

        List<float> steps = new List<float>();
        // Sixty frames of about 1/30 s; moves is reset after every frame, so a frame is recorded
        // only when the move sound gained a clip in it, that is, when the snake stepped.
        for (int frame = 0, moves = Snake.audioSource_Move.played.Count; frame < 60; frame++, moves = Snake.audioSource_Move.played.Count)
        {
            external.Run("wait 0.0334");
            if (Snake.audioSource_Move.played.Count > moves) steps.Add(Time.time);
        }
        Assert.InRange(steps[1] - steps[0], 0.7f, 0.74f);

        // The colour follows the meal count: cyan before any, green after one, magenta after three
        // and cyan again after four.
        FeedNext(external);
        FeedNext(external);
        Assert.Equal(Color.magenta, platform.material.color);
        external.Run("wait 3");
        FeedNext(external);
        Assert.Equal(Color.cyan, platform.material.color);
    }

    [Fact]
    public void BitingTheTailEndsTheGameAndTheRestartButtonReloadsTheScene()
    {
        Session external = Started();
        // Putting the first tail block on the cell ahead makes the next step land on the tail.
        Snake.snake_Tail[0].block.position = Head.position + Snake.current_Direction;
        external.Run("wait 0.8");
        Assert.Contains("GAME OVER!", external.Output);
        Assert.Equal(400, Session.Find("PS_CubeDeath").GetComponent<ParticleSystem>().particleCount);
        Assert.Equal(Color.red, Session.Find("PS_CubeDeath").GetComponent<ParticleSystem>().main.startColor);
        Assert.Equal(Session.Find("HoloCube").transform, Session.Find("GameOverCanvas").transform.parent);
        // After game over the head stays where it stopped and shrinks to zero scale within 3 s.
        Vector3 stopped = Head.localPosition;
        external.Run("wait 3");
        Assert.Equal(Vector3.zero, Head.localScale);
        Assert.Equal(stopped, Head.localPosition);
        Transform oldCube = Session.Find("HoloCube").transform;
        // Looking at the restart button counts down to 0 within 2.9 s, and 0.2 s later the scene
        // reloads with a new HoloCube.
        external.Run("look IMAGE_RestartButton", "wait 2.9");
        Assert.Equal("0", Session.Find("RestartText").GetComponent<Text>().text);
        external.Run("wait 0.2");
        Assert.Equal("ExternalSnake", SceneManager.GetActiveScene().name);
        Assert.NotSame(oldCube, Session.Find("HoloCube").transform);
    }

    [Fact]
    public void LosingTheCubeFreezesTheSnakeUntilItIsFound()
    {
        // While the cube is lost the head does not move for 2 s; once found, the next 0.8 s brings
        // a step.
        Session external = Started().Run("lost");
        Vector3 frozen = Head.localPosition;
        external.Run("wait 2");
        Assert.Equal(frozen, Head.localPosition);
        external.Run("found", "wait 0.8");
        Assert.NotEqual(frozen, Head.localPosition);
    }
}
