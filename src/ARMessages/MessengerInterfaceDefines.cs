using UnityEngine;

using Vuforia;
using MelmeRa;
using Snake;
using SnakeUI;

using Messenger;

namespace ARMessages
{
    /// <summary>
    /// Messenger MessageTarget for Vuforia and other AR detection systems
    /// </summary>
    public interface IAR_Vuforia_MessageTarget : ISystemMessageTarget
    {
        /// <summary>
        /// Delivered through SystemMessenger.Send only to registered objects with a component that
        /// implements this interface.
        /// </summary>
        void MelmeRaFound();
        void MelmeRaLost();
    }
}

namespace UIMessages
{
    /// <summary>
    /// Messenger MessageTarget for Snake UI
    /// </summary>
    public interface IUI_Menu_MessageTarget : ISystemMessageTarget
    {
        /// <summary>
        /// A single message both opens and closes a menu, and menuType picks which one.
        /// </summary>
        void OpenMenu(bool open, MenuType menuType);
    }

    public interface IUI_RayCast_MessageTarget : ISystemMessageTarget
    {
        /// <summary>
        /// Cast and Lost come as a pair for the same UI transform.
        /// </summary>
        void OnUICast(Transform transform);
        void OnUILost(Transform transform);
    }

    public interface IUI_Keyboard_MessageTarget : ISystemMessageTarget
    {
        /// <summary>
        /// Keys arrive as name strings, not enum values.
        /// </summary>
        void OnKeyPressed(string keyName);
    }

    public interface IUI_Interaction_MessageTarget : ISystemMessageTarget
    {
        void ButtonSelected(ButtonType buttonType);
    }
}

namespace SnakeMessages
{
    /// <summary>
    /// Messenger MessageTarget for Snake Environment Gameplay Events
    /// </summary>
    public interface ISnake_GameEvents_MessageTarget : ISystemMessageTarget
    {
        void InitGame();
        void NextLevel();
        void StartGameTrigger();
        void StartCountdownTrigger();
        /// <summary>
        /// Only the trigger carries the cause, and GameEnded takes none.
        /// </summary>
        void EndGameTrigger(EndGameType endGameType);
        void GameEnded();
        void SaveAndShowScores();
    }

    /// <summary>
    /// Messenger MessageTarget for Snake Environment Portals Events
    /// </summary>
    public interface ISnake_Portal_MessageTarget : ISystemMessageTarget
    {
        void PortalsEnable();
        /// <summary>
        /// portalTrigger identifies which portal the warp went through.
        /// </summary>
        void PortalWarpTrigger(Transform portalTrigger);
    }

    /// <summary>
    /// Messenger MessageTarget for Snake Environment Food Events
    /// </summary>
    public interface ISnake_Food_MessageTarget : ISystemMessageTarget
    {
        void FoodSetup();
        void SpawnFood();
        /// <summary>
        /// EatFood and FoodEaten are separate messages, and a target may implement both.
        /// </summary>
        void EatFood();
        void FoodEaten();
    }

    /// <summary>
    /// Messenger MessageTarget for Snake Environment Triggers
    /// </summary>
    public interface ISnake_Environment_MessageTarget : ISystemMessageTarget
    {
        void SnakeTrigger(Transform trigger);
        /// <summary>
        /// Takes the same SnakeEventType that SnakeAudio.PlayAudio maps to clips.
        /// </summary>
        void SnakeEvent(SnakeEventType snakeEventType);
    }

    /// <summary>
    /// Messenger MessageTarget for Snake Setup Events
    /// </summary>
    public interface ISnake_SetupEvents_MessageTarget : ISystemMessageTarget
    {
        /// <summary>
        /// One value sets both width and height, so the grid is always square.
        /// </summary>
        void Setup_MelmeRaGrid(int gridWidthHeight);
        void MelmeRaGrid_SetupComplete();
    }
}
