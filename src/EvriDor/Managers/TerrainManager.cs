using System.Collections.Generic;
using UnityEngine;
using EvriDor.Pool;

namespace EvriDor.Managers
{
	/// <summary>
	/// Builds the tower of floors from the Level, Obstacle and Prop tables. Floor 0 is right under
	/// the ball's start and each next floor is FloorSpacing lower, turned FloorTwist further round.
	/// Every piece comes from WObjectPool under its prefab name and is parented under one holder.
	/// </summary>
	public class TerrainManager : WSingleton<TerrainManager>
	{
		/// <summary>
		/// Height of floor 0, under the ball that starts at 16.4.
		/// </summary>
		private const float TopFloorY = 0f;

		/// <summary>
		/// Height between two floors.
		/// </summary>
		private const float FloorSpacing = 10f;

		/// <summary>
		/// Degrees each floor is turned round the tower from the one above it.
		/// </summary>
		private const float FloorTwist = 30f;

		/// <summary>
		/// Floors of the endless tower.
		/// </summary>
		private const int InfiniteFloorAmount = 150;

		private const string FinishPrefabName = "Finish";

		private const string HolderName = "LevelObjects";

		private GameObject levelHolder;
		private List<GameObject> levelObjects;

		private TerrainManager()
		{
			levelObjects = new List<GameObject>();
		}

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();

			// The pool is made now, so its Start has made its ObjectPool parent before the first
			// piece goes back to it.
			WObjectPool pool = WObjectPool.Instance;
		}

		#region Public Methods

		/// <summary>
		/// Builds a numbered level. Past the last numbered row the rows are reused in turn, so with
		/// 5 numbered levels level 7 is built from row 2.
		/// </summary>
		/// <param name="levelID">Level ID.</param>
		public void CreateLevel(string levelID)
		{
			int numberedAmount = GetNumberedLevelAmount();
			int levelNum;
			if (int.TryParse(levelID, out levelNum) && levelNum > numberedAmount)
			{
				levelID = ((levelNum - 1) % numberedAmount + 1).ToString();
			}

			BuildTower((Level) DataManager.Instance.GetCurrentData(GameDataType.Level, levelID));
		}

