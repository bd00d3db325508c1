/*
 * Simulates a car drivetrain on a Rigidbody with four WheelColliders. Awake registers the
 * instance, sets the centre of mass and collects the wheels from the children of a transform named
 * "Alloys01". FixedUpdate steers two of the wheels, derives engine torque from Throttle, scales it
 * by gear, clutch and brake into motor torque, then adds downforce and caps speed. Update reports
 * the car's position to TerrainGenerator after every 5 units of travel, and leaving a "bounds"
 * trigger regenerates the map.
 */
using System;
using UnityEngine;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Terrain;

namespace Assets.Scripts.CarController
{
    /// <summary>
    /// Pairs a wheel's visual transform with its collider. Home is the rest local rotation that
    /// steering is added to.
    /// </summary>
    public class Wheel
    {
        public Transform Trans;
        public WheelCollider Collider;
        public float Torque;
        public Vector3 Home;
    }

    public class CarController : MonoBehaviour
    {
        [HideInInspector] public float Acceleration;
        public float Brake;

        /// <summary>
        /// Set in Awake, so the last CarController to wake is the one stored.
        /// </summary>
        public static CarController Instance;

        [Header("Car Settings")] public Transform CenterOfGravity;

        public AnimationCurve TorqueCurve;
        public AnimationCurve GearRatio;

        [HideInInspector] public float Steering;
        [Range(0, 1)] public float Throttle;
        [HideInInspector] public float Handbrake;
        [Range(0, 1)] public float Clutch;
        [Range(0, 5)] public int Gear;

        public float Rpm;
        public float Speed;

        private readonly float _topSpeed = 130;
        private readonly float _minRpm = 600;
        private readonly float _maxRpm = 7500;
        private Rigidbody _body;
        private readonly float cylinderBore = 0.115f;
        private readonly float _pistonStroke = 0.115f;
        /// <summary>
        /// Indexed by Gear: entry Gear-1 is the lower edge of that gear's band and entry Gear is
        /// its upper edge.
        /// </summary>
        private readonly float[] _gearSpeeds = { 0, 30, 70, 110, 150, 200, 280 }; // Gear max speeds MPH

        private Vector3 _oldPosition;

        private SteeringWheelController _wheel;
        private Wheel[] _wheels;
        public float MaxSpeed => _topSpeed;

        private void Awake()
        {
            Instance = this;
            _body = gameObject.GetComponent<Rigidbody>();

            // CenterOfGravity must be assigned before Awake runs.
            _body.centerOfMass = CenterOfGravity.localPosition;
            _wheels = new Wheel[4];
            FindChildren(transform);
        }

        /// <summary>
        /// Searches depth first. Only the direct children of a transform named "Alloys01"
        /// (case-insensitive) become wheels, in child order. Each call keeps its own counter into a
        /// four-slot array.
        /// </summary>
        private void FindChildren(Transform obj)
        {
            var wheels = string.Equals(obj.name, "Alloys01", StringComparison.CurrentCultureIgnoreCase);
            var counter = 0;
            foreach (Transform child in obj)
            {
                // Recursing before the name check means grandchildren are searched even under
                // Alloys01.
                if (child.childCount > 0) FindChildren(child);
                if (!wheels) continue;
                _wheels[counter] = new Wheel
                {
                    Collider = child.gameObject.GetComponent<WheelCollider>(),
                    Trans = child,
                    Home = child.localEulerAngles
                };
                counter++;
            }
        }

        private void FixedUpdate()
        {
            // Only the third and fourth wheels found are steered.
            SetAngle(_wheels[2], Steering);
            SetAngle(_wheels[3], Steering);
            var torque = CalculateTorque();
            // Zero throttle already gives zero engine torque, because the intake term scales with
            // Throttle.
            if (Throttle <= 0) torque = 0;
            var gearedTorque = CalculateGearFactor(torque);
            RotateWheels(gearedTorque);
            AddDownForce();
            LimitTopSpeed();
            // Below 10% throttle the body loses 1% of its velocity on each physics step.
            if (!(Throttle <= 0.1f)) return;
            _body.velocity *= 0.99f;
        }

        private void AddDownForce()
        {
            // Pushes along the car's down axis with 150 per m/s of speed, so 20 m/s gives 3000.
            _body.AddForce(-transform.up * 150 * _body.velocity.magnitude);
        }

