/*
 * Spawns AI vehicles from a prefab list and turns a list of path points into numbered trigger
 * waypoints. Awake stores the most recently awakened instance in a static field so other code can
 * reach it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.TerrainAi
{
    public class AiControllers : MonoBehaviour
    {
        public GameObject[] Vehicles;

        public static AiControllers Instance;

        void Awake()
        {
            Instance = this;
        }

        public GameObject GetCar(Vector3 position, List<Vector3> aiPoints, int i)
        {
            // Vehicles needs at least one prefab, since the int Random.Range index runs from 0 to
            // Length − 1.
            var vehicle = Random.Range(0, Vehicles.Length);
            var newCar = (GameObject)Instantiate(Vehicles[vehicle], position, Quaternion.identity);
            return newCar;
        }


        public WaypointNode[] CreateWaypoints(List<Vector3> aiPoints)
        {
            // Each call makes a new root object at the origin and parents all the waypoints under
            // it.
            var WayPointContainer = new GameObject("Waypoints");
            WayPointContainer.transform.position = Vector3.zero;

            var nodeList = new List<WaypointNode>();

            var j = 0;
            // Takes every fifth point and numbers them in order: 12 points give waypoints 0, 1 and
            // 2, placed at indices 0, 5 and 10.
            for (var i = 0; i < aiPoints.Count; i += 5)
            {
                var waypoint = new GameObject("Waypoint " + j);
                var collider = waypoint.AddComponent<BoxCollider>();
                collider.isTrigger = true;
                waypoint.tag = "Waypoint";
                waypoint.transform.position = aiPoints[i];
                var aPoint = waypoint.AddComponent<WaypointNode>();

                aPoint.WaypointNumber = j;

                waypoint.transform.parent = WayPointContainer.transform;

                nodeList.Add(aPoint);
                j++;
            }

            return nodeList.ToArray();
        }
    }
}
