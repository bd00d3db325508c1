/*
 * Toggles a pause panel and freezes game time, with timeScale at 0 while the panel shows. Quit
 * restores normal time before loading the _menu scene, because timeScale carries over between
 * scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject PauseMenuObj;
    private bool _pauseMenuEnabled;
    
    public void CyclePauseMenu()
    {
        if (_pauseMenuEnabled)
        {
            PauseMenuObj.SetActive(false);
            UnityEngine.Time.timeScale = 1f;
            _pauseMenuEnabled = false;
        }
        else
        {
            PauseMenuObj.SetActive(true);
            UnityEngine.Time.timeScale = 0f;
            _pauseMenuEnabled = true;
        }
    }

    public void Quit()
    {
        UnityEngine.Time.timeScale = 1f;
        SceneManager.LoadScene("_menu");
    }
}
