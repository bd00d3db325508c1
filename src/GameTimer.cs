/*
 * Counts GameTimerValue down by frame time, shows it as six digits and loads the "_menu" scene
 * once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameTimer : MonoBehaviour {

    public float GameTimerValue = 0f;
    public Text GameTimerText;
	
	// Update is called once per frame
	void Update () {
        // The countdown only runs at or below 999999, which is the most the six-digit display can
        // show.
        if(GameTimerValue <= 999999)
        {
            GameTimerValue -= Time.deltaTime;
            // The "000000" format rounds, so 12.6 shows as 000013.
            GameTimerText.text = GameTimerValue.ToString("000000");
        }

        // A starting value of 0 loads the menu on the first frame.
        if (GameTimerValue <= 0)
        {
            SceneManager.LoadScene("_menu");
        }
    }
}
