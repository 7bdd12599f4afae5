using System.Collections;
using UnityEngine;
using EvriDor.PlayerBall;
using EvriDor.UI;

namespace EvriDor.Managers
{
	public class GlobalManager : WSingleton<GlobalManager>
	{
		public GameObject playerGO;
		public TrailRenderer normalTrail;

		public ResourcesManager resMgr;

		public TerrainManager terrMgr;

		public DataManager dataMgr;

		public CameraManager camMgr;

		public GameController gameCtrl;

		public SoundManager soundMgr;

		public PlayerBall.PlayerBall playerScript;
		public MainUI mainUiScript;

		private GameObject playerPrefab;

		private int playerScore;
		private int playerIniScore;
		private int playerIniHighScr;
		private int playerHighestScore;
		private float playerBeyondNum;
		private float playerIniTime;

		private bool isCameraFollowing = true;
		private bool isPlayerInvincible;
		private bool isCountDown;
		private bool isCombined;

		private bool isMusicPlay = true;
		private bool isSoundPlay = true;
		private bool isClassical = true;

		private bool isEmojiPlaying;
		private Coroutine currentEmojiCoroutine;

		private GlobalManager() { }

		public enum EventType
		{
			DisableInvincible = 1
		}

		public float PlayerRemainTime { get; set; }

		public int PlayerScore
		{
			get { return playerScore; }

			set
			{
				playerScore = value;
				PlayerHighestScore = value;
			}
		}

		public bool IsCameraFollowing
		{
			get { return isCameraFollowing; }
			set { isCameraFollowing = value; }
		}

		public bool IsPlayerInvincible
		{
			get { return isPlayerInvincible; }
			set { isPlayerInvincible = value; }
		}

		public bool IsCountDown
		{
			get { return isCountDown; }
			set { isCountDown = value; }
		}

		public bool IsCombined
		{
			get { return isCombined; }
			set { isCombined = value; }
		}

		public int PlayerHighestScore
		{
			get { return playerHighestScore; }

			set
			{
				if (value > playerHighestScore)
				{
					playerHighestScore = value;
				}
				PlayerPrefs.SetInt("playerHighestScore", playerHighestScore);
			}
		}
		public float PlayerBeyondNum
		{
			get { return playerBeyondNum; }
			set { playerBeyondNum = value; }
		}
		public bool IsClassical
		{
			get { return isClassical; }
			set { isClassical = value; }
		}
		public int PlayerIniScore
		{
			get { return playerIniScore; }
			set
			{
				playerIniScore = value;
				PlayerIniHighScr = value;
			}
		}

		public int PlayerIniHighScr
		{
			get { return playerIniHighScr; }
			set
			{
				if (value > playerIniHighScr)
				{
					playerIniHighScr = value;
					PlayerPrefs.SetInt("PlayerIniHighScr", PlayerIniHighScr);
				}
			}
		}

		public float PlayerIniTime
		{
			get { return playerIniTime; }
			set { playerIniTime = value; }
		}

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();
			// Initialize manager before used.
			dataMgr = DataManager.Instance;
			resMgr = ResourcesManager.Instance;
			terrMgr = TerrainManager.Instance;
			camMgr = CameraManager.Instance;
			gameCtrl = GameController.Instance;
			soundMgr = SoundManager.Instance;

			if (PlayerPrefs.HasKey("playerHighestScore"))
			{
				playerHighestScore = PlayerPrefs.GetInt("playerHighestScore");
			}

			if (PlayerPrefs.HasKey("PlayerIniHighScr"))
			{
				playerIniHighScr = PlayerPrefs.GetInt("PlayerIniHighScr");
			}
		}

		public void InitializeUI()
		{
			// Create UI
			resMgr.InitializeUI();

			if (mainUiScript == null)
				mainUiScript = resMgr.mainUIGO.GetComponent<MainUI>();
		}

		/// <summary>
		///  Get ball materials
		/// </summary>
		public void InitSkin()
		{
			dataMgr.CurrentBallMat = resMgr.GetMaterial("PlayerBall/" + SkinData.skinName[dataMgr.CurrentSkinIndex]);
			dataMgr.CurrentBallEffMat = resMgr.GetBallEffMat(SkinData.skinName[dataMgr.CurrentSkinIndex]);
			dataMgr.CurrentBallSplash = resMgr.CreateParticleSystem("splash_" + SkinData.skinName[dataMgr.CurrentSkinIndex]);
			dataMgr.CurrentBallBloodBlock = resMgr.CreateParticleSystem("bloodBlock_" + SkinData.skinName[dataMgr.CurrentSkinIndex]);

			dataMgr.CurrentPlayerBall = "PlayerBall_01";
		}

