/*
 * Loads assets through Unity's Resources API, each kind from its own fixed folder prefix, and
 * builds and caches the scene's UI. InitializeUI instantiates the "UI" prefab and stores its child
 * panels, found by name, in public fields. ReloadLevel reads those fields, so InitializeUI has to
 * run before it. ReloadLevel then asks TerrainManager to rebuild the level for the current game
 * mode and switches the UI back to the level panel. The loader methods only return assets; callers
 * instantiate them themselves where needed.
 */
using UnityEngine;

namespace EvriDor.Managers
{
	public class ResourcesManager : WSingleton<ResourcesManager>
	{
		private GameObject mainUI;
		private GameObject contain;

		public GameObject UIGO;

		public GameObject mainUIGO;

		public GameObject levelUIGO;

		public GameObject levelItemsGO;

		public GameObject scorePointGO;

		public GameObject failUIGO;

		public GameObject winUIGO;

		public GameObject pauseUIGO;

		public GameObject skinTipsGO;

		public GameObject skinUIGO;

		public GameObject rankUIGO;

		private ResourcesManager() { }

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();
		}

		public void InitializeUI()
		{
			// CreateUI returns the prefab asset itself. Instantiate makes the scene copy, and
			// every cached panel below points into that copy.
			mainUI = CreateUI("UI");
			UIGO = GameObject.Instantiate(mainUI);

			// These lookups use literal child names, so the UI prefab must contain
			// SkinUI/TipsMask, MainUI, LevelUI/LevelItems/contain/ScorePoint, FailUI, WinUI,
			// PauseUI and RankUI.
			skinTipsGO = UIGO.transform.Find("SkinUI").Find("TipsMask").gameObject;
			skinUIGO = UIGO.transform.Find("SkinUI").gameObject;		// skinUi

			mainUIGO = UIGO.transform.Find("MainUI").gameObject;
			levelUIGO = UIGO.transform.Find("LevelUI").gameObject;
			levelItemsGO = levelUIGO.transform.Find("LevelItems").gameObject;
			contain =  levelItemsGO.transform.Find ("contain").gameObject;

			scorePointGO = contain.transform.Find("ScorePoint").gameObject;
			failUIGO = UIGO.transform.Find("FailUI").gameObject;
			winUIGO = UIGO.transform.Find("WinUI").gameObject;

			pauseUIGO = UIGO.transform.Find("PauseUI").gameObject;
			rankUIGO = UIGO.transform.Find("RankUI").gameObject;
			// Only MainUI is switched on here; every other panel keeps the active state it has in
			// the prefab.
			mainUIGO.SetActive(true);
		}


		public void ReloadLevel()
		{
			// Old level objects are cleared first. Game modes other than Level, Infinite and Story
			// build nothing.
			TerrainManager.Instance.DestroyLevelObjects();
			if (GameController.Instance.CurrentGameMode == GameController.GameMode.Level)
			{
				TerrainManager.Instance.CreateLevel(GlobalManager.Instance.dataMgr.CurrentLevelID.ToString());
			}
			else if (GameController.Instance.CurrentGameMode == GameController.GameMode.Infinite)
			{
				TerrainManager.Instance.CreateInfiniteLevel();
			}
			else if (GameController.Instance.CurrentGameMode == GameController.GameMode.Story)
			{
				TerrainManager.Instance.CreateStoryLevel();
			}

			// player should no re-generate.
			int childCount = UIGO.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				UIGO.transform.GetChild(i).gameObject.SetActive(false);
			}
			levelUIGO.gameObject.SetActive(true);
			levelItemsGO.SetActive(true);
		}

		/// <summary>
		/// Create the specified game object.
		/// </summary>
		/// <param name="objName">Object name.</param>
		public GameObject CreateGameObject(string objName)
		{
			// Only loads the prefab asset; the caller must instantiate it.
			// GlobalManager.InitPlayer does this for the player ball.
			return Resources.Load<GameObject>("Prefabs/" + objName);
		}
		public GameObject CreateGameObject_Stack(string name)
		{
			return Resources.Load<GameObject>("Prefabs/StackingUp_Prefabs/" + name);
		}

		/// <summary>
		/// Creates the a particular camera.
		/// </summary>
		/// <returns>The camera.</returns>
		/// <param name="mode">The game mode {Normal, Infinite, Legendary...}.</param>
		public GameObject CreateCamera(GameController.GameMode mode)
		{
			// Only Level mode has a camera prefab. Any other mode logs a warning and returns null.
			if (mode == GameController.GameMode.Level)
			{
				return Resources.Load<GameObject>("Prefabs/CameraPrefabs/Camera");
			}

			Debug.LogWarning("Can't find existed GamePlayMode. Won't create camera!");
			return null;
		}

		/// <summary>
		/// Creates the sprite.
		/// </summary>
		/// <returns>The sprite.</returns>
		/// <param name="spriteName">Sprite name.</param>
		public Sprite CreateSpriteObj(string spriteName)
		{
			return Resources.Load<Sprite>("Icons/" + spriteName);
		}

		/// <summary>
		/// Creates the UI prefab.
		/// </summary>
		/// <returns>The user interface.</returns>
		/// <param name="UIName">User interface name.</param>
		public GameObject CreateUI(string UIName)
		{
			return Resources.Load<GameObject>("Prefabs/UIPrefabs/" + UIName);
		}

		public Texture CreateTextureObj(string textureName)
		{
			return Resources.Load<Texture>("Icons/" + textureName);
		}

		public AudioClip GetAudioClip(string clipName)
		{
			return Resources.Load<AudioClip>("Audios/" + clipName);
		}

		public AudioClip[] GetAudioClips()
		{
			// Loads every clip in the Audios folder at once. SoundManager then groups these clips
			// by name.
			return Resources.LoadAll<AudioClip>("Audios/");
		}

		public Material GetMaterial(string matName)
		{
			return Resources.Load<Material>("Materials/" + matName);
		}

		public Material[] GetBgRelatedMaterial(string bgName)
		{
			return Resources.LoadAll<Material>("Materials/" + bgName + "/");
		}

		public GameObject CreateBgParticle(string parName)
		{
			return Resources.Load<GameObject>("Particales/" + parName);
		}

		public ParticleSystem CreateParticleSystem(string name)
		{
			// Returns the ParticleSystem on the loaded prefab asset; no scene instance is created
			// here.
			return Resources.Load<GameObject>("Particales/" + name).GetComponent<ParticleSystem>();
		}

		public Material GetBallEffMat(string name) {
			return Resources.Load<Material> ("Textures/eff_tex/Materials/baikuai_tuowei_" + name);
		}

	}

}
