/*
 * A debug display for one gamepad. At start it picks the first connected controller. Each frame,
 * if one was found and it is still connected, it writes the sticks, buttons, triggers and d-pad to
 * a Text and drives the rumble motors from trigger pressure.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

#endregion

namespace Assets.Scripts.GamepadInterface
{
    public class TestScript : MonoBehaviour
    {
        public Text Display;

        private PlayerIndex _player;
        private bool _gamepadActive;

        private void Start()
        {
            FindPlayer();
        }

        private void FindPlayer()
        {
            var p = Controller.FindController();
            // With no pad at start, Update does nothing for the rest of the session, because the
            // search is not repeated.
            if (p == null)
                return;
            _player = p.Value;
            _gamepadActive = true;
        }

        private void Update()
        {
            UpdateGamepad();
        }

        private void UpdateGamepad()
        {
            if (!_gamepadActive) return;
            var state = Controller.GetState(_player);
            if (!state.IsConnected)
                return;
            var text = string.Empty;
            // The n2 format prints the stick axes with two decimals, so 0.456 shows as 0.46.
            text += $"({state.Left.X:n2},{state.Left.Y:n2}), ({state.Right.X:n2},{state.Right.Y:n2}), " +
                    $"A: {state.A.Hold}, B: {state.B.Hold}, X: {state.X.Hold}, Y: {state.Y.Hold}";
            text += $"\nBack: {state.Back.Hold}, Start: {state.Start.Hold}";
            text += $"\nLB: {state.LeftBumper.Hold}, RB: {state.RightBumper.Hold}" +
                    $", LeftClick: {state.Left.Click.Hold}, RightClick: {state.Right.Click.Hold}";
            text += $"\nLT: {state.LeftTrigger.Value}, RT: {state.RightTrigger.Value}";
            text += $"\nUp: {state.Dpad.Up.Hold}, Down: {state.Dpad.Down.Hold}" +
                    $", Left: {state.Dpad.Left.Hold}, Right: {state.Dpad.Right.Hold}";
            // The left motor follows the left trigger and the right motor the right trigger, so
            // half a trigger pull rumbles at 0.5.
            state.SetRumble(_player, state.LeftTrigger.Value, state.RightTrigger.Value);
            Display.text = text;
        }
    }
}