		/// <summary>
		/// Builds the endless tower: random floors from the pieces the numbered levels use, with
		/// their props, the background of a random numbered level, and no Finish.
		/// </summary>
		public void CreateInfiniteLevel()
		{
			int numberedAmount = GetNumberedLevelAmount();
			List<string> obstacleIDs = new List<string>();
			List<string> propIDs = new List<string>();
			for (int i = 1; i <= numberedAmount; i++)
			{
				Level level = (Level) DataManager.Instance.GetCurrentData(GameDataType.Level, i.ToString());
				AddDistinct(obstacleIDs, SplitIDs(level.Obstacles));
				AddDistinct(propIDs, SplitIDs(level.Props));
			}
			Level bgLevel = (Level) DataManager.Instance.GetCurrentData(GameDataType.Level, Random.Range(1, numberedAmount + 1).ToString());

			DataManager.Instance.SetFloorAmount(InfiniteFloorAmount);
			DataManager.Instance.CurrentFloorOfGirl = 0;
			SetBackground(bgLevel.BgFiles);

			string[] obstaclePrefabs = GetObstaclePrefabs(obstacleIDs.ToArray());
			PrepareHolder();
			for (int floor = 0; floor < InfiniteFloorAmount; floor++)
			{
				CreatePiece(obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)], floor);
			}
			PlaceProps(propIDs.ToArray(), InfiniteFloorAmount, 0);
		}

		/// <summary>
		/// Builds one of the story levels, picked at random.
		/// </summary>
		public void CreateStoryLevel()
		{
			List<string> storyLevelIDs = DataManager.Instance.GetStoryLevelIDs();
			string levelID = storyLevelIDs[Random.Range(0, storyLevelIDs.Count)];

			BuildTower((Level) DataManager.Instance.GetCurrentData(GameDataType.Level, levelID));
		}

		/// <summary>
		/// Gives every piece of the tower back to the pool.
		/// </summary>
		public void DestroyLevelObjects()
		{
			for (int i = 0; i < levelObjects.Count; i++)
			{
				if (levelObjects[i] != null)
				{
					WObjectPool.Instance.RecycleObj(levelObjects[i]);
				}
			}
			levelObjects.Clear();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Builds a level or story tower: FloorAmount - 1 floors that use the row's pieces in turn,
		/// the row's props, and the Finish piece as the last floor.
		/// </summary>
		/// <param name="level">Level row.</param>
		private void BuildTower(Level level)
		{
			DataManager.Instance.SetFloorAmount(level.FloorAmount);
			DataManager.Instance.CurrentFloorOfGirl = level.FloorOfGirl;
			SetBackground(level.BgFiles);

			string[] obstaclePrefabs = GetObstaclePrefabs(SplitIDs(level.Obstacles));
			int finishFloor = level.FloorAmount - 1;

			PrepareHolder();
			for (int floor = 0; floor < finishFloor; floor++)
			{
				CreatePiece(obstaclePrefabs[floor % obstaclePrefabs.Length], floor);
			}
			PlaceProps(SplitIDs(level.Props), finishFloor, level.FloorOfGirl);
			CreatePiece(FinishPrefabName, finishFloor);
		}

		/// <summary>
		/// Places the props on the floors above floorAmount: a prop with an interval on every
		/// interval-th floor, one with interval 0 on the girl's floor when there is one.
		/// </summary>
		/// <param name="propIDs">Prop IDs.</param>
		/// <param name="floorAmount">Floors that can hold props.</param>
		/// <param name="girlFloor">The girl's floor, 0 when none.</param>
		private void PlaceProps(string[] propIDs, int floorAmount, int girlFloor)
		{
			for (int i = 0; i < propIDs.Length; i++)
			{
				Prop prop = (Prop) DataManager.Instance.GetCurrentData(GameDataType.Prop, propIDs[i]);
				if (prop.Interval > 0)
				{
					for (int floor = prop.Interval; floor < floorAmount; floor += prop.Interval)
					{
						CreatePiece(prop.PrefabName, floor);
					}
				}
				else if (girlFloor > 0)
				{
					CreatePiece(prop.PrefabName, girlFloor);
				}
			}
		}

		/// <summary>
		/// Takes a piece from the pool and puts it on the given floor under the holder.
		/// </summary>
		/// <param name="prefabName">Prefab name.</param>
		/// <param name="floor">Floor, 0 at the top.</param>
		private void CreatePiece(string prefabName, int floor)
		{
			GameObject piece = WObjectPool.Instance.GetObj(prefabName);
			piece.transform.SetParent(levelHolder.transform);
			piece.transform.localPosition = new Vector3(0, TopFloorY - floor * FloorSpacing, 0);
			piece.transform.localRotation = Quaternion.Euler(0, floor * FloorTwist, 0);
			levelObjects.Add(piece);
		}

		/// <summary>
		/// Makes the holder the first time and puts it back at the origin, unturned.
		/// </summary>
		private void PrepareHolder()
		{
			if (levelHolder == null)
			{
				levelHolder = new GameObject();
				levelHolder.name = HolderName;
			}
			levelHolder.transform.position = Vector3.zero;
			levelHolder.transform.rotation = Quaternion.identity;
		}

		/// <summary>
		/// Tells DataManager the background and its materials.
		/// </summary>
		/// <param name="bgFiles">Background name.</param>
		private void SetBackground(string bgFiles)
		{
			DataManager.Instance.SetBgFiles(bgFiles);
			DataManager.Instance.SetBgRelatedMat();
		}

		/// <summary>
		/// Gets the prefab names of the given Obstacle rows.
		/// </summary>
		/// <returns>The prefab names.</returns>
		/// <param name="obstacleIDs">Obstacle IDs.</param>
		private string[] GetObstaclePrefabs(string[] obstacleIDs)
		{
			string[] prefabNames = new string[obstacleIDs.Length];
			for (int i = 0; i < obstacleIDs.Length; i++)
			{
				prefabNames[i] = ((Obstacle) DataManager.Instance.GetCurrentData(GameDataType.Obstacle, obstacleIDs[i])).PrefabName;
			}
			return prefabNames;
		}

		/// <summary>
		/// Numbered levels: the rows of the Level table that are not story levels.
		/// </summary>
		/// <returns>The numbered level amount.</returns>
		private int GetNumberedLevelAmount()
		{
			return DataManager.Instance.GetLevelAmount() - DataManager.Instance.GetStoryLevelIDs().Count;
		}

		/// <summary>
		/// Splits a cell that joins IDs with '|'.
		/// </summary>
		/// <returns>The IDs.</returns>
		/// <param name="cell">Cell.</param>
		private static string[] SplitIDs(string cell)
		{
			return cell.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
		}

		private static void AddDistinct(List<string> list, string[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (!list.Contains(items[i]))
				{
					list.Add(items[i]);
				}
			}
		}

		#endregion
	}

}
