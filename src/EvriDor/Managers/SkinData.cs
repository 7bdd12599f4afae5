using System.Collections.Generic;

namespace EvriDor.Managers
{
	/// <summary>
	/// The ball skins and how each one is unlocked.
	/// </summary>
	public static class SkinData
	{
		/// <summary>
		/// How a cell of the skin grid looks: owned, locked, or an empty slot.
		/// </summary>
		public enum ItemShowType
		{
			HasGet,
			NoGet,
			NoSale
		}

		/// <summary>
		/// Skin names; index 0 is the free default skin.
		/// </summary>
		public static string[] skinName =
		{
			"Default", "Minions", "Football", "Watermelon", "Planet", "Emoji"
		};

		/// <summary>
		/// Slots in the skin grid, the named skins included.
		/// </summary>
		public static int itemNum = 12;

		/// <summary>
		/// The unlock condition shown by the tips, in skinName order.
		/// </summary>
		public static string[] conditionsChn =
		{
			"默认皮肤",
			"到达第5关或给游戏好评解锁",
			"无尽模式达到500分解锁",
			"到达第10关解锁",
			"无尽模式达到1500分解锁",
			"到达第20关解锁"
		};

		/// <summary>
		/// Unlock conditions in skinName order: empty when free, otherwise "Level,N" (highest level
		/// reached) or "IniScore,N" (Infinite mode score).
		/// </summary>
		private static string[] conditions =
		{
			"", "Level,5", "IniScore,500", "Level,10", "IniScore,1500", "Level,20"
		};

		/// <summary>
		/// Gets the unlock condition of every skin by skin name.
		/// </summary>
		/// <returns>The skin conditions.</returns>
		public static Dictionary<string, string> GetSkinConditions()
		{
			Dictionary<string, string> skinConditions = new Dictionary<string, string>();
			for (int i = 0; i < skinName.Length; i++)
			{
				skinConditions.Add(skinName[i], conditions[i]);
			}
			return skinConditions;
		}
	}

}
