using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it has no runtime effect.
/// </summary>
public class CarVelocityControl : MonoBehaviour {


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
