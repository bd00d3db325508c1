// Stand-in for the gamepad library (XInputDotNetPure): four pads whose state is what the host last
// gave them (disconnected, nothing pressed, until then), and the motor speeds last set on each.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Y, Back, Start, LeftShoulder, RightShoulder, LeftStick, RightStick;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public float X, Y;
        }

        public StickValue Left, Right;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        private static readonly GamePadState[] States = new GamePadState[4];

        /// <summary>The two motor speeds, 0..1, last set on each pad.</summary>
        public static readonly (float Left, float Right)[] Vibration = new (float, float)[4];

        /// <summary>The host's side: the pad reads this state from now on.</summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state) => States[(int)playerIndex] = state;

        public static GamePadState GetState(PlayerIndex playerIndex) => States[(int)playerIndex];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) =>
            Vibration[(int)playerIndex] = (leftMotor, rightMotor);
    }
}