		/// <summary>
		/// Create and initialize player.
		/// </summary>
		public void InitPlayer()
		{
			// 如果预设体为null或者游戏物体为null(游戏物体可以因为切换场景而在Load界面被break掉).
			if (playerPrefab == null || playerGO == null)
			{
				playerPrefab = resMgr.CreateGameObject(dataMgr.CurrentPlayerBall);

				// Create the instance.
				playerGO = GameObject.Instantiate(playerPrefab);
				playerGO.name = "PlayerBall";
				playerScript = playerGO.GetComponent<PlayerBall.PlayerBall>();
			}

			playerGO.transform.position = new Vector3(0, 16.4f, 17.5f);
			playerGO.transform.rotation = Quaternion.identity;
			PlayerScore = 0;
			PlayerIniScore = 0;
			PlayerIniTime = 0;
			PlayerRemainTime = 0;

			playerScript.InitializePlayer();
			playerGO.gameObject.SetActive(true);
		}

		/// <summary>
		/// Disable ball when player failed.
		/// </summary>
		public void DisablePlayer()
		{
			if (playerGO != null)
			{
				GameObject.Destroy(playerGO);
			}
		}

		public void SetMainUIDiamondNum()
		{
			mainUiScript.UpdateDiamondNum();
		}

		public void AddDiamond(int diamondNum)
		{
			welvabex.WelvaBexRank.addSelfGoods(Tools.Tools.mode_id, 1001, diamondNum, 0);
			mainUiScript.levelUI.UpdateDiamondNum();
			playerScript.CurrentCollectedDiamond += diamondNum;

			// Diamond SFX.
			if ( diamondNum == 1 ) {
				soundMgr.PlaySfx(SoundManager.AudioSourceType.SFX_Effects_1, SoundManager.Clips.PropAcquiredUniversal.ToString (), isLoop: false);
			}
		}

		//////// Cut Scene&Animations ////////

		/// <summary>
		/// Play cut scene.
		/// </summary>
		public void PlayOpeningCutScene()
		{
			if (gameCtrl.CurrentGameMode == GameController.GameMode.Story)
			{
				StopAllCoroutines();
				playerScript.DisableEmoji();
				playerScript.SetCombineEffectActive(false);
				isEmojiPlaying = false;
				StartCoroutine(OpeningCutSceneCoroutine());
			}
		}

		/// <summary>
		/// CutScene coroutine.
		/// </summary>
		/// <returns>The cut scene coroutine.</returns>
		private IEnumerator OpeningCutSceneCoroutine()
		{
			//  在CutScene播放的时候停止倒计时时间计算.
			IsCountDown = false;

			playerScript.SetKinematic(true);
			mainUiScript.levelUI.cutSceneCtrl.PlayOpeningCutScene();

			Debug.Log("Playing CutScene.");

			yield return new WaitUntil(() => { return gameCtrl.CurGameState == GameController.GameState.Playing; });

			//  当CutScene播放结束, 恢复倒计时时间计算.
			IsCountDown = true;
			playerScript.SetKinematic(false);

			Debug.Log("CutScene finished playing.");

			mainUiScript.levelUI.SetMissionTextStatus();

			// Show banner ad.
			if (gameCtrl.CurrentGameMode == GameController.GameMode.Story)
			{
				welvabex.LyAds.openAd("banner", 
				                    (bool isSuccess)=>{
					if(isSuccess)
					{
						welvabex.LyAnalytics.eventNum("count_story_banner");
					}
				}, null);
			}
		}

		/// <summary>
		/// Play the emoji coroutine.
		/// </summary>
		/// <returns>The emoji coroutine.</returns>
		/// <param name="emoji">Emoji type.</param>
		/// <param name="startDelay">Start delay.</param>
		/// <param name="duration">Duration, should be longer than the animation duration itself.</param>
		/// <param name="loopInterval">Loop interval. If the interval == 0, the emoji will only be played once.</param>
		private IEnumerator PlayEmoji(PlayerBall.PlayerBall.EmojiType emoji, float startDelay, float duration, float loopInterval)
		{
			// Wait till game starts.
			yield return new WaitForSeconds(startDelay);

			if (loopInterval > 0)
			{
				while (true)
				{
					playerScript.DisplayEmoji(emoji);
					isEmojiPlaying = true;
					yield return new WaitForSeconds(duration);

					playerScript.DisableEmoji();
					isEmojiPlaying = false;
					yield return new WaitForSeconds(loopInterval);
				}
			}
			else
			{	// Play the emoji for only once.
				playerScript.DisplayEmoji(emoji);
				isEmojiPlaying = true;
				yield return new WaitForSeconds(duration);
				playerScript.DisableEmoji();
				isEmojiPlaying = false;
			}
		}

