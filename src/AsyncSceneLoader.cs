/*
 * Waits loadingDelay seconds after the scene starts, then loads the next scene in build order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AsyncSceneLoader : MonoBehaviour
{
    public float loadingDelay = 5f;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadNextSceneAfter(loadingDelay));
    }

    IEnumerator LoadNextSceneAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // If the active scene has build index 2, this loads index 3.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
