/*
 * Moves a speedometer needle along the straight line between the Start and End objects in
 * proportion to the speed of the car on the object tagged Player. Awake looks that car up once.
 * Update then places the needle every frame, and does nothing if no tagged object was found.
 */
using Assets.Scripts.CarController;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Gameplay
{
    public class Speedometer: MonoBehaviour
    {
        public GameObject SpeedoNeedle;
        public GameObject Start;
        public GameObject End;
        private float _distance;
        private CarController.CarController _car;
        

        private void Awake()
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                _car = player.GetComponent<CarController.CarController>();
            }
            _distance = Vector3.Distance(Start.transform.position, End.transform.position);
        }

        private void Update()
        {
            if (_car == null)
            {
                return;
            }
            SetPosition(_car.Speed);
        }

        private void SetPosition(float carSpeed)
        {
            // Vector3.Lerp clamps its fraction to 0..1. A speed of 110 puts the needle halfway,
            // anything from 220 up pins it at End, and negative speeds leave it at Start.
            SpeedoNeedle.transform.position = Vector3.Lerp(Start.transform.position, End.transform.position, carSpeed / 220f);
        }

        private void SetSpeedoPosition(float velocityChange, bool positiveVelocity)
        {
        }
        
    }
}
