/*
 * Remaps a value linearly from one range onto another.
 */
using UnityEngine;

public class MapValue : MonoBehaviour {


    public float map(float s, float a1, float a2, float b1, float b2)
    {
        // For example, 5 in the range 0 to 10 maps to 150 in the range 100 to 200. Equal a1 and a2
        // give infinity or NaN.
        return b1 + (s - a1) * (b2 - b1) / (a2 - a1);   
    }

}
