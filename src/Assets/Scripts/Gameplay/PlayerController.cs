/*
 * Maps two gamepads onto one car. Awake finds the car tagged Player, the horn player and the pause
 * menu, and Start takes pad slots 0 and 1. Each frame Escape cycles the pause menu and each
 * connected pad is read. Player 1 steers their wheel, throttles and brakes. Player 2 steers a
 * second wheel, works the clutch and brake, shifts with the right stick, can regenerate the map
 * and gets brake rumble. Either player can sound the horn.
 */
using UnityEngine;

using System.Collections;
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gearbox;
using Assets.Scripts.Terrain;
using Assets.Scripts.GamepadInterface;
using XInputDotNetPure;
using System;

namespace Assets.Scripts.Gameplay
{
    public class PlayerController : MonoBehaviour
    {


        public Assets.Scripts.Gearbox.GearboxController Gearbox;
        public SteeringWheelController Player1SteeringWheel;
        public SteeringWheelController Player2SteeringWheel;
        private PlayerIndex[] _players;
        private Assets.Scripts.CarController.CarController _car;

        private RandomHornPlayer _randomHorn;

        public GameObject PauseMenu;
        private PauseMenu _pauseMenu;
        private bool _holdPause = false;

        private void Awake()
        {
            var carObj = GameObject.FindGameObjectWithTag("Player");
            if (carObj != null)
            {
                _car = carObj.GetComponent<Assets.Scripts.CarController.CarController>();
            }
            _randomHorn = FindObjectOfType<RandomHornPlayer>();
            _pauseMenu = FindObjectOfType<PauseMenu>();
        }

        private void Start()
        {
            FindPlayers();
        }

        private void FindPlayers()
        {
            var p = Controller.FindControllers();
            if (p == null)
                return;
            _players = p;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)) _pauseMenu.CyclePauseMenu();
            UpdateGamepad();
        }

        private void UpdateGamepad()
        {            
            // Player 2 is read after player 1, so with both connected player 2's right trigger
            // sets Brake last and decides its value for the frame.
            CheckPlayer1();
            CheckPlayer2();
        }

        private void CheckPlayer1()
        {
            var state = Controller.GetState(_players[0]);
            if (!state.IsConnected)
                return;

            Player1SteeringWheel.SetSteeringAngle(state.Left.X, state.Left.Y);

            // Takes the right trigger (0 to 1) as throttle and the left trigger as brake.
            _car.Throttle = state.RightTrigger.Value;
            _car.Brake = state.LeftTrigger.Value;

            // The horn fires on every frame the left-stick click is held, but on X, A or B only in
            // the frame they are pressed.
            if (state.Left.Click.Hold || state.X.Down || state.A.Down || state.B.Down)
            {
                PlayRandomHorn();
            }
        }

        private void CheckPlayer2()
        {
            var state = Controller.GetState(_players[1]);
            if (!state.IsConnected)
                return;
            Player2SteeringWheel.SetSteeringAngle(state.Left.X, state.Left.Y);


            // The later rumble call replaces this one, leaving the right motor at half the brake
            // pressure, so a 0.8 trigger gives 0.4.
            state.SetRumble(_players[1], 0f, 0f);
            _car.Clutch = state.LeftTrigger.Value;
            _car.Brake = state.RightTrigger.Value;
            state.SetRumble(_players[1], 0f, state.RightTrigger.Value / 2);

            CheckGearbox(state, state.Right);


            // Regenerates on every frame Y is held, not just once per press.
            if (state.Y.Hold)
            {
                TerrainGenerator.Instance.RegenMap();
            }

            if (state.Left.Click.Hold || state.X.Down || state.A.Down || state.B.Down)
            {
                PlayRandomHorn();
            }
        }

        private void PlayRandomHorn()
        {
            _randomHorn.PlayRandomSound();
        }

        private void CheckGearbox(Gamepad state, Gamepad.Stick stick)
        {            
            // Sums the absolute axis values, so a stick at (0.04, 0.05) gives 0.09 and is treated
            // as resting.
            var movement = Mathf.Abs(stick.X) + Mathf.Abs(stick.Y);
            if (movement < 0.1f) return;
            // Shifting needs the clutch at 0.7 or more. Otherwise both motors rumble at 0.75,
            // which replaces the brake rumble set just before.
            if (_car.Clutch < 0.7f)
            {
                state.SetRumble(_players[1], 0.75f, 0.75f);
                return;
            }
            ChangeGears(stick);            
        }

        /// <summary>
        /// Waits time seconds and then invokes callback, but only when started as a coroutine.
        /// </summary>
        private IEnumerator Wait(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            callback.Invoke();
        }

        private void ReenableGear()
        {
            Debug.Log("Reenable gear");

        }

        private void ChangeGears(Gamepad.Stick stick)
        {
            // Snaps each stick axis to -1, 0 or 1 and inverts Y, so (0.8, -0.6) becomes (1, 1).
            var intStick = new IntVector2
            {
                X = Mathf.RoundToInt(stick.X),
                Y = Mathf.RoundToInt(stick.Y) * -1
            };
            // Puts the car in neutral before the gearbox picks a gear from the stick direction.
            _car.Gear = 0;
            Gearbox.ChangeGear(intStick, _car);                        
        }
    }
}
