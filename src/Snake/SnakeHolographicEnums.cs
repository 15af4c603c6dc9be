using System;
using UnityEngine;

namespace Snake
{
    /// <summary>
    /// Enum type corresponding to the type of part, edge or face of the cube
    /// </summary>
    public enum CubePartType
    {
        Face,
        Edge
    }

    /// <summary>
    /// The contextual event type for the snake which will be different depending on the audio clip in the speaker
    /// </summary>
    public enum SnakeEventType
    {
        /// <summary>
        /// SnakeAudio.PlayAudio plays a different clip for each of these.
        /// </summary>
        Move,//footsteps
        Eat,//food ingestion
        Warp,//portals
        Kill,//death
        Level//reset and setup for the next level
    }

    /// <summary>
    /// Enum type corresponding to the triggered event of the end of the game
    /// </summary>
    public enum EndGameType
    {
        TailBite,
        EdgeHit,
        BombHit
    }

    /// <summary>
    /// Each member is one bit, so parts combine with |, e.g. Top | Front = 4096 + 16384 = 20480.
    /// Member names must match the part object names parsed during setup.
    /// </summary>
    [Flags]
    public enum CubePartID
    {
        /// <summary>
        /// HasFlag(None) is always true.
        /// </summary>
        None = 0,
        /// <summary>
        /// Bits 0 to 11 are the twelve edges.
        /// </summary>
        FrontRight = 1 << 0,
        FrontLeft = 1 << 1,
        FrontTop = 1 << 2,
        FrontBottom = 1 << 3,

        BackRight = 1 << 4,
        BackLeft = 1 << 5,
        BackTop = 1 << 6,
        BackBottom = 1 << 7,

        TopRight = 1 << 8,
        TopLeft = 1 << 9,
        BottomRight = 1 << 10,
        BottomLeft = 1 << 11,

        /// <summary>
        /// Bits 12 to 17 are the six faces.
        /// </summary>
        Top = 1 << 12,
        Bottom = 1 << 13,
        Front = 1 << 14,
        Back = 1 << 15,
        Right = 1 << 16,
        Left = 1 << 17,
    }
}

//UI

namespace SnakeUI
{
    /// <summary>
    /// Enum type corresponding to all of the Menu types in the SNAKE UI system menu
    /// </summary>
    public enum MenuType
    {
        Main,
        HighScores,
        HighScoresKeyboard,
        GridSetup,
        Countdown,
        Restart,
        HighScoresMain,
        Help
    }

    public enum UIElementType
    {
        Menu,
        Button
    }

    public enum ButtonType
    {
        StartGame,
        Options,
        Help,
        HighScores,
        Tab,
        Keyboard,
        SaveHighScore,
        MainMenu,
        GridMenu,
        GridSetup,
        Restart,
        HighScoresMain,
        MenuHighScore
    }
}
