/*
 * Holds Text references for showing speed and gear and contains no logic of its own.
 */
using UnityEngine;

using UnityEngine.UI;

public class GameUI : MonoBehaviour {

    public Text SpeedValue;
    public Text GearValue;
}
