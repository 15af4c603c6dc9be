/*
 * Tests single rules of the Snake scene by calling game methods directly once a Session has loaded
 * it: the high score table, initials entry, level progression, difficulty names, grid geometry and
 * the countdown guard. Most tests skip the menus and set static fields such as score or gameLevel
 * by hand before calling the method under test.
 */
using System.Collections.Generic;
using System.Linq;
using Snake;
using SnakeUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SnakeRuleTests
{
    static SnakeMechanics Mechanics => MergeManager.instance.snakeGameRoot.GetComponent<SnakeMechanics>();

    [Fact]
    public void ScoreTableKeepsASortedTopFiveThatTheFifthMustBeBeatenToEnter()
    {
        new Session("Snake").Run("wait 0.1");
        // With the fresh prefs of a new Session, any score qualifies.
        Assert.True(Mechanics.CheckIfHighScore());
        // Seven saves into a five-place table; GGG's 5 is saved after CCC's 5 yet ranks above it,
        // so a later equal score goes ahead of an earlier one.
        foreach ((string name, int score) in new[] { ("AAA", 3), ("BBB", 7), ("CCC", 5), ("DDD", 1), ("EEE", 9), ("FFF", 4), ("GGG", 5) })
        {
            PlayerPrefs.SetString("PlayerName", name);
            SnakeMechanics.score = score;
            Mechanics.SaveAndShowScores();
        }
        Assert.Equal("9,7,5,5,4,", PlayerPrefs.GetString("Scores"));
        Assert.Equal("EEE,BBB,GGG,CCC,FFF,", PlayerPrefs.GetString("Names"));
        Assert.Equal("GGG", Session.Find("Score_Name_3").GetComponent<Text>().text);
        // Fifth place holds 4: a 4 does not enter and a 5 does, so the fifth score must be beaten.
        SnakeMechanics.score = 4;
        Assert.False(Mechanics.CheckIfHighScore());
        SnakeMechanics.score = 5;
        Assert.True(Mechanics.CheckIfHighScore());
    }

    [Fact]
    public void InitialsFillThreeSlotsAndBackspaceEmptiesThemFromTheEnd()
    {
        new Session("Snake").Run("wait 0.1");
        UIElement_HighScoresKeyboard keyboard = Session.Find("UI_Keyboard").GetComponent<UIElement_HighScoresKeyboard>();
        // With no initials entered, the name reads as three dashes.
        Assert.Equal("---", PlayerPrefs.GetString("PlayerName"));
        // D replaces the third letter instead of adding a fourth, and PlayerName changes on every
        // key, not only on OK.
        foreach (string key in new[] { "A", "B", "C", "D", "OK" }) keyboard.OnKeyPressed(key);
        Assert.Equal("ABD", PlayerPrefs.GetString("PlayerName"));
        keyboard.OnKeyPressed("BackSpace");
        keyboard.OnKeyPressed("BackSpace");
        Assert.Equal("A", PlayerPrefs.GetString("PlayerName"));
        // Removing the last letter brings back the dashes, and a further BackSpace leaves them.
        keyboard.OnKeyPressed("BackSpace");
        keyboard.OnKeyPressed("BackSpace");
        Assert.Equal("---", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void EachLevelOpensItsPartsAndTheLastLevelRepeats()
    {
        new Session("Snake").Run("wait 0.1");
        // Builds the grid and clears gameLevel so that the first NextLevel starts at the first
        // level.
        Mechanics.Setup_MelmeRaGrid(5);
        SnakeMechanics.gameLevel = null;
        // Open part counts and speeds for each level; the last two entries match because a call
        // past the last level repeats it.
        int[] openParts = { 1, 3, 6, 9, 12, 18, 18 };
        float[] speeds = { .9f, .76f, .62f, .5f, .4f, .3f, .3f };
        for (int level = 0; level < openParts.Length; level++)
        {
            Mechanics.NextLevel();
            List<CubePart> open = SnakeMechanics.GetActiveCubeParts();
            Assert.Equal(openParts[level], open.Count);
            Assert.Equal(speeds[level], SnakeMechanics.gameLevel.movementSpeed);
            // Each edge shows its barrier exactly when it is not active.
            Assert.All(Mechanics.cubeParts.Where(p => p.type == CubePartType.Edge), p => Assert.Equal(!p.active, p.barrier.gameObject.activeSelf));
        }
        Mechanics.NextLevel();
        // Clearing gameLevel sends the next call back to the first level, with only the front face
        // open.
        SnakeMechanics.gameLevel = null;
        Mechanics.NextLevel();
        Assert.Equal(new[] { CubePartID.Front }, SnakeMechanics.GetActiveCubeParts().Select(p => p.partID));
    }

    [Fact]
    public void DifficultyNamesSmallerGridsHarder()
    {
        new Session("Snake");
        // Sizes 5, 7 and 9 give Hard, Normal and Easy; 6 gives INVALID_NUMBER.
        string[] names = new[] { 5, 7, 9, 6 }.Select(size =>
        {
            MergeManager.instance.SetDifficultyString(size);
            return MergeManager.instance.GetDifficultyString();
        }).ToArray();
        Assert.Equal(new[] { "Hard", "Normal", "Easy", "INVALID_NUMBER" }, names);
    }

    [Theory]
    [InlineData(5, 0.4f)]
    [InlineData(7, 2f / 7)]
    public void GridPutsSizeBySizeBlocksOnEachFaceAndSizeOnEachEdge(int size, float block)
    {
        Session snake = new Session("Snake").Run("wait 0.1");
        Mechanics.Setup_MelmeRaGrid(size);
        snake.Run("wait 0.1");
        // For size 5 and block 0.4: outside = 0.2 × 6 = 1.2, the distance of the block layer from
        // the centre, and first = -0.8, the first block centre, so centres run -0.8, -0.4, 0, 0.4,
        // 0.8. For size 7 and block 2/7, outside ≈ 1.143 and first ≈ -0.857.
        float outside = block / 2 * (size + 1), first = -1 + block / 2;
        foreach (Transform part in Mechanics.cubePartsParent)
        {
            // A face name holds one side name and an edge name two; a face must have size × size
            // distinct positions and an edge size.
            string[] sides = Sides(part.name);
            List<Vector3> blocks = part.GetComponentsInChildren<BoxCollider>().Select(b => b.transform.localPosition).ToList();
            Assert.Equal(sides.Length == 1 ? size * size : size, blocks.Distinct().Count());
            // The sum of the SnakeScene.Side vectors marks the axes the part lies across, one for
            // a face and two for an edge.
            Vector3 normal = sides.Aggregate(Vector3.zero, (sum, side) => sum + SnakeScene.Side(side));
            foreach (Vector3 position in blocks)
            {
                // On each of those axes, the position must sit exactly at outside.
                Vector3 across = Vector3.Scale(position, Abs(normal));
                Assert.Equal(normal * outside, across);
                Vector3 along = position - across;
                // Every other coordinate must land on a block index from 0 to size - 1; for size
                // 5, 0.4 gives (0.4 + 0.8) / 0.4 = 3. Coordinates within 1e-4 of zero are not
                // checked.
                foreach (float value in new[] { along.x, along.y, along.z }.Where(v => System.Math.Abs(v) > 1e-4f))
                {
                    double index = System.Math.Round((value - first) / block, 3);
                    Assert.True(index == System.Math.Round(index) && index >= 0 && index < size);
                }
            }
        }
        Assert.All(Mechanics.platformParts, part => Assert.Equal(size * size, part.blocks.Count));
    }

    /// <summary>
    /// Finds side names in a part's name by substring.
    /// </summary>
    static string[] Sides(string part) =>
        new[] { "Front", "Back", "Top", "Bottom", "Right", "Left" }.Where(part.Contains).ToArray();

    static Vector3 Abs(Vector3 v) => new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));

    [Fact]
    public void CountdownStartsOnceWhileItRuns()
    {
        Session snake = new Session("Snake").Run("tap", "found", "wait 0.2", "look Button_Play", "wait 1.2", "look Grid_5", "wait 1.2", "look 0.4 0 -1.2");
        Assert.True(UIElement_Countdown.countingDown);
        // Starting the countdown again while it runs must not begin a second one: only one
        // analytics line is printed, and counting has stopped after 5 s.
        Session.Find("UI_Countdown").GetComponent<UIElement_Countdown>().StartCountdownTrigger();
        snake.Run("wait 5");
        Assert.Single(snake.Output.Split('\n'), line => line.StartsWith("Analytics event"));
        Assert.False(UIElement_Countdown.countingDown);
    }
}
