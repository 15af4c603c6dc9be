/*
 * Builds the ExternalSnake scene in code and joins an ExternalSnake component on the snake head to
 * an ExternalSnake_Mechanics component, which hold references to each other, the camera and the
 * cube. Build lays out 8×8 cell markers just outside each of the six faces and one FaceBlock per
 * face. For each of the twelve pairs of neighbouring faces it adds a SnakeFacePair and an inactive
 * EdgeBlock that turns the snake from one face onto the other. It then adds the head, two starting
 * tail blocks, pools of spare tail and food blocks, audio, particles and UI. The head, the
 * starting tail, the edges, the score and the menus are left inactive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ExternalSnake scene, as the engine's loader would build it: the AR camera, and the tracked
/// cube holding the platform, the arena's 8×8 cells on each face, the faces and edges that steer
/// the snake, the snake and its pools, the instructions and the game-over canvas.
/// </summary>
public static class ExternalSnakeScene
{
    /// <summary>
    /// The length of one snake move. Face pairs and direction changers below multiply it onto face
    /// normals, so a move toward Right is (0.2501, 0, 0), slightly more than the 0.25 cell pitch.
    /// </summary>
    const float Step = 0.2501f;

    /// <summary>The faces by outward direction, each with the face type it moves in.</summary>
    static readonly (string name, Vector3 normal, HoloCubePartType type)[] Faces =
    {
        ("Top", Vector3.up, HoloCubePartType.topLeftFront),
        ("Bottom", Vector3.down, HoloCubePartType.topRightFront),
        ("Right", Vector3.right, HoloCubePartType.topFront),
        ("Left", Vector3.left, HoloCubePartType.bottomFront),
        ("Front", Vector3.back, HoloCubePartType.topLeft),
        ("Back", Vector3.forward, HoloCubePartType.topRight)
    };

    /// <summary>
    /// Makes every component non-negative. Build uses it to turn a face normal's shifted components
    /// into the two positive axes that span that face.
    /// </summary>
    static Vector3 Abs(Vector3 v) => new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));

    /// <summary>
    /// Makes a tagged block a quarter unit wide with a trigger box of 0.8 local units, which is 0.2
    /// of its parent's units. When asked, it adds one inactive child named Representation, which
    /// callers later reach as GetChild(0) because it is the only child Block adds.
    /// </summary>
    static Transform Block(string name, Transform parent, Vector3 position, string tag, bool withChild)
    {
        GameObject block = Make.Object(name, parent, position);
        block.tag = tag;
        block.transform.localScale = Vector3.one * 0.25f;
        Make.Box(block, true).size = Vector3.one * 0.8f;
        if (withChild) Make.Object("Representation", block.transform).SetActive(false);
        return block.transform;
    }

    public static void Build()
    {
        // The camera sits above and in front of the cube. Looking along its negated position aims
        // it at the origin, where the cube is.
        GameObject arCamera = Make.Object("ARCamera", null, new Vector3(0, 6, -6));
        arCamera.tag = "MainCamera";
        arCamera.transform.rotation = Quaternion.LookRotation(-arCamera.transform.position, Vector3.up);
        Camera camera = arCamera.AddComponent<Camera>();

        GameObject cube = Make.Object("HoloCube", null);
        cube.AddComponent<MergeMultiTarget>();
        GameObject head = Make.Object("SnakeHead", cube.transform, new Vector3(0.125f, 1.125f, 0.125f));
        ExternalSnake snake = head.AddComponent<ExternalSnake>();
        ExternalSnake_Mechanics mechanics = Make.Object("GameMechanics", null).AddComponent<ExternalSnake_Mechanics>();
        // Snake and mechanics each hold the other, and both get the camera and the cube, so either
        // can reach the other's objects.
        snake.snakeMechanics = mechanics;
        mechanics.snake = snake;
        snake.arCamera = arCamera.transform;
        mechanics.arCamera = camera;
        // The chained assignment gives both holoCube fields the same transform.
        snake.holoCube = mechanics.holoCube = cube.transform;

        snake.cubePlatform = Make.Object("CubePlatform", cube.transform).transform;
        snake.cubePlatform.localScale = Vector3.one * 2;
        Make.Renderer(snake.cubePlatform.gameObject, "Platform", Color.gray);
        snake.cubePlatform_Material = new Material(Shader.Find("PlatformGlow"));
        snake.cubePlatform_Colours = new List<Color> { Color.cyan, Color.green, Color.yellow, Color.magenta };
        snake.gameOver_Material = new Material(Shader.Find("GameOver")) { color = Color.red };
        snake.edgeBlock_Material_Normal = new Material(Shader.Find("Edge"));
        snake.edgeBlock_Material_Highlight = new Material(Shader.Find("EdgeHighlight"));

        snake.arena = new Arena { outerWorld = cube.transform, worldGrid_Parent = Make.Object("WorldGrid", cube.transform).transform };
        Dictionary<string, FaceBlock> faces = new Dictionary<string, FaceBlock>();
        foreach ((string name, Vector3 normal, HoloCubePartType type) in Faces)
        {
            // u and v shift the normal's components in a cycle and drop the signs, giving the
            // face's two axes. For Top (0,1,0) they are (1,0,0) and (0,0,1); for Right (1,0,0)
            // they are (0,0,1) and (0,1,0).
            Vector3 u = Abs(new Vector3(normal.y, normal.z, normal.x)), v = Abs(new Vector3(normal.z, normal.x, normal.y));
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Cells sit 1.125 out along the normal. Their offsets, -0.875 to 0.875 in
                    // steps of 0.25, are the centres of 8 cells across two units, so Top's cell
                    // 0,0 is at (-0.875, 1.125, -0.875). The name runs i and j together, as in
                    // Cell_Top_07.
                    Make.Object("Cell_" + name + "_" + i + j, snake.arena.worldGrid_Parent, normal * 1.125f + u * (-0.875f + 0.25f * i) + v * (-0.875f + 0.25f * j));
                }
            }
            FaceBlock face = Make.Component<FaceBlock>("Face_" + name, cube.transform, normal * 1.3f);
            // LookRotation needs an up vector that is not parallel to its forward. Top and Bottom
            // have vertical normals, so they use forward as up instead.
            face.transform.localRotation = Quaternion.LookRotation(normal, normal == Vector3.up || normal == Vector3.down ? Vector3.forward : Vector3.up);
            face.holoCubePartType = type;
            face.block = face.transform;
            faces[name] = face;
        }
        // Looks the faces up again in Faces order, so list index k is face k of the table. The
        // mechanics gets a second list that holds the same FaceBlock objects.
        snake.faceBlocks = Faces.Select(f => faces[f.name]).ToList();
        mechanics.faceBlocks = snake.faceBlocks.ToList();
        // The starting part has the type that the Top face carries, and the head below is built on
        // the Top face.
        snake.current_CubePart = new holoCubePart(HoloCubePartType.topLeftFront, new List<Vector3>());

        // Every pair of neighbouring faces: the steps between them and the edge that they share.
        int pairs = 0;
        for (int a = 0; a < Faces.Length; a++)
        {
            for (int b = a + 1; b < Faces.Length; b++)
            {
                Vector3 na = Faces[a].normal, nb = Faces[b].normal;
                // Normals are unit axis vectors, so the dot product is 0 for neighbours and -1 for
                // opposite faces, which are skipped. Because b runs above a, each pair is met
                // once: 15 pairs less 3 opposite ones gives ids 0 to 11.
                if (Vector3.Dot(na, nb) != 0) continue;
                SnakeFacePair pair = new SnakeFacePair { id = pairs++ };
                pair.faceBlocks.Add(faces[Faces[a].name]);
                pair.faceBlocks.Add(faces[Faces[b].name]);
                // Directions line up with faceBlocks by index, and each is the other face's normal
                // times Step. For Top and Right, Top gets (0.2501, 0, 0) and Right gets (0,
                // 0.2501, 0).
                pair.snakeDirections.Add(nb * Step);
                pair.snakeDirections.Add(na * Step);
                snake.snakeFacePairs.Add(pair);

                // The edge sits on the line the two faces share, half a cell out from both. Top
                // and Right give (1.125, 1.125, 0).
                GameObject edge = Make.Object("Edge_" + Faces[a].name + Faces[b].name, cube.transform, (na + nb) * 1.125f);
                edge.tag = "EdgeBlock";
                // along is the one axis that both normals leave out, (0,0,1) for Top and Right.
                // That makes the scale (0.25, 0.25, 2): two units long and one cell thick.
                Vector3 along = Vector3.one - Abs(na + nb);
                edge.transform.localScale = along * 2 + Abs(na + nb) * 0.25f;
                Make.Box(edge, true);
                Make.Renderer(edge, "Edge", Color.white);
                // In the edge's local space, which is stretched by 2 along that axis, offsets of
                // -0.4375 to 0.4375 in steps of 0.125 land on -0.875 to 0.875. These are the same
                // centres as the face cells.
                for (int i = 0; i < 8; i++) Make.Object("SubBlock_" + i, edge.transform, along * (-0.4375f + 0.125f * i));
                EdgeBlock edgeBlock = edge.AddComponent<EdgeBlock>();
                edgeBlock.block = edge.transform;
                // A snake moving toward face b turns to move against a's normal, and one moving
                // toward a turns against b's. At the Top and Right edge, a move of +x becomes -y
                // and a move of +y becomes -x.
                edgeBlock.directionChangers.Add(new DirectionChanger { currentDirection = nb * Step, newDirection = -na * Step });
                edgeBlock.directionChangers.Add(new DirectionChanger { currentDirection = na * Step, newDirection = -nb * Step });
                snake.edgeBlocks.Add(edgeBlock);
                edge.SetActive(false);
            }
        }

        // The head gets its own SnakeBlock with a separate HeadRepresentation child. It is sized
        // like Block's blocks but gets no tag.
        snake.snake_Head = new SnakeBlock { block = head.transform, representation = Make.Object("HeadRepresentation", head.transform).transform };
        head.transform.localScale = Vector3.one * 0.25f;
        Make.Box(head, true).size = Vector3.one * 0.8f;
        for (int i = 1; i <= 2; i++)
        {
            // The two tail blocks sit one and two cells along +x from the head's cell on the top
            // layer, at x 0.375 and 0.625.
            Transform tail = Block("SnakeTail_" + i, cube.transform, new Vector3(0.125f + 0.25f * i, 1.125f, 0.125f), "SnakeTail", true);
            snake.snake_Tail.Add(new SnakeBlock { block = tail, representation = tail.GetChild(0) });
            // The representation is switched on while the block itself stays inactive, so both
            // show as soon as the block is enabled.
            tail.GetChild(0).gameObject.SetActive(true);
            tail.gameObject.SetActive(false);
        }
        head.SetActive(false);
        // The tail and food pools sit at local x 50 and 60, far outside the cube's two-unit span.
        snake.tailPool_Parent = Make.Object("TailPool", cube.transform, new Vector3(50, 0, 0)).transform;
        // A block for every cell that the head and the starting tail leave free: each meal takes one.
        for (int i = 1; i <= 6 * 64 - 3; i++) Block("TailBlock_" + i, snake.tailPool_Parent, Vector3.zero, "SnakeTail", true);
        snake.foodPool_Parent = Make.Object("FoodPool", cube.transform, new Vector3(60, 0, 0)).transform;
        for (int i = 1; i <= 5; i++) Block("Food_" + i, snake.foodPool_Parent, Vector3.zero, "SnakeFood", true);

        // Sources given a null name still get a clip built from that null name. Only the power-on
        // source starts with a named clip.
        snake.audioSource = Make.Audio(Make.Object("SnakeAudio", cube.transform), null);
        snake.audioSource_Move = Make.Audio(Make.Object("SnakeMoveAudio", cube.transform), null);
        snake.audioSource_002 = Make.Audio(Make.Object("PowerOnAudio", cube.transform), "PowerOn");
        snake.audioClip_Move = new AudioClip("Move");
        snake.audioClip_Eat = new AudioClip("Eat");
        snake.audioClip_EatBurp = new AudioClip("Burp");
        snake.audioClip_GameOver = new AudioClip("GameOver");
        snake.audio_StartGame = new AudioClip("StartGame");
        snake.pSys_CubeMain = Make.Component<ParticleSystem>("PS_CubeMain", cube.transform, Vector3.zero);
        snake.pSys_CubeDeath = Make.Component<ParticleSystem>("PS_CubeDeath", cube.transform, Vector3.zero);
        snake.pSys_SnakeFood_Eat = Make.Component<ParticleSystem>("PS_FoodEat", cube.transform, Vector3.zero);

        GameObject score = Make.Object("ScoreUI", cube.transform, new Vector3(0, 2, 0));
        snake.ui_ScoreParent = score.transform;
        // The starting text reads 3, which matches the head plus the two starting tail blocks.
        snake.ui_Text_Score = Make.Text("TailLengthText", score.transform, Vector3.zero, "Tail Length:  3");
        score.SetActive(false);
        // As a child of the camera placed one unit ahead, the reticule follows the view.
        snake.ui_Reticule = Make.Object("Reticule", arCamera.transform, Vector3.forward);
        snake.ui_Text_GameOver = Make.Text("GameOverText", cube.transform, new Vector3(0, 2.5f, 0), "GAME OVER");
        snake.ui_Text_GameOver.gameObject.SetActive(false);
        // The restart canvas is a root object, not a child of the tracked cube, so it does not
        // move with the cube.
        snake.ui_GameOverCanvasParent = Make.Object("GameOverCanvas", null).transform;
        GameObject restart = Make.Object("IMAGE_RestartButton", snake.ui_GameOverCanvasParent, new Vector3(0, 2, 0));
        restart.AddComponent<Image>();
        // Unlike the snake blocks, the restart button and the start button get solid, non-trigger
        // boxes.
        Make.Box(restart, false);
        Make.Text("RestartText", restart.transform, Vector3.zero, "Look Here to Restart");
        snake.ui_GameOverCanvasParent.gameObject.SetActive(false);

        mechanics.ui_Instructions_ParentMain = Make.Object("Instructions", cube.transform).transform;
        mechanics.ui_InstructionsCanvas = Make.Object("InstructionsCanvas", mechanics.ui_Instructions_ParentMain);
        GameObject starter = Make.Object("GameStarter", mechanics.ui_InstructionsCanvas.transform);
        // The start target is flattened to a tenth of its depth.
        starter.transform.localScale = new Vector3(1, 1, 0.1f);
        Make.Box(starter, false);
        mechanics.ui_StartButton = starter.AddComponent<Image>();
        mechanics.ui_StartGameCounter = Make.Text("StartCounter", mechanics.ui_InstructionsCanvas.transform, Vector3.zero, "Look Here to Start");
        mechanics.ui_StartButton_ActiveColour = Color.green;
        mechanics.ui_StartButton_InactiveColour = Color.white;
        // The instruction canvases start hidden, while the cube instructions object made next
        // stays active.
        mechanics.ui_Instructions_ParentMain.gameObject.SetActive(false);
        mechanics.holoCube_Instructions_Parent = Make.Object("CubeInstructions", cube.transform);
        mechanics.pSys_CubeStart = Make.Component<ParticleSystem>("PS_CubeStart", cube.transform, Vector3.zero);
        mechanics.audioSource = Make.Audio(mechanics.gameObject, null);
        mechanics.audioClip_StartGame = new AudioClip("StartGame");
    }
}
