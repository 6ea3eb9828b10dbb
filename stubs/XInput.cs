// Stand-in for the XInputDotNetPure gamepad library: keeps the last motor values set per pad,
// readable; no device output.
namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }

	public static class GamePad
	{
		static readonly float[] __left = new float[4];
		static readonly float[] __right = new float[4];

		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			__left[(int)playerIndex] = leftMotor;
			__right[(int)playerIndex] = rightMotor;
		}

		public static float GetLeftMotor(PlayerIndex playerIndex) { return __left[(int)playerIndex]; }
		public static float GetRightMotor(PlayerIndex playerIndex) { return __right[(int)playerIndex]; }

		internal static void __Reset()
		{
			for (int i = 0; i < 4; i++)
				__left[i] = __right[i] = 0f;
		}
	}
}
