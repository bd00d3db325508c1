/*
 * Unity component storing an id, a gear number and neighbor entries.
 */
using UnityEngine;

namespace Assets.Scripts.Gearbox
{
    public class GearMarker : MonoBehaviour
    {
        public int Id;
        public int Gear;
        [SerializeField]
        public GearNeighbors[] Neighbors;
    }
}