        private void RotateWheels(float gearedTorque)
        {
            for (var i = 0; i < 4; i++)
            {
                // A clutch or brake value of 1 zeroes the drive. For example, 100 with clutch 0.3
                // and brake 0.5 gives 35 on every wheel.
                _wheels[i].Collider.motorTorque = gearedTorque * (1 - Clutch) * (1f - Brake);
            }
        }

        private float CalculateGearFactor(float torque)
        {
            var velocity = _body.velocity.magnitude;
            velocity *= 2.2369363f; //mps -> mph
            // TorqueCurve is sampled at the engine torque and GearRatio at the gear number.
            var torqueGear = TorqueCurve.Evaluate(torque) * GearRatio.Evaluate(Gear);
            // Gear 0 acts as neutral and gives no torque.
            if (Gear == 0)
                torqueGear = 0;
            else if (Gear == -1)
                return torqueGear;
            else
            {
                // Gear 2, for example, uses the band from 30 to 70 mph.
                var previousGearSpeed = Gear > 0 ? _gearSpeeds[Gear - 1] : 0;
                var currentGearSpeed = _gearSpeeds[Gear];
                var factor = 1f;
                if (velocity < previousGearSpeed)
                {
                    // Below the band, the factor falls with the shortfall relative to the gear's
                    // top speed. For gear 3 (70 to 110) at 40 mph this gives 1 - 30/110, about
                    // 0.73. Inside the band the factor stays 1.
                    factor = 1 - Mathf.Abs((velocity - previousGearSpeed) / currentGearSpeed);
                }
                // Above the gear's top speed it gives no torque.
                else if (velocity > currentGearSpeed)
                {
                    factor = 0;
                }
                torqueGear *= factor;
            }
            return torqueGear;
        }

        private void SetAngle(Wheel wheel, float steering)
        {
            wheel.Collider.steerAngle = steering;
            // The visual yaw is Home plus the steering value in degrees.
            wheel.Trans.localEulerAngles = wheel.Home + Vector3.up * steering;
        }

        private float CalculateTorque()
        {
            return CalculateEngineTorque();
        }

        private float CalculateEngineTorque()
        {
            // Maps Throttle linearly onto RPM: 0 gives 600, 1 gives 7500 and 0.5 gives 4050. The
            // clamp on the next line only matters if Throttle leaves the 0 to 1 range.
            Rpm = Throttle / 1f * (_maxRpm - _minRpm) + _minRpm;
            var appRpm = Rpm < _minRpm ? _minRpm : Rpm > _maxRpm ? _maxRpm : Rpm;
            // Converts RPM to revolutions per second and then halves it.
            var rps = appRpm / 60 / 2;
            var cylinders = 8f;
            var intakeVolumetricEfficiency = 1000000 * Throttle;
            // Scales with Throttle both through rps and through the intake term, so torque rises
            // faster than linearly as throttle increases.
            var powerLbft = cylinders * (Mathf.PI / 2f) * Mathf.Pow(cylinderBore, 2) * _pistonStroke * intakeVolumetricEfficiency * rps * 0.00134102f; //0.00134102f = 1 watt to h.p.
            return powerLbft;
        }

        private void LimitTopSpeed()
        {
            var velocity = _body.velocity.magnitude;
            velocity *= 2.2369363f;
            // Above 130 mph the velocity is rescaled to exactly 130 mph (about 58.1 m/s) in the
            // same direction.
            if (velocity > _topSpeed)
            {
                _body.velocity = _topSpeed / 2.2369363f * _body.velocity.normalized;
            }
            // Speed reports the mph value measured before clamping.
            Speed = velocity;
        }

        private void Start()
        {
            _wheel = SteeringWheelController.Instance;
        }

        private void Update()
        {
            var distance = Vector3.Distance(transform.position, _oldPosition);
            // TerrainGenerator is called only after the car moves 5 units from the last reported
            // spot. _oldPosition starts at the origin.
            if (distance < 5) return;
            _oldPosition = transform.position;
            TerrainGenerator.Instance.CheckCarPosition(transform.position, _body.velocity.magnitude);
        }

        private void OnTriggerExit(Collider other)
        {
            // Any trigger exit recentres the steering, but only the one named "bounds" regenerates
            // the map.
            Steering = 0;

            if (!string.Equals(other.name, "bounds", StringComparison.CurrentCultureIgnoreCase)) return;
            TerrainGenerator.Instance.RegenMap();
        }
    }
}
