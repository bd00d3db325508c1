/*
 * Renames its object after its waypoint number at start, e.g. Waypoint_3.
 */
using UnityEngine;

public class WaypointNode : MonoBehaviour
{
    public int WaypointNumber;
    private void Start()
    {
        gameObject.name = $"Waypoint_{WaypointNumber}";
    }
}
