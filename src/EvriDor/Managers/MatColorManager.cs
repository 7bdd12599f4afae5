/*
 * Picks a pair of background gradient colors from a fixed six-color palette and exposes them as
 * read-only properties for other code to read.
 */
using UnityEngine;

namespace EvriDor.Managers
{
	public class MatColorManager : WSingleton<MatColorManager>
	{
		private Color[] backgroundColors =
		{
			new Color(0.98f, 0.80f, 0.62f),	// peach
			new Color(0.55f, 0.78f, 0.96f),	// sky blue
			new Color(0.76f, 0.62f, 0.93f),	// lavender
			new Color(0.56f, 0.89f, 0.75f),	// mint
			new Color(0.99f, 0.65f, 0.72f),	// pink
			new Color(0.99f, 0.89f, 0.55f)	// lemon
		};

		public MatColorManager() { }

		public Color BgTopColor { get; private set; }
		public Color BgBottomColor { get; private set; }

		public void SetBackgroundColor(bool isRandom)
		{
			if (isRandom)
			{
				int bgColorIndex = Random.Range(0, backgroundColors.Length);
				BgTopColor = backgroundColors[bgColorIndex];
				// Bottom sits two palette steps past top, wrapping around: top index 5 gives (5 +
				// 2) % 6 = 1, so the two colors always differ.
				bgColorIndex = (bgColorIndex + 2) % backgroundColors.Length;
				BgBottomColor = backgroundColors[bgColorIndex];
			}
		}
	}

}
