/*
 * Shows the state of gamepad slots 0 and 1 on two Text elements each frame, and mirrors each pad's
 * trigger pressure into its own rumble motors.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

#endregion

namespace Assets.Scripts.GamepadInterface
{
    public class TwoPlayerController : MonoBehaviour
    {
        public Text Player1;
        public Text Player2;
        private PlayerIndex[] _players;
        private bool _foundGamepads;

        private void Start()
        {
            FindPlayers();
        }

        private void FindPlayers()
        {
            var p = Controller.FindControllers();
            // FindControllers returns a fixed array of four slots, so both slots are set even with
            // no pad plugged in.
            if (p == null)
                return;
            _players = p;
            _foundGamepads = true;
        }

        private void Update()
        {
            // Slot 0 is shown on Player1 and slot 1 on Player2.
            for (var i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    CheckState(_players[i], Player1);
                }
                if (i == 1)
                {
                    CheckState(_players[i], Player2);
                }
            }
        }

        private void CheckState(PlayerIndex index, Text display)
        {
            // Both slots go through the one shared Gamepad, which is refreshed for slot 0 and then
            // for slot 1 each frame.
            var state = Controller.GetState(index);
            display.text = state.IsConnected.ToString();
            var text = string.Empty;
            text += $"({state.Left.X:n2},{state.Left.Y:n2}), ({state.Right.X:n2},{state.Right.Y:n2}), " +
                    $"A: {state.A.Hold}, B: {state.B.Hold}, X: {state.X.Hold}, Y: {state.Y.Hold}";
            text += $"\nBack: {state.Back.Hold}, Start: {state.Start.Hold}";
            text += $"\nLB: {state.LeftBumper.Hold}, RB: {state.RightBumper.Hold}" +
                    $", LeftClick: {state.Left.Click.Hold}, RightClick: {state.Right.Click.Hold}";
            text += $"\nLT: {state.LeftTrigger.Value}, RT: {state.RightTrigger.Value}";
            text += $"\nUp: {state.Dpad.Up.Hold}, Down: {state.Dpad.Down.Hold}" +
                    $", Left: {state.Dpad.Left.Hold}, Right: {state.Dpad.Right.Hold}";
            display.text = text;
            state.SetRumble(index, state.LeftTrigger.Value, state.RightTrigger.Value);
        }
    }
}
