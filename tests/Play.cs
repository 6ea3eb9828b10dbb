using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every job test shares: a clean engine, the example's level, and frames with held input.
/// </summary>
public static class Play
{
	public static Level Level()
	{
		Engine.Clear();
		return global::Level.Build().Activate();
	}

	public static void Frames(int pCount)
	{
		for (int i = 0; i < pCount; i++)
			Engine.Frame();
	}

	public static void Seconds(float pSeconds) { Frames(Mathf.FloorToInt(pSeconds / Engine.frameTime + 0.5f)); }

	/// Holds Jump for the first frames of a jump and gives the highest value read over it.
	public static float Peak(System.Func<float> pRead, int pHeldFrames, int pFrames)
	{
		float _peak = float.MinValue;
		for (int i = 0; i < pFrames; i++)
		{
			Input.SetButton("Jump", i < pHeldFrames);
			Engine.Frame();
			_peak = Mathf.Max(_peak, pRead());
		}
		return _peak;
	}

	/// Holds a key or button for one frame, then releases it for one.
	public static void Press(KeyCode pKey)
	{
		Input.SetKey(pKey, true);
		Frames(1);
		Input.SetKey(pKey, false);
		Frames(1);
	}

	public static void Press(string pButton)
	{
		Input.SetButton(pButton, true);
		Frames(1);
		Input.SetButton(pButton, false);
		Frames(1);
	}
}
