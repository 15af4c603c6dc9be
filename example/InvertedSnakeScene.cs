/*
 * Builds the InvertedSnake scene in code: a camera aimed at the cube, a HoloCube component on the
 * tracked cube, and an InvertedSnake component on the snake head. The InvertedSnake component
 * holds the cube, the arena, the pools, the text and the audio. The arena is a flat 8×8 grid of
 * cell markers on the cube's y=0 plane, ringed by four tagged walls, with one food block already
 * placed and pools of five food and thirty tail blocks.
 */
using UnityEngine;

/// <summary>
/// The InvertedSnake scene, as the engine's loader would build it: the AR camera, and the tracked
/// cube carrying HoloCube, with a plane of 8×8 cells walled in, the snake, food and pools.
/// </summary>
public static class InvertedSnakeScene
{
    /// <summary>
    /// Works like the ExternalSnake builder's block but adds no representation child: it is tagged,
    /// quarter scale, with a trigger box of 0.8 local units.
    /// </summary>
    static Transform Block(string name, Transform parent, Vector3 position, string tag)
    {
        GameObject block = Make.Object(name, parent, position);
        block.tag = tag;
        block.transform.localScale = Vector3.one * 0.25f;
        Make.Box(block, true).size = Vector3.one * 0.8f;
        return block.transform;
    }

    public static void Build()
    {
        // At (3, 0, -3), looking at the origin, the camera views the grid level with the plane
        // from a corner.
        GameObject arCamera = Make.Object("ARCamera", null, new Vector3(3, 0, -3));
        arCamera.tag = "MainCamera";
        arCamera.transform.rotation = Quaternion.LookRotation(-arCamera.transform.position, Vector3.up);
        arCamera.AddComponent<Camera>();

        GameObject cube = Make.Object("HoloCube", null);
        cube.AddComponent<MergeMultiTarget>();
        HoloCube holoCube = cube.AddComponent<HoloCube>();
        holoCube.arCamera = arCamera.transform;

        // Cell centres run at -0.875 + 0.25·i, so the head at x -0.625, z -0.125 is in cell 1,3.
        // Food_OnTheWay below is in cell 4,3 of the same row.
        GameObject head = Make.Object("SnakeHead", cube.transform, new Vector3(-0.625f, 0, -0.125f));
        head.transform.localScale = Vector3.one * 0.25f;
        Make.Box(head, true).size = Vector3.one * 0.8f;
        InvertedSnake snake = head.AddComponent<InvertedSnake>();
        snake.holoCube = holoCube;
        snake.snake_Head = new SnakeBlock { block = head.transform };

        snake.arena = new Arena { outerWorld = cube.transform, worldGrid_Parent = Make.Object("WorldGrid", cube.transform).transform };
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                Make.Object("Cell_" + i + j, snake.arena.worldGrid_Parent, new Vector3(-0.875f + 0.25f * i, 0, -0.875f + 0.25f * j));
            }
        }
        foreach (Vector3 side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
        {
            // The wall's name carries the direction vector's text form.
            GameObject wall = Make.Object("OuterWall_" + side, cube.transform, side * 1.125f);
            wall.tag = "OuterWall";
            // Walls sit 1.125 out and are 0.25 thick, so they span 1.0 to 1.25 from the centre.
            // Their 2.5 length spans -1.25 to 1.25, so the four walls overlap at the corners; the
            // Right wall is (0.25, 0.25, 2.5).
            wall.transform.localScale = new Vector3(side.x == 0 ? 2.5f : 0.25f, 0.25f, side.z == 0 ? 2.5f : 0.25f);
            Make.Box(wall, true);
        }

        Block("Food_OnTheWay", cube.transform, new Vector3(0.125f, 0, -0.125f), "SnakeFood");
        snake.foodPool_Parent = Make.Object("FoodPool", cube.transform, new Vector3(30, 0, 0)).transform;
        for (int i = 1; i <= 5; i++) Block("Food_" + i, snake.foodPool_Parent, Vector3.zero, "SnakeFood");
        snake.tailPool_Parent = Make.Object("TailPool", cube.transform, new Vector3(40, 0, 0)).transform;
        // Both pools sit far off to the side, at local x 30 and 40.
        for (int i = 1; i <= 30; i++) Block("TailBlock_" + i, snake.tailPool_Parent, Vector3.zero, "SnakeTail");

        snake.ui_Text_GameOver = Make.Text("GameOverText", cube.transform, new Vector3(0, 1.5f, 0), "GAME OVER");
        snake.ui_Text_GameOver.gameObject.SetActive(false);
        snake.audioSource = Make.Audio(Make.Object("SnakeAudio", cube.transform), null);
        snake.audioClip_Move = new AudioClip("Move");
        snake.audioClip_Eat = new AudioClip("Eat");
        snake.audioClip_GameOver = new AudioClip("GameOver");
    }
}
