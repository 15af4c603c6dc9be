/*
 * Builds the Snake scene in code: a camera with frame-rate and x-ray replacement components, the
 * tracked cube with a virtual button, the SDK object, a MergeManager and the SnakeGameRoot that
 * holds the game. Build puts a SnakeMechanics on the root and hands it to helpers in a fixed
 * order. BuildCube lays out the face and edge parts, the barriers and eight corner cubes.
 * BuildSnake makes the head, tail, pools, portals, particles and audio; BuildArrows reads the head
 * and indicators from the mechanics, then BuildMenus makes the gaze menus. Side, Outward and
 * SidesOf give face directions, matching rotations and the two faces of an edge name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MergeLocalization;
using Snake;
using SnakeUI;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The Snake scene, as the engine's loader would build it: the AR camera and the tracked cube with
/// the SDK beside the game root, which holds the game environment, the managers and the menus.
/// </summary>
public static class SnakeScene
{
    /// <summary>
    /// This is Unity's built-in UI layer. Buttons are put on it, and the ray caster's mask is built
    /// from it as 1 &lt;&lt; 5, which is 32.
    /// </summary>
    const int UILayer = 5;
    static readonly string[] Faces = { "Front", "Back", "Top", "Bottom", "Right", "Left" };
    /// <summary>
    /// Each edge name is two face names run together. SidesOf splits them, and the corner cubes
    /// look the barriers up by these names.
    /// </summary>
    static readonly string[] Edges =
    {
        "FrontRight", "FrontLeft", "FrontTop", "FrontBottom", "BackRight", "BackLeft",
        "BackTop", "BackBottom", "TopRight", "TopLeft", "BottomRight", "BottomLeft"
    };

    /// <summary>A side's outward direction, as the grid code lays them: Right +x, Front +y, Top +z.</summary>
    public static Vector3 Side(string side)
    {
        switch (side)
        {
            case "Right": return Vector3.right;
            case "Left": return Vector3.left;
            case "Front": return Vector3.up;
            case "Back": return Vector3.down;
            case "Top": return Vector3.forward;
            // Bottom falls to the default case, and so does any name not listed.
            default: return Vector3.back;
        }
    }

    /// <summary>The rotation that turns local +y to the side's outward direction.</summary>
    static Quaternion Outward(string side)
    {
        switch (side)
        {
            case "Right": return Quaternion.Euler(0, 0, -90);
            case "Left": return Quaternion.Euler(0, 0, 90);
            case "Back": return Quaternion.Euler(180, 0, 0);
            case "Top": return Quaternion.Euler(90, 0, 0);
            case "Bottom": return Quaternion.Euler(-90, 0, 0);
            // Front already points along +y, so Front and any unlisted side get no rotation.
            // Right's -90° about z turns +y into +x, and Top's 90° about x turns +y into +z.
            default: return Quaternion.identity;
        }
    }

    static string[] SidesOf(string edge)
    {
        // Takes the first face name that the edge starts with and treats the rest as the second
        // face, so BottomLeft gives Bottom and Left. An edge that starts with no face name makes
        // First throw.
        string first = Faces.First(edge.StartsWith);
        return new[] { first, edge.Substring(first.Length) };
    }

    static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

    public static void Build()
    {
        // The camera is left unrotated, looking along +z at the cube 8 units away.
        GameObject arCamera = Make.Object("ARCamera", null, new Vector3(0, 0, -8));
        arCamera.tag = "MainCamera";
        arCamera.AddComponent<Camera>();
        arCamera.AddComponent<FrameRateSettings>();
        arCamera.AddComponent<XRayReplacement>().XRayShader = Shader.Find("XRay");

        GameObject cube = Make.Object("MergeCube", null);
        cube.AddComponent<MergeMultiTarget>();
        // This virtual button is what the host's press and release commands reach.
        cube.AddComponent<VirtualButtonBehaviour>();
        cube.AddComponent<VirtualButtonHandler>();

        GameObject sdk = Make.Object("MergeSDK", null);
        sdk.AddComponent<TitleScreenManager>();
        sdk.AddComponent<IntroSequencer>();
        sdk.AddComponent<GazeCaster>();

        MergeManager mergeManager = Make.Object("MergeManager", null).AddComponent<MergeManager>();
        GameObject root = Make.Object("SnakeGameRoot", null);
        mergeManager.snakeGameRoot = root;

        // The music registers first, so its InitGame comes before the first level's NextLevel.
        MusicManager music = Make.Object("Music", root.transform).AddComponent<MusicManager>();
        music.audioSource_Music = Make.Audio(music.gameObject, "SnakeMusic");

        SnakeMechanics mechanics = root.AddComponent<SnakeMechanics>();
        Transform environment = Make.Object("GameEnvironment", root.transform).transform;
        mechanics.arCamera = arCamera.transform;
        BuildCube(mechanics, environment, root.transform);
        BuildSnake(mechanics, environment);

        FoodPool food = Make.Object("FoodPoolManager", root.transform).AddComponent<FoodPool>();
        food.foodPool_Parent = Make.Object("FoodPool", environment).transform;
        for (int i = 1; i <= 2; i++)
        {
            GameObject block = Make.Object("Food_" + i, food.foodPool_Parent);
            // Two food blocks, each with a trigger box and a half-second tween. Their parent is
            // hidden below, so the blocks start inactive in the hierarchy.
            block.AddComponent<FoodBlock>().tweenTime = 0.5f;
            Make.Box(block, true);
            Make.Renderer(block, "Food", Color.red);
        }
        food.foodPool_Parent.gameObject.SetActive(false);
        food.plusOne = Make.Object("PlusOne", environment).transform;
        // PlusOne starts at zero scale, so it shows nothing until it is scaled up.
        food.plusOne.localScale = Vector3.zero;
        food.pSys_SnakeFood_Eat = Make.Component<ParticleSystem>("PS_FoodEat", environment, Vector3.zero);

        BlobShadowManager shadows = Make.Object("BlobShadowManager", environment).AddComponent<BlobShadowManager>();
        shadows.blobShadow = Make.Object("BlobShadow", shadows.transform).transform;

        BuildArrows(mechanics, environment);
        BuildMenus(root.transform, arCamera.GetComponent<Camera>());
    }

    static void BuildCube(SnakeMechanics mechanics, Transform environment, Transform root)
    {
        mechanics.normalMaterial = new Material(Shader.Find("Normal")) { color = Color.white };
        mechanics.edgeMaterial = new Material(Shader.Find("Edge")) { color = Color.gray };
        mechanics.highlightMaterial = new Material(Shader.Find("Highlight")) { color = Color.yellow };

        GameObject gridCube = Engine.Prefab("GridCube");
        Make.Box(gridCube, false);
        // The grid cube prefab gets a solid box and the mechanics' normal material, shared by
        // reference.
        gridCube.AddComponent<MeshRenderer>().sharedMaterial = mechanics.normalMaterial;
        mechanics.gridCubePrefab = gridCube;
        GameObject platformBlock = Engine.Prefab("PlatformBlock");
        Make.Renderer(platformBlock, "Platform", new Color(0.2f, 0.6f, 1f));
        mechanics.platform_BlockPrefab = platformBlock;
        mechanics.platform_Colours = new List<Color> { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta };

        mechanics.cubePartsParent = Make.Object("CubeParts", environment).transform;
        mechanics.platformParts_Parent = Make.Object("PlatformParts", environment).transform;
        foreach (string face in Faces)
        {
            Transform part = Make.Object(face, mechanics.cubePartsParent).transform;
            // Each face part has a LOCATOR one unit out along that face, turned so its local +y
            // points outward.
            Make.Object("LOCATOR", part, Side(face)).transform.localRotation = Outward(face);
            // The platform part for each face is an empty object with the same face name.
            Make.Object(face, mechanics.platformParts_Parent);
        }

        Dictionary<string, GameObject> barriers = new Dictionary<string, GameObject>();
        foreach (string edge in Edges)
        {
            string[] sides = SidesOf(edge);
            // middle is the edge's position, and along is the axis the edge runs on: FrontRight
            // gives (1, 1, 0) and (0, 0, 1). The conductors go one unit each way along that axis,
            // to the ends of the edge.
            Vector3 middle = Side(sides[0]) + Side(sides[1]);
            Vector3 along = Vector3.one - Abs(middle);
            Transform part = Make.Object("EDGES_" + edge, mechanics.cubePartsParent).transform;
            Make.Object("LOCATOR", part, middle);
            GameObject barrier = Make.Object("BARRIER", part, middle);
            Make.Object("Conductor_1", barrier.transform, along);
            Make.Object("Conductor_2", barrier.transform, -along);
            barriers[edge] = barrier;
        }

        CornerCubeManager corners = Make.Object("CornerCubes", root).AddComponent<CornerCubeManager>();
        corners.cornerCubes = new List<CornerCube>();
        foreach (string x in new[] { "Right", "Left" })
        {
            foreach (string y in new[] { "Front", "Back" })
            {
                foreach (string z in new[] { "Top", "Bottom" })
                {
                    // The loops cover all eight sign combinations, and each corner sits 1.1 out on
                    // all three axes. For example, CornerCube_FrontTopRight is at (1.1, 1.1, 1.1),
                    // since Front is +y and Top is +z.
                    CornerCube corner = Make.Component<CornerCube>("CornerCube_" + y + z + x, corners.transform, (Side(x) + Side(y) + Side(z)) * 1.1f);
                    // The keys y+x, y+z and z+x always form names found in Edges, giving the three
                    // barriers that meet at this corner. For the front-top-right cube these are
                    // FrontRight, FrontTop and TopRight.
                    corner.barriers = new List<GameObject> { barriers[y + x], barriers[y + z], barriers[z + x] };
                    corners.cornerCubes.Add(corner);
                }
            }
        }
    }

    static void BuildSnake(SnakeMechanics mechanics, Transform environment)
    {
        GameObject head = Make.Object("Snake_Head", environment);
        head.AddComponent<Snake.Snake>();
        // Smaller than a cell, so only the cell that the head steps into counts.
        Make.Box(head, true).size = Vector3.one * 0.8f;
        Make.Object("HeadAttachment", head.transform);
        mechanics.snake = head.transform;
        // Indicators sit 0.75 from the head on ±x and ±z, in the order Right, Left, Forward, Back.
        // BuildArrows hands this same list to the arrow manager.
        mechanics.direction_Indicators = new List<Transform>
        {
            Make.Object("Indicator_Right", head.transform, new Vector3(0.75f, 0, 0)).transform,
            Make.Object("Indicator_Left", head.transform, new Vector3(-0.75f, 0, 0)).transform,
            Make.Object("Indicator_Forward", head.transform, new Vector3(0, 0, 0.75f)).transform,
            Make.Object("Indicator_Back", head.transform, new Vector3(0, 0, -0.75f)).transform
        };

        mechanics.snakeTail = new List<Transform>();
        for (int i = 1; i <= 3; i++)
        {
            // The three starting tail segments sit directly under the environment, not under the
            // head.
            GameObject segment = Make.Object("Tail_Start_" + i, environment);
            Make.Box(segment, true);
            mechanics.snakeTail.Add(segment.transform);
        }
        mechanics.tailPool_Parent = Make.Object("TailPool", environment).transform;
        // Forty spare tail objects with trigger boxes. Hiding their parent leaves them all
        // inactive in the hierarchy.
        for (int i = 1; i <= 40; i++) Make.Box(Make.Object("Tail_Pool_" + i, mechanics.tailPool_Parent), true);
        mechanics.tailPool_Parent.gameObject.SetActive(false);

        mechanics.portalPoint001 = Make.Object("Portal_1", environment).transform;
        mechanics.portalPoint002 = Make.Object("Portal_2", environment).transform;
        foreach (Transform portal in new[] { mechanics.portalPoint001, mechanics.portalPoint002 })
        {
            Make.Box(portal.gameObject, true);
            // Both portals are shrunk to 0.2, get trigger boxes and start inactive.
            portal.localScale = Vector3.one * 0.2f;
            portal.gameObject.SetActive(false);
        }

        mechanics.pSys_CubeRecognised = Make.Component<ParticleSystem>("PS_CubeRecognised", environment, Vector3.zero);
        mechanics.pSys_SnakeDeath = Make.Component<ParticleSystem>("PS_SnakeDeath", environment, Vector3.zero);
        mechanics.pSys_BiteFence = Make.Component<ParticleSystem>("PS_BiteFence", environment, Vector3.zero);

        mechanics.snakeAudio = new SnakeAudio
        {
            audioSource = Make.Audio(Make.Object("SnakeAudio", environment), null),
            snakeMove = new AudioClip("SnakeMove"),
            snakeEats = new[] { new AudioClip("SnakeEat1"), new AudioClip("SnakeEat2") },
            snakeWarp = new AudioClip("SnakeWarp"),
            snakeDie = new AudioClip("SnakeDie"),
            snakeLevel = new AudioClip("SnakeLevel")
        };
    }

    static void BuildArrows(SnakeMechanics mechanics, Transform environment)
    {
        mechanics.alignmentBlocks = new List<Transform>();
        foreach (string face in Faces)
        {
            // The alignment blocks repeat each face locator's position and rotation, in Faces
            // order, under the environment.
            Transform alignment = Make.Object("Alignment_" + face, environment, Side(face)).transform;
            alignment.localRotation = Outward(face);
            mechanics.alignmentBlocks.Add(alignment);
        }

        CubeArrowManager arrows = Make.Object("CubeArrowRoot", environment).AddComponent<CubeArrowManager>();
        arrows.cubeArrowRoot = arrows.transform;
        arrows.snakeHead = mechanics.snake;
        arrows.usedAudioSource = Make.Audio(arrows.gameObject, null);
        arrows.turningSFXClip = new AudioClip("Turning");
        arrows.alignmentTransform = mechanics.alignmentBlocks;
        // The arrow manager gets the same indicator list object as the mechanics, not a copy.
        arrows.snakeArrows = mechanics.direction_Indicators;
        arrows.cubeArrows = new List<MeshRenderer>();
        foreach (string side in new[] { "Right", "Left", "Top", "Bottom" })
        {
            // Arrows sit 0.6 out toward their side and 0.3 along +y, which is the Front direction
            // in this layout. Right is at (0.6, 0.3, 0) and Top is at (0, 0.3, 0.6).
            GameObject arrow = Make.Object("CubeArrow_" + side, arrows.transform, Side(side) * 0.6f + Vector3.up * 0.3f);
            arrow.transform.localRotation = Outward(side);
            arrows.cubeArrows.Add(Make.Renderer(arrow, "Arrow", Color.green));
        }
        // The environment's parent is the game root, so the menu arrows sit beside the environment
        // rather than inside it.
        mechanics.cubeArrowsParent = Make.Object("MenuArrows", environment.parent).transform;
    }

    static void BuildMenus(Transform root, Camera arCamera)
    {
        // All menus hang under one UI object placed 3 units above the game root.
        Transform ui = Make.Object("UI", root, new Vector3(0, 3, 0)).transform;

        UIManager manager = Make.Object("UIManager", root).AddComponent<UIManager>();
        manager.audioSource = Make.Audio(manager.gameObject, null);
        manager.buttonSelectSFX = new AudioClip("ButtonSelect");
        manager.arCamera = arCamera.transform;
        UIRayCaster rayCaster = Make.Object("UIRayCaster", root).AddComponent<UIRayCaster>();
        rayCaster.casterCamera = arCamera;
        // The mask takes only the UI layer, the same layer Button puts every button on.
        rayCaster.uiLayerMask = 1 << UILayer;

        // Only the main menu's content starts open; every other menu's content is built inactive.
        Transform main = Menu<UIElement_MainMenu>(ui, "Main", MenuType.Main, true);
        Button(main, "Button_Play", ButtonType.GridMenu, -2, 2, 1);
        Button(main, "Button_Help", ButtonType.Help, 0, 2, 1);
        Button(main, "Button_HighScores", ButtonType.HighScoresMain, 2, 2, 1);

        Transform help = Menu<UIElement_HelpMenu>(ui, "Help", MenuType.Help, false);
        Make.Text("Help_Text", help, new Vector3(0, 0, 2.5f), "Look at a block of the cube to steer the snake to it.");
        Button(help, "Button_HelpBack", ButtonType.MainMenu, 0, 3.5f, 1);

        Transform grid = Menu<UIElement_GridChooser>(ui, "GridSetup", MenuType.GridSetup, false);
        Button(grid, "Grid_5", ButtonType.GridSetup, -2, 3, 1);
        Button(grid, "Grid_7", ButtonType.GridSetup, 0, 3, 1);
        Button(grid, "Grid_9", ButtonType.GridSetup, 2, 3, 1);

        UIElement_Countdown countdown = null;
        // Menu returns only the content transform, so the callback captures the component for the
        // settings that follow.
        Transform count = Menu<UIElement_Countdown>(ui, "Countdown", MenuType.Countdown, false, c => countdown = c);
        countdown.countdown_Text = Make.Text("Countdown_Text", count, new Vector3(0, 0, 2), "3");
        countdown.audioSource = Make.Audio(countdown.gameObject, "CountdownBeep");
        countdown.dta = countdown.countdown_Text.gameObject.AddComponent<DynamicTextAgent>();
        countdown.dta.texts["en"] = "READY?";

        // The restart menu reuses the main menu's component type but has its own menu type.
        Transform restart = Menu<UIElement_MainMenu>(ui, "Restart", MenuType.Restart, false);
        Button(restart, "Button_Restart", ButtonType.Restart, -1, 1.5f, 1);
        Button(restart, "Button_RestartMain", ButtonType.MainMenu, 1, 1.5f, 1);

        // The two score tables differ in menu type and in the row name prefix, which keeps their
        // row names apart.
        Transform table = ScoreTable(ui, "HighScores", MenuType.HighScores, "Score_");
        Button(table, "Button_ScoresRestart", ButtonType.Restart, -3.5f, 2.5f, 1);
        Button(table, "Button_ScoresMain", ButtonType.MainMenu, 3.5f, 2.5f, 1);
        Button(ScoreTable(ui, "HighScoresMain", MenuType.HighScoresMain, "MainScore_"), "Button_ScoresBack", ButtonType.MainMenu, -3.5f, 1.5f, 1);

        UIElement_HighScoresKeyboard keyboard = null;
        Transform keys = Menu<UIElement_HighScoresKeyboard>(ui, "Keyboard", MenuType.HighScoresKeyboard, false, k => keyboard = k);
        // The three initial slots sit at x -0.75, 0 and 0.75, above the keys.
        for (int i = 1; i <= 3; i++) keyboard.initialTexts.Add(Make.Text("Initial_" + i, keys, new Vector3(-1.5f + i * 0.75f, 0, 5.2f), ""));
        // Twenty-six letters followed by BackSpace and OK, 28 keys in all.
        List<string> names = Enumerable.Range('A', 26).Select(c => ((char)c).ToString()).Concat(new[] { "BackSpace", "OK" }).ToList();
        for (int i = 0; i < names.Count; i++)
        {
            // Keys fill rows of seven, left to right from x -3, with each row 0.5 lower. OK, at
            // index 27, lands at x 3, z 3 in the fourth row. Only OK saves; every other key,
            // BackSpace included, is a keyboard key.
            Button(keys, "Key_" + names[i], names[i] == "OK" ? ButtonType.SaveHighScore : ButtonType.Keyboard, -3 + i % 7, 4.5f - 0.5f * (i / 7), 0.9f);
        }
    }

    /// <summary>A high-score table of five rows of name and score.</summary>
    static Transform ScoreTable(Transform ui, string name, MenuType type, string rows)
    {
        UIElement_Highscores highScores = null;
        Transform table = Menu<UIElement_Highscores>(ui, name, type, false, h => highScores = h);
        for (int i = 1; i <= 5; i++)
        {
            // Rows run down from z 3.5 to 1.5 in steps of 0.5, with the name at x -0.6 and the
            // score at x 0.6.
            highScores.highScorePairs.Add(new HighScorePair
            {
                name = Make.Text(rows + "Name_" + i, table, new Vector3(-0.6f, 0, 4 - 0.5f * i), ""),
                score = Make.Text(rows + "Value_" + i, table, new Vector3(0.6f, 0, 4 - 0.5f * i), "")
            });
        }
        return table;
    }

    /// <summary>A menu: its component stays active and shows or hides the content child.</summary>
    static Transform Menu<T>(Transform ui, string name, MenuType type, bool open, Action<T> made = null) where T : UIElement_Menu
    {
        // The component lives on UI_name and stays active. Its content child Menu_name is what
        // open sets active or inactive.
        T menu = Make.Object("UI_" + name, ui).AddComponent<T>();
        menu.menuType = type;
        menu.menu = Make.Object("Menu_" + name, menu.transform);
        menu.menu.SetActive(open);
        // The callback runs after the menu type and content are set, so it gets a fully set-up
        // component.
        made?.Invoke(menu);
        return menu.menu.transform;
    }

    /// <summary>A gaze button on the UI layer, with its fill image and text.</summary>
    static void Button(Transform menu, string name, ButtonType type, float x, float z, float width)
    {
        GameObject button = Make.Object(name, menu, new Vector3(x, 0, z));
        button.layer = UILayer;
        // Buttons are flat slabs, width by 0.1 by 0.4, with a solid box.
        button.transform.localScale = new Vector3(width, 0.1f, 0.4f);
        Make.Box(button, false);
        button.AddComponent<BasicGazeButton>();
        Make.Audio(button, "ButtonFill");
        // The fill image starts empty.
        Make.Component<Image>("Fill", button.transform, Vector3.zero).fillAmount = 0;
        // The label is the name after its first underscore: Button_HighScores shows HighScores,
        // Grid_5 shows 5. With no underscore, IndexOf gives -1 and the whole name stays.
        Make.Text("Text", button.transform, Vector3.zero, name.Substring(name.IndexOf('_') + 1));
        UIElement_Button element = button.AddComponent<UIElement_Button>();
        element.buttonType = type;
        element.fillTweenTime = 1f;
    }
}
