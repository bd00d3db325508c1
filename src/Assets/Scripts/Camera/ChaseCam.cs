/*
 * Places the camera behind and above Target each frame, with its yaw eased toward Target's y
 * rotation, a fixed pitch of 11.25 degrees, 9 units back, raised 0.5 along the rotated up and then
 * 1.5 in world up.
 */
#region

using UnityEngine;

#endregion

namespace Assets.Scripts.Camera
{
    public class ChaseCam : MonoBehaviour
    {
        public Transform Target;

        private float _x;
        private float _y;
        private float _yOffset;
        private float _distance;
        private float _xVelocity;

        private void Start()
        {
            _x = 0;
            _y = 11.25f;
            _yOffset = 1.5f;
            _distance = 9f;
        }

        private void Update()
        {
            ShowFollowMode();
        }

        private void ShowFollowMode()
        {
            var yTarget = Target.localEulerAngles.y;
            // Maps angles above 180 to negatives, so 350 becomes -10 and easing from near 0 does
            // not swing the long way round. This is skipped once _x reaches 90.
            if (yTarget > 180 && _x < 90)
            {
                yTarget -= 360;
            }
            // Uses a 0.15 s smoothing time, and _xVelocity carries the damping state from frame to
            // frame.
            _x = Mathf.SmoothDamp(_x, yTarget, ref _xVelocity, 0.15f);
            var newRotation = Quaternion.Euler(_y, _x, 0);
            var newPosition = newRotation * new Vector3(0, 0.5f, -_distance) + Target.position;
            newPosition.y += _yOffset;
            transform.rotation = newRotation;
            transform.position = newPosition;
        }
    }
}