		/// <summary>
		/// Play the Anxious emoji situation.
		/// </summary>
		private void PlayEmoji_Anxious()
		{
			// Kill whatever emoji is going on and play this one.
			if (currentEmojiCoroutine != null)
			{
				StopCoroutine(currentEmojiCoroutine);
			}
			currentEmojiCoroutine = StartCoroutine(PlayEmoji(PlayerBall.PlayerBall.EmojiType.Anxious,
																DataSetter.Instance.emojiPlayDelay_Anxious, 
																DataSetter.Instance.emojiPlayDuration_Anxious, 
																DataSetter.Instance.emojiLoopInterval_Anxious));
			Debug.Log("Playing emoji: Anxious");
		}
		/// <summary>
		/// Play the adored emoji situation.
		/// </summary>
		/// <returns>The emoji adored.</returns>
		private IEnumerator PlayEmoji_Adored()
		{
			// Kill whatever emoji is currently going on.
			if (currentEmojiCoroutine != null)
			{
				StopCoroutine(currentEmojiCoroutine);
				playerScript.DisableEmoji();
				isEmojiPlaying = false;
			}

			while (true)
			{
				if (IsCombined && IsPlayerInvincible && !isEmojiPlaying) // Stack special situation.
				{
					if (currentEmojiCoroutine != null)
					{
						StopCoroutine(currentEmojiCoroutine);
					}
					currentEmojiCoroutine = StartCoroutine(PlayEmoji(PlayerBall.PlayerBall.EmojiType.Adored,
																		DataSetter.Instance.emojiPlayDelay_Adored,
																		DataSetter.Instance.emojiPlayDuration_Adored,
																		DataSetter.Instance.emojiLoopInterval_Adored));
					isEmojiPlaying = true; // Counts the start delay too, so no second showing starts meanwhile.
					Debug.Log("Playing emoji: Adored");
				}
				yield return new WaitForSeconds(0.1f); // Wait for a little while to detect move frequently.
			}
		}

		/// <summary>
		/// Call event from other md file.
		/// </summary>
		/// <param name="eventID">Event identifier.</param>
		public void CallEvent(string eventID)
		{
			string eventMethodName = System.Enum.GetName(typeof(EventType), int.Parse(eventID));
			Invoke(eventMethodName, 0);
		}

		/// <summary>
		/// Disable player invincible effect. 
		/// Try not to use Magic numbers when call the method. Use CallEvent instead.
		/// </summary>
		public void DisableInvincible()
		{
			if (IsPlayerInvincible)
			{
				IsPlayerInvincible = false;
				playerScript.ResetComboCount();
			}
		}

		/// <summary>
		/// Combine Ball during story mode. 
		/// Try not to use Magic numbers when call the method. Use CallEvent instead.
		/// </summary>
		public void CombineBalls()
		{
			if (gameCtrl.CurrentGameMode == GameController.GameMode.Story)
			{
				StartCoroutine(CombineBallsCoroutine());
			}
		}

		/// <summary>
		/// The combine animation during story mode. Switch ball into a happy one with firefly effect.
		/// </summary>
		/// <returns>The ball combine animation.</returns>
		private IEnumerator CombineBallsCoroutine()
		{
			if (IsPlayerInvincible)
			{
				// Beware this duplicated lines because in EventListener you can't call 3 methods. You can only call 2.
				IsPlayerInvincible = false;
				playerScript.ResetComboCount();
			}
			playerScript.SetKinematic(true);
			playerScript.SetCombineEffectActive(true);
			soundMgr.PlaySfx(SoundManager.AudioSourceType.SFX_Effects_1, SoundManager.Clips.PropCombine.ToString(), 0);

			// Wait for special effect to gradually appear.
			yield return new WaitForSeconds(0.8f);

			// Play cut scene.
			playerScript.SetCombineEffectActive(false);
			mainUiScript.levelUI.cutSceneCtrl.PlayCombineCutScene();
			Debug.Log("Combination animation!");

			// Wait till ball enter the scene.
			yield return new WaitUntil(() => { return gameCtrl.CurGameState == GameController.GameState.Playing; });

			// Set combine vfx.
			playerScript.SetCombineVfx();
			playerScript.SetKinematic(false);

			// Adjust ball bounce force.
			playerScript.AdjustVelocityY(DataSetter.Instance.playerBounceVelocityAdjustRatio);
			// Adjust ball invincible comboCount condition
			playerScript.AdjustInvincibleComboCondition(DataSetter.Instance.invincibleComboCondition_StoryMode);

			playerScript.ActivateInvincibleEffect();
			IsCombined = true;
			Debug.Log("CombineBalls called!");
			StartCoroutine(PlayEmoji_Adored());
			Debug.Log("Trying to strop Anxious emoji & play Adored.");

			soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips.BgMusicStoryAfterCombine.ToString(), true, true);
		}

		public void StopScriptCoroutines()
		{
			StopAllCoroutines();
		}
	}

}
