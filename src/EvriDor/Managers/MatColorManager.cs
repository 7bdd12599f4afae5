using UnityEngine;

namespace EvriDor.Managers
{
	public class MatColorManager : WSingleton<MatColorManager>
	{
		private Color[] backgroundColors;

		public MatColorManager() { }

		public Color BgTopColor { get; private set; }
		public Color BgBottomColor { get; private set; }

		public void SetBackgroundColor(bool isRandom)
		{
			if (isRandom)
			{
				int bgColorIndex = Random.Range(0, backgroundColors.Length);
				BgTopColor = backgroundColors[bgColorIndex];
				bgColorIndex = (bgColorIndex + 2) % backgroundColors.Length;
				BgBottomColor = backgroundColors[bgColorIndex];
			}
		}
	}

}
