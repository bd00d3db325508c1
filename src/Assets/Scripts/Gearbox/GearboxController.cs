/*
 * Animates a gear stick between marker positions and sets the car's gear once the stick arrives.
 * Awake walks the child hierarchy to find the object named Shift and the direct children of any
 * object named Markers. It records each marker's world position and starts at the marker with Id
 * 4. ChangeGear picks the current marker's neighbour in the requested direction and starts a move.
 * Update eases the stick toward that neighbour and only on arrival commits the gear and the new
 * active marker.
 */
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using UnityEngine;

namespace Assets.Scripts.Gearbox
{
    public class GearboxController : MonoBehaviour
    {
        private GearboxMarkers[] _markers;
        private CarController.CarController _car;
        private Transform _shifter;
        private int _activeMarker;
        private int _targetMarker;
        private Vector3 _targetPosition;
        private bool _move;

        private void Awake()
        {
            // Holds up to nine markers.
            _markers = new GearboxMarkers[9];
            FindChildren(transform);
        }

        private void FindChildren(Transform obj)
        {
            // Only the direct children of a node named Markers are stored as markers. idx restarts
            // at zero for each call, so the slots follow child order.
            bool markersTrans = string.Equals(obj.name, "Markers", System.StringComparison.CurrentCultureIgnoreCase);
            int idx = 0;
            foreach (Transform go in obj)
            {
                if (string.Equals(go.name, "Shift", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    _shifter = go;
                }

                // Recursion lets Shift and Markers sit at any depth below this object.
                if (go.childCount > 0)
                {
                    FindChildren(go);
                }

                if (!markersTrans)
                {
                    continue;
                }
                _markers[idx] = new GearboxMarkers()
                {
                    Position = go.transform.position,
                    Marker = go.GetComponent<GearMarker>()
                };
                
                if (_markers[idx].Marker.Id == 4)
                {
                    _activeMarker = idx;
                }

                idx++;
            }
        }
        
        
        public void ChangeGear(IntVector2 dir, CarController.CarController car)
        {
            // The car is kept so Update can assign the gear when the stick finishes travelling.
            _car = car;
            
            // Requests made while the stick is still moving are ignored, so a shift cannot be
            // redirected mid-travel.
            if (_move)
            {
                return;
            }
            GearboxMarkers curr = _markers[_activeMarker];
            // Only the first neighbour whose direction matches is used. If none matches, nothing
            // moves.
            for (int idx = 0; idx < curr.Marker.Neighbors.Length; idx++)
            {
                if (!Equals(dir, curr.Marker.Neighbors[idx].Direction))
                {
                    continue;
                }
                // Found neighbor
                FindTargetId(curr.Marker.Neighbors[idx].Id);
                break;
            }
        }

        private void FindTargetId(int id)
        {
            // If no stored marker carries that id, _move stays false and the request is dropped.
            for (int i = 0; i < _markers.Length; i++)
            {
                if (id != _markers[i].Marker.Id)
                {
                    continue;
                }
                _targetMarker = i;
                _targetPosition = _markers[i].Position;
                _move = true;
                break;
            }
        }

        private void Update()
        {
            if (!_move)
            {
                return;
            }
            // Each frame covers 20% of the remaining gap, so the stick slows as it closes in.
            // Within 0.1 units it counts as arrived.
            _shifter.transform.position = Vector3.Lerp(_shifter.transform.position, _targetPosition, 0.2f);
            if (Vector3.Distance(_shifter.transform.position, _targetPosition) > 0.1f)
            {
                return;
            }
            _car.Gear = _markers[_targetMarker].Marker.Gear;
            _activeMarker = _targetMarker;
            _move = false;
        }
        

        private bool Equals(IntVector2 a, IntVector2 b)
        {
            return a.X == b.X && a.Y == b.Y;
        }
        
        
        private struct GearboxMarkers
        {
            public Vector3 Position;
            public GearMarker Marker;
        }
    }
}
