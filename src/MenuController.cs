/*
 * Main-menu actions. Starting plays a horn, hides the plinth and disables its collider, waits
 * three seconds and loads the scene named LevelToLoad. Exiting quits the application.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public string LevelToLoad;
    public AudioSource StartHorn;
    public GameObject Plinth;
    
    public void StartGame()
    {
        StartCoroutine("DelayStart");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    IEnumerator DelayStart()
    {
        StartHorn.Play();
        Plinth.GetComponent<MeshRenderer>().enabled = false;
        Plinth.GetComponent<MeshCollider>().enabled = false;

        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(LevelToLoad);
    }
}
