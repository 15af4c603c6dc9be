/*
 * Drives the background music from game and AR tracking messages delivered through
 * SystemMessenger. The music starts with the game and stops when it ends. Its pitch is set at init
 * and raised on each level, and it is paused and resumed as tracking is lost and found.
 */
using ARMessages;
using Messenger;
using SnakeMessages;
using UnityEngine;
using UnityEngine.EventSystems;

public class MusicManager : MonoBehaviour, ISnake_GameEvents_MessageTarget, IAR_Vuforia_MessageTarget {
	//==== Connections
	public AudioSource audioSource_Music;
	
	//-----------------------------------------------------------------------------

	#region Initialisation
	// Use this for initialization
	void Start () {
		// Registers this GameObject so that messages sent to either interface reach these
		// handlers.
		SystemMessenger.AddListener(this.gameObject);
	}
	#endregion
	
	//-----------------------------------------------------------------------------

	#region ISnake_GameEvents_MessageTarget Implementation
	public void StartCountdownTrigger(){ }
	public void StartGameTrigger() {
        audioSource_Music.Play();
	}
	public void EndGameTrigger(Snake.EndGameType endGameType) {
        audioSource_Music.Stop();
	}
	public void GameEnded(){ }
	public void InitGame() {
		// For example, after InitGame and two NextLevel calls the pitch is 1.02.
		audioSource_Music.pitch = 0.98f;
	}
    public void NextLevel()
    {
        audioSource_Music.pitch += 0.02f;
    }
	public void SaveAndShowScores() { }
	#endregion

	//-----------------------------------------------------------------------------

	#region IAR_Vuforia_MessageTarget Implementation
	public void Setup_MelmeRaGrid(int gridWidthHeight) { }
	/// <summary>
	/// UnPause only resumes music paused by MelmeRaLost; it will not start stopped music.
	/// </summary>
	public void MelmeRaFound() {
		audioSource_Music.UnPause();
	}
	public void MelmeRaLost() {
		audioSource_Music.Pause();
	}
	#endregion
}
