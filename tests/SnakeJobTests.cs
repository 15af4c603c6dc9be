/*
 * Drives whole scenes through Session as a player would: the About and Loading scenes, then the
 * Snake scene from the title through menus, grid building, countdown, play, game over, high scores
 * and restart. Each test starts a new Session, which reloads the scene and clears static game
 * state. It then feeds commands such as tap, found, lost, look at a named object or a point, key
 * presses and waits in seconds. Results are checked on objects found by name, on static
 * SnakeMechanics fields and on printed output. EatTo and BiteTail are shared steps that steer the
 * snake to food or end the game on its own tail.
 */
using System.Linq;
using DG.Tweening;
using Snake;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SnakeJobTests
{
    /// <summary>
    /// Read anew on each use, so it always refers to the game root of the scene loaded by the
    /// latest Session.
    /// </summary>
    static Transform Root => MergeManager.instance.snakeGameRoot.transform;

    [Fact]
    public void AboutScreenLoadsTheLoadingSceneOrQuitsAndSpinsItsLogo()
    {
        Session about = new Session("Vuforia-1-About");
        Quaternion start = Session.Find("Logo").transform.rotation;
        about.Run("wait 1");
        Assert.NotEqual(start, Session.Find("Logo").transform.rotation);
        // After one second the logo has turned, and the ring has a local turn of its own.
        Quaternion ring = Session.Find("LogoRing").transform.localRotation;
        Assert.NotEqual(Quaternion.identity, ring);
        // The ring turns about its own z axis only, while the logo turns it about y.
        Assert.Equal(Vector3.forward.ToString("F3"), (ring * Vector3.forward).ToString("F3"));

        // Return and JoystickButton0 each move on to the loading scene; each check starts a new
        // About session, since the first key leaves the scene.
        about.Run("key Return");
        Assert.Equal("Vuforia-2-Loading", SceneManager.GetActiveScene().name);
        new Session("Vuforia-1-About").Run("key JoystickButton0");
        Assert.Equal("Vuforia-2-Loading", SceneManager.GetActiveScene().name);
        // Escape asks the engine to quit instead of loading a scene.
        new Session("Vuforia-1-About").Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LoadingScreenLoadsTheNextSceneAfterItsDelay()
    {
        // The switch falls between 4.9 and 5.1 seconds: at 4.9 the active scene is still build
        // index 1.
        Session loading = new Session("Vuforia-2-Loading").Run("wait 4.9");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        loading.Run("wait 0.2");
        Assert.Equal("Snake", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARStartSetsTheRateVuforiaRecommends()
    {
        Session snake = new Session("Snake");
        // The frame rate is set as the Snake scene starts, before any command is run.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Contains("Setting frame rate to 30fps", snake.Output);
    }

    [Fact]
    public void TitleAndIntroPutTheGameOnTheCubeFacingTheCamera()
    {
        // Until the cube is found, the game root is not parented to the multi-target, even with
        // the title tapped away.
        Session snake = new Session("Snake").Run("camera 0 8 -1", "tap", "wait 0.1");
        Assert.NotEqual(MergeMultiTarget.instance.transform, Root.parent);
        snake.Run("found", "wait 0.1");
        Assert.Equal(MergeMultiTarget.instance.transform, Root.parent);
        Assert.True(Root.gameObject.activeSelf);
        // The root's up matches world up even though the camera looks down from above.
        Assert.Equal(Vector3.up, Root.up);
        Assert.True(Session.Find("Menu_Main").activeInHierarchy);
    }

    [Fact]
    public void MenusChooseAButtonByGazeOrByATapInTapMode()
    {
        // After 0.5 s of gaze the button's fill is past 0.3, but the menu has not changed yet; 0.7
        // s more completes the choice.
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Help", "wait 0.5");
        Assert.Null(Session.Find("Menu_Help"));
        Assert.True(Session.Find("Button_Help").GetComponentInChildren<Image>().fillAmount > 0.3f);
        snake.Run("wait 0.7");
        Assert.NotNull(Session.Find("Menu_Help"));
        Assert.Null(Session.Find("Menu_Main"));

        // In tap mode, a tap after 0.1 s of gaze chooses the button without waiting for the fill.
        snake.Run("look Button_HelpBack", "wait 0.1", "tap");
        Assert.NotNull(Session.Find("Menu_Main"));
        snake.Run("look Button_HighScores", "wait 1.2");
        Assert.NotNull(Session.Find("Menu_HighScoresMain"));
        snake.Run("look Button_ScoresBack", "wait 1.2");
        Assert.NotNull(Session.Find("Menu_Main"));
    }

    [Fact]
    public void GridFiveBuildsTheCubeCountsDownAndStartsTheGameWithMusic()
    {
        // After Grid_5 the gaze moves past the cube, which the countdown and play below do not
        // depend on.
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.1", "look 0 10 -1.2");
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        // 18 parts: the cube's faces and edges.
        Assert.Equal(18, mechanics.cubeParts.Count);
        // The first part holds 25 blocks for a 5 by 5 face plus one other child, hence the minus
        // one.
        Assert.Equal(25, mechanics.cubePartsParent.GetChild(0).childCount - 1);
        Assert.All(mechanics.platformParts, part => Assert.Equal(25, part.blocks.Count));
        Text countdown = Session.Find("Countdown_Text").GetComponent<Text>();
        System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
        // Samples the countdown text every 0.1 s for 5 s, keeping each change in the order seen.
        for (int i = 0; i < 50; i++)
        {
            if (shown.LastOrDefault() != countdown.text) shown.Add(countdown.text);
            snake.Run("wait 0.1");
        }
        // Adding the final text and removing repeats must leave exactly these five steps in this
        // order, so none is skipped.
        Assert.Equal(new[] { "3", "2", "1", "READY?", "GO!" }, shown.Concat(new[] { countdown.text }).Distinct());
        Assert.True(SnakeMechanics.gamePlaying);
        Assert.True(Session.Find("Music").GetComponent<AudioSource>().isPlaying);
        // 0.9 is the movement speed of the first level.
        Assert.Equal(0.9f, SnakeMechanics.gameLevel.movementSpeed);

        // Play began with the camera looking past the cube: the snake steps on all the same.
        Vector3 start = mechanics.snake.localPosition;
        snake.Run("wait 1");
        Assert.NotEqual(start, mechanics.snake.localPosition);
        Assert.DoesNotContain("Exception", snake.Output);
    }

    /// <summary>Looks at the food every tenth of a second until the score reaches the count.</summary>
    static void EatTo(Session snake, int score)
    {
        // Each pass gazes at the food's world position for 0.1 s; it stops at the score, at game
        // over, or after 400 passes, about 40 s.
        for (int i = 0; i < 400 && SnakeMechanics.gamePlaying && SnakeMechanics.score < score; i++)
        {
            Vector3 food = FoodPool.foodBlock.transform.position;
            snake.Run($"look {food.x} {food.y} {food.z}", "wait 0.1");
        }
    }

    [Fact]
    public void PlayStepsTowardTheGazeEatsGrowsAndOpensTheNextLevelAcrossAnEdge()
    {
        // Seed 2 fixes where food appears, so the path to each food is the same on every run.
        Session snake = new Session("Snake", seed: 2).Run(Session.PlayGrid5);
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        Transform head = mechanics.snake;
        // The head starts here, with exactly one direction indicator and one cube arrow shown.
        Assert.Equal(new Vector3(0.4f, 1.2f, 0), head.localPosition);
        Assert.Single(mechanics.direction_Indicators, indicator => indicator.gameObject.activeSelf);
        Assert.Single(CubeArrowManager.instance.cubeArrows, arrow => arrow.enabled);
        Transform food = FoodPool.foodBlock.transform;
        Assert.Equal(food, BlobShadowManager.instance.blobShadow.parent);
        // The food lies on a block of the first active part and not under the head or any tail
        // segment.
        Assert.Contains(SnakeMechanics.GetActiveCubeParts()[0].blocks, block => block.block.localPosition == food.localPosition);
        Assert.DoesNotContain(mechanics.snakeTail.Append(head), part => part.localPosition == food.localPosition);

        EatTo(snake, 1);
        // One food takes the tail to four segments; after three foods it is six, one segment per
        // food.
        Assert.Equal(4, mechanics.snakeTail.Count);
        Assert.Equal(80, Session.Find("PS_FoodEat").GetComponent<ParticleSystem>().particleCount);
        Assert.NotEqual(food.localPosition, head.localPosition);
        Assert.Equal(0, SnakeMechanics.gameLevelIndex);

        // Three foods reach the second level, with a lower speed, two more open parts and the
        // music pitch raised to 1.02.
        EatTo(snake, 3);
        Assert.Equal(1, SnakeMechanics.gameLevelIndex);
        Assert.Equal(0.76f, SnakeMechanics.gameLevel.movementSpeed);
        Assert.Equal(new[] { CubePartID.Front, CubePartID.Top, CubePartID.FrontTop }, SnakeMechanics.GetActiveCubeParts().Select(p => p.partID));
        Assert.Equal(1.02f, Session.Find("Music").GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(6, mechanics.snakeTail.Count);

        // Keeps the gaze at the head's own world x so that only y and z steer, for at most 80
        // passes or until local z passes 1.1.
        for (int i = 0; i < 80 && SnakeMechanics.gamePlaying && head.localPosition.z < 1.1f; i++)
        {
            snake.Run($"look {head.position.x} 1.2 -1.2", "wait 0.1");
        }
        snake.Run("wait 1");
        Assert.True(SnakeMechanics.gamePlaying);
        // The head ends on the z = 1.2 plane with y below 1, so it has left the start's y = 1.2
        // plane through the opened edge while play goes on.
        Assert.Equal(1.2f, head.localPosition.z, 3);
        Assert.True(head.localPosition.y < 1f);
    }

    [Fact]
    public void HittingAClosedEdgeEndsTheGameWithItsEffectsAndOpensTheKeyboard()
    {
        // Without steering, the head runs into a closed edge within 2 s, at local x 1.2.
        Session snake = new Session("Snake").Run(Session.PlayGrid5).Run("wait 2");
        Assert.False(SnakeMechanics.gamePlaying);
        Assert.Contains("GAME OVER!", snake.Output);
        Assert.Equal(1.2f, Root.GetComponent<SnakeMechanics>().snake.localPosition.x, 3);
        Assert.False(Session.Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("SnakeDie", Session.Find("SnakeAudio").GetComponent<AudioSource>().played.Last().name);
        Assert.Equal(50, Session.Find("PS_BiteFence").GetComponent<ParticleSystem>().particleCount);
        snake.Run("wait 1.5");
        // PS_SnakeDeath emits 50 particles per segment, the head included, 1.5 s after the crash.
        Assert.Equal(50 * (1 + Root.GetComponent<SnakeMechanics>().snakeTail.Count), Session.Find("PS_SnakeDeath").GetComponent<ParticleSystem>().particleCount);
        // With the fresh prefs of a new Session, even this score enters the table, so the keyboard
        // opens.
        Assert.NotNull(Session.Find("Menu_Keyboard"));
        Assert.Contains("Analytics event: 0", snake.Output);
    }

    /// <summary>Puts the last tail segment on the head, and waits for the game's end.</summary>
    static void BiteTail(Session snake)
    {
        // Moving the last segment onto the head is what ends the game; nothing is steered.
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        mechanics.snakeTail.Last().localPosition = mechanics.snake.localPosition;
        snake.Run("wait 2");
    }

    [Fact]
    public void BitingTheTailEndsTheGameAndWithoutATopFiveScoreOpensTheRestartMenu()
    {
        // Five stored scores from 9 down to 5 fill the table, so this game's score cannot enter
        // it.
        System.IO.File.WriteAllText(Session.PrefsFile, "Scores\t9,8,7,6,5,\nNames\tAAA,BBB,CCC,DDD,EEE,\n");
        Session snake = new Session("Snake", keepScores: true).Run(Session.PlayGrid5);
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        BiteTail(snake);
        Assert.False(SnakeMechanics.gamePlaying);
        Assert.Contains("GAME OVER!", snake.Output);
        Assert.NotNull(Session.Find("Menu_Restart"));
        Assert.Null(Session.Find("Menu_Keyboard"));
    }

    /// <summary>
    /// Gazes 1.2 s at each key: A, then B, then BackSpace removes B, then C.
    /// </summary>
    static readonly string[] EnterAC = { "look Key_A", "wait 1.2", "look Key_B", "wait 1.2", "look Key_BackSpace", "wait 1.2", "look Key_C", "wait 1.2" };

    [Fact]
    public void HighScoresTakeInitialsAndKeepASortedTableThatKeyAWipes()
    {
        Session snake = new Session("Snake", seed: 2).Run(Session.PlayGrid5);
        EatTo(snake, 1);
        BiteTail(snake);
        Assert.NotNull(Session.Find("Menu_Keyboard"));
        snake.Run(EnterAC);
        // Two initials are entered, and the third slot stays empty.
        Assert.Equal(new[] { "A", "C", "" }, Enumerable.Range(1, 3).Select(i => Session.Find("Initial_" + i).GetComponent<Text>().text));
        snake.Run("look Key_OK", "wait 1.2");
        Assert.NotNull(Session.Find("Menu_HighScores"));
        Assert.Equal("AC", Session.Find("Score_Name_1").GetComponent<Text>().text);
        Assert.Equal("1", Session.Find("Score_Value_1").GetComponent<Text>().text);

        // Restarts from the score table, then gazes at the cube through the 4.4 s countdown.
        snake.Run("look Button_ScoresRestart", "wait 1.2", "look 0.8 0 -1.2", "wait 4.4");
        Assert.Equal(40, Root.GetComponent<SnakeMechanics>().tailPool.Count);
        snake.Run("wait 2.6");
        Assert.NotNull(Session.Find("Menu_Keyboard"));
        // The second unsteered game ends with score 0, which still enters the table below the 1.
        snake.Run("look Key_Z", "wait 1.2", "look Key_OK", "wait 1.2");
        Assert.Equal("Z", Session.Find("Score_Name_2").GetComponent<Text>().text);
        Assert.Equal("0", Session.Find("Score_Value_2").GetComponent<Text>().text);
        // Saved scores are kept in descending order.
        Assert.Contains("Scores\t1,0,", System.IO.File.ReadAllText(Session.PrefsFile));

        // Key A wipes the saved scores from the prefs file.
        snake.Run("key A");
        Assert.DoesNotContain("Scores", System.IO.File.ReadAllText(Session.PrefsFile));
    }

    [Fact]
    public void RestartPlaysAgainOnTheSameGridAndSevenBySevenIsBuiltAndPlayed()
    {
        // An unsteered game ends within 4 s and leaves the keyboard open.
        Session snake = new Session("Snake").Run(Session.PlayGrid5).Run("wait 4");
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        Transform firstBlock = mechanics.cubeParts[0].blocks[0].block;
        // One second after the gaze returns to the cube, the countdown shows 2.
        snake.Run("look Key_OK", "wait 1.2", "look Button_ScoresRestart", "wait 1.2", "look 0.8 0 -1.2", "wait 1");
        Assert.Equal("2", Session.Find("Countdown_Text").GetComponent<Text>().text);
        snake.Run("wait 4");
        Assert.True(SnakeMechanics.gamePlaying);
        // Restarting on the same grid reuses the same block transform, so the cube is not rebuilt.
        Assert.Same(firstBlock, mechanics.cubeParts[0].blocks[0].block);

        // Another game ends, the score table leads back to the main menu, and grid 7 is chosen.
        snake.Run("wait 3", "look Key_OK", "wait 1.2", "look Button_ScoresMain", "wait 1.2", "look Button_Play", "wait 1.2", "look Grid_7", "wait 1.2");
        Assert.Equal(7, mechanics.gridSize);
        snake.Run("wait 0.1");
        Assert.Equal(49, mechanics.cubePartsParent.GetChild(0).childCount - 1);
        // On grid 7 the first part holds 49 blocks plus one other child, and the part at index 6
        // holds seven blocks plus two others.
        Assert.Equal(7, mechanics.cubePartsParent.GetChild(6).childCount - 2);

        // Left along the tail's side, then up beside it: the game goes on.
        snake.Run("look 0 0 -1.14", "wait 4.3", "look -0.57 -0.29 -1.14", "wait 2", "look -0.57 0 -1.14", "wait 1");
        Assert.True(SnakeMechanics.gamePlaying);
        // The head's world position, compared to two decimals, shows where the steering took it.
        Assert.Equal(new Vector3(-0.57f, 0.29f, -1.14f).ToString("F2"), mechanics.snake.position.ToString("F2"));
    }

    [Fact]
    public void LosingTheCubePausesGameTimeAndMusicAndFindingItResumes()
    {
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Help", "wait 0.5");
        Image fill = Session.Find("Button_Help").GetComponentInChildren<Image>();
        Assert.True(fill.fillAmount > 0);
        // Losing the cube resets a gaze fill that is half done.
        snake.Run("lost");
        Assert.Equal(0f, fill.fillAmount);
        snake.Run("found", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.2", "look 0.8 0 -1.2", "wait 4.4");
        Transform head = Root.GetComponent<SnakeMechanics>().snake;
        AudioSource music = Session.Find("Music").GetComponent<AudioSource>();
        // While the cube is lost, the head stays put for 2 s, the time scale is 0 and the music
        // stops; finding the cube again starts both.
        snake.Run("lost");
        Vector3 stopped = head.localPosition;
        snake.Run("wait 2");
        Assert.Equal(stopped, head.localPosition);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        snake.Run("found", "wait 1");
        Assert.NotEqual(stopped, head.localPosition);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void KeySStartsAGameOnGridFiveAndKeyIMakesThePlatformGlow()
    {
        // Key S starts a game on grid 5 without going through the menus.
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look 0.8 0 -1.2", "key S");
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        Assert.Equal(5, mechanics.gridSize);
        Assert.NotNull(SnakeMechanics.gameLevel);
        Assert.NotNull(FoodPool.foodBlock);
        PlatformBlock platform = mechanics.platformParts[0].blocks[0];
        Tween glow = platform.tweener;
        snake.Run("key I");
        Assert.NotSame(glow, platform.tweener);
    }

    [Fact]
    public void CameraGetsTheXRayShaderTheVirtualButtonLogsAndAnalyticsReportStartAndEnd()
    {
        // Pressing and releasing the virtual button prints one line each, in that order.
        Session snake = new Session("Snake").Run("wait 0.1", "press", "release");
        Camera camera = Session.Find("ARCamera").GetComponent<Camera>();
        Assert.Equal("XRay", camera.replacementShader.name);
        Assert.Equal("XRay", camera.replacementTag);
        Assert.Contains("Button Pressed" + System.Environment.NewLine + "Button Released", snake.Output);
        snake.Run(Session.PlayGrid5).Run("wait 3");
        // Grid 5 reports Hard at the start, and the end of the unsteered game reports 0.
        Assert.Contains("Analytics event: Hard", snake.Output);
        Assert.Contains("Analytics event: 0", snake.Output);
    }
}
