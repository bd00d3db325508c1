/*
 * Turns XInputDotNetPure polling into per-frame snapshots. The static Controller holds one shared
 * Gamepad: GetState refreshes it for a player index and returns that same object. The Gamepad
 * keeps the previous raw state so each Button can report press and release edges. FindController
 * or FindControllers creates the shared instance and must run before GetState.
 */
using UnityEngine;
using XInputDotNetPure;

namespace Assets.Scripts.GamepadInterface
{
    public static class Controller
    {
        private static Gamepad _controller;
        /// <summary>
        /// Returns the first connected slot of the four XInput slots, or null if none is connected.
        /// </summary>
        public static PlayerIndex? FindController()
        {
            _controller = new Gamepad();
            for (var i = 0; i < 4; i++)
            {
                var state = XInputDotNetPure.GamePad.GetState((PlayerIndex)i);
                if (!state.IsConnected) continue;
                return (PlayerIndex)i;
            }
            return null;
        }
        /// <summary>
        /// Returns indices 0 to 3 whether or not anything is connected, so the result is never
        /// null.
        /// </summary>
        public static PlayerIndex[] FindControllers()
        {
            _controller = new Gamepad();
            var gamepads = new PlayerIndex[4];
            for (var i = 0; i < 4; i++)
            {
                gamepads[i] = (PlayerIndex)i;
            }
            return gamepads;
        }
        public static Gamepad GetState(PlayerIndex player)
        {
            return _controller.UpdateState(player);
        }
    }

    public class Gamepad
    {
        public bool IsConnected;

        public  Stick Left;
        public  Stick Right;
        public DPad Dpad;

        public Button A;
        public Button B;
        public Button X;
        public Button Y;
        public Button Back;
        public Button Start;
        public Button LeftBumper;
        public Button RightBumper;
        public Button Home;

        public Trigger LeftTrigger;
        public Trigger RightTrigger;

        private GamePadState _state;
        private GamePadState _prevState;
        
        /// <summary>
        /// The previous state is saved before the new one is read, so Down and Up compare against
        /// the last call on this instance.
        /// </summary>
        public Gamepad UpdateState(PlayerIndex player)
        {
            _prevState = _state;
            _state = GamePad.GetState(player);

            IsConnected = _state.IsConnected;
            // When disconnected, the stick and button fields keep their last values and only
            // IsConnected changes.
            if (!IsConnected)
                return this;

            Left = new Stick(_state.ThumbSticks.Left, _state.Buttons.LeftStick, _prevState.Buttons.LeftStick);
            Right = new Stick(_state.ThumbSticks.Right, _state.Buttons.RightStick, _prevState.Buttons.RightStick);
            Dpad = new DPad(_state.DPad, _prevState.DPad);

            A = new Button(_state.Buttons.A, _prevState.Buttons.A);
            B = new Button(_state.Buttons.B, _prevState.Buttons.B);
            X = new Button(_state.Buttons.X, _prevState.Buttons.X);
            Y = new Button(_state.Buttons.Y, _prevState.Buttons.Y);

            Back = new Button(_state.Buttons.Back, _prevState.Buttons.Back);
            Start = new Button(_state.Buttons.Start, _prevState.Buttons.Start);
            LeftBumper = new Button(_state.Buttons.LeftShoulder, _prevState.Buttons.LeftShoulder);
            RightBumper = new Button(_state.Buttons.RightShoulder, _prevState.Buttons.RightShoulder);

            LeftTrigger = new Trigger(_state.Triggers.Left);
            RightTrigger = new Trigger(_state.Triggers.Right);
            
            return this;
        }

        /// <summary>
        /// Passes the left and right motor strengths straight through.
        /// </summary>
        public void SetRumble(PlayerIndex player, float left, float right)
        {
            GamePad.SetVibration(player, left, right);
        }

        public struct Trigger
        {
            public float Value;

            public Trigger(float value)
            {
                Value = value;
            }
        }
        public struct Button
        {
            public bool Down;
            public bool Hold;
            public bool Up;

            public Button(ButtonState state, ButtonState oldState)
            {
                // For polls of Released, Pressed, Pressed, Released, Down is true on the second
                // poll only, Hold on the second and third, and Up on the fourth.
                Hold = state == ButtonState.Pressed;
                Down = state == ButtonState.Pressed && oldState == ButtonState.Released;
                Up = state == ButtonState.Released && oldState == ButtonState.Pressed;
            }
        }
        public struct DPad
        {
            public Button Up;
            public Button Down;
            public Button Left;
            public Button Right;

            public DPad(GamePadDPad state, GamePadDPad prevState)
            {
                Up = new Button(state.Up, prevState.Up);
                Down = new Button(state.Down, prevState.Down);
                Left = new Button(state.Left, prevState.Left);
                Right = new Button(state.Right, prevState.Right);
            }
        }
        public struct Stick
        {
            public float X;
            public float Y;
            public Button Click;

            /// <summary>
            /// Takes the stick's axes plus the edges of the stick's click button.
            /// </summary>
            public Stick(GamePadThumbSticks.StickValue state, ButtonState clickState
                , ButtonState prevClickState)
            {
                X = state.X;
                Y = state.Y;
                Click = new Button(clickState, prevClickState);
            }
        }
    }
}
