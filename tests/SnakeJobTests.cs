using System.Linq;
using Snake;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SnakeJobTests
{
    static Transform Root => MergeManager.instance.snakeGameRoot.transform;

    [Fact]
    public void AboutScreenLoadsTheLoadingSceneOrQuitsAndSpinsItsLogo()
    {
        Session about = new Session("Vuforia-1-About");
        Quaternion start = Session.Find("Logo").transform.rotation;
        about.Run("wait 1");
        Assert.NotEqual(start, Session.Find("Logo").transform.rotation);
        Assert.NotEqual(Quaternion.identity, Session.Find("LogoRing").transform.localRotation);

        about.Run("key Return");
        Assert.Equal("Vuforia-2-Loading", SceneManager.GetActiveScene().name);
        new Session("Vuforia-1-About").Run("key JoystickButton0");
        Assert.Equal("Vuforia-2-Loading", SceneManager.GetActiveScene().name);
        new Session("Vuforia-1-About").Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LoadingScreenLoadsTheNextSceneAfterItsDelay()
    {
        Session loading = new Session("Vuforia-2-Loading").Run("wait 4.9");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        loading.Run("wait 0.2");
        Assert.Equal("Snake", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARStartSetsSixtyThenTheRateVuforiaRecommends()
    {
        Session snake = new Session("Snake");
        Assert.Equal(60, Application.targetFrameRate);
        snake.Run("wait 0.1");
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Contains("Setting frame rate to 30fps", snake.Output);
    }

    [Fact]
    public void TitleAndIntroPutTheGameOnTheCubeFacingTheCamera()
    {
        Session snake = new Session("Snake").Run("camera 0 8 -1", "tap", "wait 0.1");
        Assert.NotEqual(MergeMultiTarget.instance.transform, Root.parent);
        snake.Run("found", "wait 0.1");
        Assert.Equal(MergeMultiTarget.instance.transform, Root.parent);
        Assert.True(Root.gameObject.activeSelf);
        Assert.Equal(Vector3.up, Root.up);
        Assert.True(Session.Find("Menu_Main").activeInHierarchy);
    }

    [Fact]
    public void MenusChooseAButtonByGazeOrByATapInTapMode()
    {
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Help", "wait 0.5");
        Assert.Null(Session.Find("Menu_Help"));
        Assert.True(Session.Find("Button_Help").GetComponentInChildren<Image>().fillAmount > 0.3f);
        snake.Run("wait 0.7");
        Assert.NotNull(Session.Find("Menu_Help"));
        Assert.Null(Session.Find("Menu_Main"));

        snake.Run("look Button_HelpBack", "wait 0.1", "tap");
        Assert.NotNull(Session.Find("Menu_Main"));
        snake.Run("look Button_HighScores", "wait 1.2");
        Assert.NotNull(Session.Find("Menu_HighScores"));
    }

    [Fact]
    public void GridFiveBuildsTheCubeCountsDownAndStartsTheGameWithMusic()
    {
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.1", "look 0.8 0 -1.2");
        SnakeMechanics mechanics = Root.GetComponent<SnakeMechanics>();
        Assert.Equal(18, mechanics.cubeParts.Count);
        Assert.Equal(25, mechanics.cubePartsParent.GetChild(0).childCount - 1);
        Assert.All(mechanics.platformParts, part => Assert.Equal(25, part.blocks.Count));
        Text countdown = Session.Find("Countdown_Text").GetComponent<Text>();
        System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 50; i++)
        {
            if (shown.LastOrDefault() != countdown.text) shown.Add(countdown.text);
            snake.Run("wait 0.1");
        }
        Assert.Equal(new[] { "3", "2", "1", "READY?", "GO!" }, shown.Concat(new[] { countdown.text }).Distinct());
        Assert.True(SnakeMechanics.gamePlaying);
        Assert.True(Session.Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.9f, SnakeMechanics.gameLevel.movementSpeed);
    }
}
