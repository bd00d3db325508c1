/*
 * Turns joystick input into rotation of a steering wheel object and into the car's steering value.
 * SetSteeringAngle tracks the stick's angle around its centre between calls and spins the wheel by
 * the change. It then maps the wheel's accumulated angle, up to three full turns each way, onto
 * the car's -45..45 steering range.
 */
using Assets.Scripts.CarController;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
public class SteeringWheelController : MonoBehaviour
{
    public static SteeringWheelController Instance;
    
    public float Steering;
    
    private Vector3 _wheelAngle;
    private Vector2 _lastPos;
    private float _lastAngle;
    private float _previousAngle = 0.1f;
    private float _minAngle = -1080f;
    private float _maxAngle = 1080f;
    private float _minSteer = -45f;
    private float _maxSteer = 45f;
    private void Awake()
    {
        Instance = this;
        _wheelAngle = transform.eulerAngles;
    }

    public void SetSteeringAngle(float x, float y)
    {
        float amp = Mathf.Abs(x) + Mathf.Abs(y);
        // A summed absolute deflection under 0.95 counts as the stick resting near the centre.
        // Clearing _lastPos makes the next deflected reading start fresh instead of rotating from
        // a stale angle.
        if (amp < 0.95f)
        {
            _lastPos = Vector2.zero;
            return;
        }
        
        Vector2 newPos = new Vector2(x, y);
        // The first deflected reading after a rest has no earlier angle to compare with, so only
        // the steer value is refreshed and the position stored.
        if (_lastPos != Vector2.zero)
        {
            // for some reason is so far as unity is concerned the Joystick start is in bottom left
            float angle = Mathf.Atan2(-x, y) * Mathf.Rad2Deg;
            if (angle < 0)
            {
                angle += 360;
            }
            // Converts the angle to run clockwise within 0..360.
            angle = 360f - angle;
            // A step over 20 degrees, which includes wrapping from 359 to 1, only records the new
            // angle and leaves the wheel unmoved.
            float rotation = angle - _lastAngle;
            // prevent the wheel from rotating when user stops movement
            if (Mathf.Abs(rotation) > 20)
            {
                _lastPos = newPos;
                _lastAngle = angle;
                return;
            }

            _wheelAngle.z -= rotation;
            _wheelAngle.z = Mathf.Clamp(_wheelAngle.z, _minAngle, _maxAngle);
            transform.eulerAngles = _wheelAngle;
            _lastAngle = angle;
            
        }

        SetSteerAngle();
        _lastPos = newPos;
        
    }

    private void SetSteerAngle()
    {
        float prevSteerAngle = CarController.CarController.Instance.Steering;
        
        // Maps the wheel z from -1080..1080 linearly onto -45..45 and negates it. For example, z =
        // 540 gives 1620/2160*90-45 = 22.5, which becomes -22.5.
        float steerAngle = ((_wheelAngle.z - _minAngle) / (_maxAngle - _minAngle) * (_maxSteer - _minSteer) + _minSteer) *-1;
        float change = steerAngle - prevSteerAngle;
        // Adding the difference leaves the car's Steering equal to steerAngle.
        CarController.CarController.Instance.Steering += change;

    }
}
}
