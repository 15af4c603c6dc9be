/*
 * Releasing Return or joystick button 0 loads the fixed AR loading scene, and releasing Escape
 * quits the application.
 */
using UnityEngine;


public class AboutScreen : MonoBehaviour 
{
    public void OnStartAR()
    {
        Debug.Log("Starttt");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Vuforia-2-Loading");
    }


    void Update()
    {
        // Keys are read on release, so holding one down triggers it only once.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            OnStartAR();
        }
        else if (Input.GetKeyUp(KeyCode.JoystickButton0))
        {
            OnStartAR();
        }
        else if(Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
