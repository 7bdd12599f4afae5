/*
 * Drives the player ball during play: Unity trigger and collision callbacks count broken blocks,
 * bounce the ball off Ground at a fixed upward velocity, and send Obstacle_Death and Finish hits
 * to the revive, game-over, next-level or story-end flows. Each broken block raises
 * comboBlockCount. CaculateScore turns that count into Level or Infinite score and, at
 * invincibleCombos, into invincibility; VfxUpdate then swaps the trail objects and material every
 * frame from that count and the shared invincible flag. Most state lives on the GlobalManager and
 * DataManager singletons fetched in OnEnable, so OnEnable must run before Start and before any
 * callback. SetPlayerVfx or SetCombineVfx must run before VfxUpdate, because they fill the current
 * trail references it toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System;
using EvriDor;
using EvriDor.Tools;
using EvriDor.Managers;
using EvriDor.UI;

namespace EvriDor.PlayerBall
{
	public class PlayerBall : MonoBehaviour, IMsgReceiver
	{
		#region Fields
		/// <summary>
		/// normalMat is handed to DataManager.PlayerBallMat in InitializePlayer, and invincibleMat
		/// is applied by VfxUpdate while invincible.
		/// </summary>
		public Material normalMat;
		public Material invincibleMat;
		public GameObject normalTrailEffect;
		public GameObject comboTrailEffect;
		public GameObject invincibleTrailEffect;

		/// <summary>
		/// Seconds that the Prop_Invincible pickup keeps the collider as a trigger;
		/// ActivateInvincibleEffect passes it to InvincibleEffect.
		/// </summary>
		public float invincibleDuration = 3f;
		/// <summary>
		/// Blocks broken since the last Ground bounce. It is reset on every bounce, on Finish, on
		/// GameOver and in ResetComboCount, and it feeds scoring, the invincibility threshold and
		/// the trail choice.
		/// </summary>
		int comboBlockCount = 0;
		int blockCount = 0;
		/// <summary>
		/// Points from the most recent block only: Level mode uses score and Infinite mode uses
		/// iniScore. CaculateScore zeroes both at its start and then adds them to the global
		/// totals.
		/// </summary>
		int score = 0;
		int iniScore = 0;
		int iniBlockCount = 0;
		/// <summary>
		/// Seconds of Playing time in Infinite mode, copied into PlayerIniTime every frame.
		/// </summary>
		float gameTime = 0f;

		// level items management
		bool isLevelPass = false;

		public GameObject scoreTxtObj;
		Transform scorePoint;
		Rigidbody playerRigibody;
		Collider playerCollider;
		MeshRenderer playerRenderer;
		GlobalManager globalMgr;
		DataManager dataMgr;
		MainUI mainUIScript;
		WinUI winUIScript;
		/// <summary>
		/// Trail objects that VfxUpdate toggles. They point at the normal set after SetPlayerVfx
		/// and at the story set after SetCombineVfx, and stay null until one of those runs.
		/// </summary>
		GameObject currentNormalTrailEffect;
		GameObject currentComboTrailEffect;
		GameObject currentInvincibleTrailEffect;

		public ParticleSystem particle;
		/// <summary>
		/// Latest splash and blood-block instances from a Ground bounce. Each bounce Instantiates
		/// new copies, and these fields keep only the last ones.
		/// </summary>
		ParticleSystem ps;
		public ParticleSystem xuekuai;
		ParticleSystem bloodBlock;
		TrailRenderer normalTrailRenderer;
		public Transform particalesPoint;
		/// <summary>
		/// The single instantiated parent for splash particles, created lazily on the first bounce.
		/// </summary>
		Transform parPoint;

		System.Random rd;

		// velocity control
		private float playerVelocityY = 118f;

		// vfx control
		private bool isComboVfx = false;
		private bool isInvincibleVfx = false;
		/// <summary>
		/// Combo count at which CaculateScore sets the player invincible; VfxUpdate shows the combo
		/// trail one block earlier. The default is 3, replaced from DataSetter in
		/// InitializeGameData.
		/// </summary>
		private int invincibleCombos = 3;

		// mainCam position
		Transform mainCam;
		/// <summary>
		/// Vertical gap kept between the camera and the ball; LateUpdate uses it so the camera only
		/// ever moves down.
		/// </summary>
		private float camPosOffset = 50f;

		// Revive 
		private int totalReviveTimes;
		/// <summary>
		/// Revives left in this run; CheckRevive offers a revive only while this is above zero.
		/// </summary>
		private int currentReviveTimes = 0;

		/// <summary>
		/// Price shown on the revive panel and charged by Revive. CheckRevive sets it before Revive
		/// can be reached.
		/// </summary>
		private int currentRevivePrize = 0;

		// Emoji support
		private SpriteRenderer emojiImage;
		/// <summary>
		/// Anxious starts at 1, so Adored is 2; DisplayEmoji ignores any other value.
		/// </summary>
		public enum EmojiType
		{
			Anxious = 1,
			Adored
		};

		// LevelPass Effect
		private GameObject levelPassEffect;
		/// <summary>
		/// Pooled instances spawned when the level-pass effect is shown and despawned when it is
		/// hidden.
		/// </summary>
		private Transform currentLevelPassBgEffect;
		private Transform playerCelebrateAnim;

		#endregion

		[Header("剧情模式资源")]
		public ParticleSystem ballSplash;
		public ParticleSystem ballBloodBlock;
		public ParticleSystem ballSplash_Combined;
		public ParticleSystem ballBloodBlock_Combined;
		public GameObject normalTrailEffect_Story;
		public GameObject comboTrailEffect_Story;
		public GameObject invincibleTrailEffect_Story;
		public GameObject playerEmoji;
		public GameObject combinedGirl;
		public GameObject combineEffect;

		public UnityEngine.Sprite emoji_Anxious;
		public UnityEngine.Sprite emoji_Adored;

		#region Methods

		/// <summary>
		/// True from reaching Finish until the next level starts or InitializeGameData runs. It
		/// stops the Finish handling from running twice.
		/// </summary>
		public bool IsLevelPass
		{
			get { return isLevelPass; }
		}

		/// <summary>
		/// Reset to zero in InitializeGameData and not changed anywhere else here.
		/// </summary>
		public int CurrentCollectedDiamond { get; set; }

		/// <summary>
		/// Expects a Rigidbody, a MeshRenderer and a SphereCollider on this object, and a
		/// TrailRenderer at child 0 of child 0.
		/// </summary>
		private void Awake ()
		{
			playerRigibody = gameObject.GetComponent<Rigidbody> ();
			playerRenderer = gameObject.GetComponent<MeshRenderer> ();
			playerCollider = gameObject.GetComponent<SphereCollider> ();
			normalTrailRenderer = transform.GetChild (0).GetChild (0).GetComponent<TrailRenderer> ();
		}

		/// <summary>
		/// The null checks cache each singleton manager once and keep it across re-enables, but the
		/// camera transform is read again on every enable.
		/// </summary>
		private void OnEnable ()
		{
			if (globalMgr == null) { 
				globalMgr = WSingleton<GlobalManager>.Instance;
			}
			if (dataMgr == null) { 
				dataMgr = WSingleton<DataManager>.Instance;
			}
			if (mainUIScript == null) { 
				mainUIScript = globalMgr.resMgr.mainUIGO.GetComponent<MainUI> ();
			}
			mainCam = globalMgr.camMgr.mainCamGo.transform;
		}

		/// <summary>
		/// Start runs after OnEnable, so globalMgr is already set when the score point is looked
		/// up.
		/// </summary>
		private void Start ()
		{
			scorePoint = globalMgr.resMgr.scorePointGO.transform;
			comboBlockCount = 0;
			rd = new System.Random ();
		}
		/// <summary>
		/// Acts only while Playing. BreakTrigger counts a block: the local combo rises before
		/// CaculateScore reads it, and the DataManager counters rise after. Obstacle_Death is
		/// ignored while invincible; in Story mode it ends the run, and in other modes it tries a
		/// revive.
		/// </summary>
		private void OnTriggerEnter (Collider other)
		{
			if (globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing) { 
				if (other.tag == "BreakTrigger") { 
					comboBlockCount++;
					CaculateScore ();
					++globalMgr.dataMgr.CurrentBlockCount;
					++globalMgr.dataMgr.CurrentIniBlockCount;
					++globalMgr.dataMgr.CurrentComboBlockCount;
				} else if (other.tag == "Obstacle_Death" && !globalMgr.IsPlayerInvincible) { 
					if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) {
						StoryModeEnd();
					} else {
						CheckRevive ();
					}
				} else if (other.tag == "Prop_Invincible") { 
					ActivateInvincibleEffect ();
				}
			}
		}

		/// <summary>
		/// A Ground hit resets the combo and sets the ball's velocity straight up. A Finish hit
		/// ends the run once. After either branch the combo count is pushed to DataManager.
		/// </summary>
		private void OnCollisionEnter (Collision collision)
		{ 
			if (globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing) { 
				if (collision.collider.tag == "Ground") { 
					globalMgr.soundMgr.StopSfx (SoundManager.AudioSourceType.SFX_Player);
					// show vfx
					if (globalMgr.gameCtrl.CurGameState != GameController.GameState.Pause) { 
						// show splash and bloodblock while jumpping
						ContactPoint contactPoint = collision.contacts [0];
						// Effects spawn one unit above the first contact point.
						Vector3 vfxPosition = new Vector3 (contactPoint.point.x, contactPoint.point.y + 1f, contactPoint.point.z);
					
						// Random whole-degree yaw from 0 to 359 for the blood block, so repeated
						// bounces do not look the same.
						float orientationElur = rd.Next (0, 360);
						ps = Instantiate (dataMgr.CurrentBallSplash, vfxPosition, Quaternion.Euler (-90, 0, 0));
						bloodBlock = Instantiate (dataMgr.CurrentBallBloodBlock, vfxPosition, Quaternion.Euler (0, orientationElur, 0));

						// (instantiated)parPoint remains the only one
						if (parPoint == null) { 
							parPoint = Instantiate (particalesPoint);
							parPoint.name = "parPoint";
						}

						ps.transform.SetParent (parPoint);
						// The blood block is parented to the first child of the platform that was
						// hit, so it moves with that platform.
						bloodBlock.transform.SetParent (collision.transform.GetChild (0));

						// jump sound
						ps.Stop ();
						// The jump sound is restarted on every bounce, and the splash is stopped
						// before it and played after it.
						globalMgr.soundMgr.PlaySfx (SoundManager.AudioSourceType.SFX_Player, 
							SoundManager.Clips.PlayerJump.ToString (), false);
						ps.Play ();
					} 
					comboBlockCount = 0;
					// The velocity is replaced, not added to, so with the default 118 the ball
					// always leaves upward at 118 whatever its fall speed.
					playerRigibody.velocity = new Vector3 (0, playerVelocityY, 0);
				} else if (collision.collider.tag == "Finish") {
					comboBlockCount = 0;
					ResetPlayerMatAndVfx ();
					globalMgr.gameCtrl.OnGameEnd();
					globalMgr.resMgr.levelItemsGO.SetActive (false);

					Debug.Log ("Level/Mode finished!");
				
					if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
						welvabex.LyAnalytics.finishLevel ("level_" + globalMgr.dataMgr.CurrentLevelID, globalMgr.PlayerScore.ToString ());
						// display WinUI			
						globalMgr.resMgr.winUIGO.SetActive (true);

						// This flag keeps a second Finish contact from starting another
						// StartNextLevel coroutine; the coroutine clears it when done.
						if (!isLevelPass) { 
							isLevelPass = true;
							currentNormalTrailEffect.SetActive (true);
							// Started by name, so 3.8 seconds reaches the coroutine as its single
							// argument.
							StartCoroutine ("StartNextLevel", 3.8f);
						}
					} else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story && !isLevelPass) {
						isLevelPass = true;
						SetLevelPassEffectActive (true);

						// Story mode shows the level-pass effect for 3 seconds, then StoryModeEnd
						// reads IsLevelPass as a win.
						Invoke ("StoryModeEnd", 3f);
						Debug.Log ("Story Mode passed!");
					}
				}
				globalMgr.dataMgr.SetComboBlockCount (comboBlockCount);
			}
		}

		/// <summary>
		/// VfxUpdate runs in every game state, so trail changes apply even when not Playing.
		/// </summary>
		private void Update ()
		{
			VfxUpdate ();
			if (globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing) { 
				if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
					gameTime += Time.deltaTime;
					globalMgr.PlayerIniTime = gameTime;
				} else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story && globalMgr.IsCountDown) {
					globalMgr.PlayerRemainTime -= Time.deltaTime;
					mainUIScript.levelUI.UpdateRemainTime (globalMgr.PlayerRemainTime);

					// The countdown ends below 1 rather than at 0, so a remaining 0.98 already
					// triggers StoryModeEnd.
					if (globalMgr.PlayerRemainTime < 1) {
						StoryModeEnd ();
					}
				}
			}
		}

		/// <summary>
		/// Camera y becomes min(ballY, camY - 50) + 50, so it follows only when the ball drops
		/// below the gap. With the camera at 200 and the ball at 180: min(180, 150) + 50 = 200, no
		/// move. With the ball at 120: min(120, 150) + 50 = 170.
		/// </summary>
		private void LateUpdate ()
		{
			if (globalMgr.IsCameraFollowing && globalMgr.gameCtrl.CurGameState == GameController.GameState.Playing) {
				mainCam.position = new Vector3 (0, 
                                      Mathf.Min (transform.position.y, mainCam.transform.position.y - camPosOffset) + camPosOffset, 
                                      127f);
			}
		}

		/// <summary>
		/// Offers a revive only while revives remain and getSelfGoods for item 1001 returns at
		/// least the price of 10; otherwise it goes straight to GameOver. On success it uses up a
		/// revive and pauses the game, and Revive does the charging later.
		/// </summary>
		private void CheckRevive ()
		{
			if (currentReviveTimes > 0) {
				currentRevivePrize = 10;
				if (welvabex.WelvaBexRank.getSelfGoods (Tools.Tools.mode_id, 1001, 0) >= currentRevivePrize) {
					mainUIScript.levelUI.EnableRevivePanel (currentRevivePrize + "");
					--currentReviveTimes;
					globalMgr.gameCtrl.OnPauseGame ();
					Debug.Log ("Revive checked, is able to revive!");
				} else {
					GameOver ();
					Debug.Log ("Revive checked, can't revive, insufficient Diamonds.");
				}
			} else {
				GameOver ();
				Debug.Log ("Revive checked, can't revive, ran out of reviveTimes.");
			}
		}

		/// <summary>
		/// Keeps trails and material in step with the combo and invincibility. The isComboVfx and
		/// isInvincibleVfx flags make each switch happen once instead of every frame.
		/// </summary>
		private void VfxUpdate ()
		{
			// trail update for Combo
			if (comboBlockCount >= invincibleCombos - 1) {
				if (!isComboVfx) { 
					currentNormalTrailEffect.SetActive (false);
					currentComboTrailEffect.SetActive (true);
					isComboVfx = true;
				}
			} else {
				// trail update for normal facts
				if (!globalMgr.IsPlayerInvincible) { // special case3 during combo->invincible
					if (isComboVfx) { 
						currentNormalTrailEffect.SetActive (true);
						currentComboTrailEffect.SetActive (false);
						isComboVfx = false;
					}
				}
			}
			// Invincible visuals show while the global flag is set or from 3 blocks in the current
			// combo. Setting isComboVfx here keeps the combo branch above from bringing back the
			// normal trail.
			if (globalMgr.IsPlayerInvincible || comboBlockCount >= 3) {
				if (!isInvincibleVfx) {
					currentNormalTrailEffect.SetActive (false);
					currentComboTrailEffect.SetActive (false);
					currentInvincibleTrailEffect.SetActive (true);
					playerRenderer.material = invincibleMat;
					isComboVfx = true;
					isInvincibleVfx = true;
				}
			} else {
				// Reverting needs the flag cleared and fewer than 2 blocks. The material comes
				// back from DataManager's CurrentBallMat, not from normalMat.
				if (!globalMgr.IsPlayerInvincible && comboBlockCount < 2) {
					if (isInvincibleVfx) { 
						currentNormalTrailEffect.SetActive (true);
						currentComboTrailEffect.SetActive (false);
						currentInvincibleTrailEffect.SetActive (false);

						playerRenderer.material = globalMgr.dataMgr.CurrentBallMat;
						isComboVfx = false;
						isInvincibleVfx = false;
					}
				}
			}

		}

		/// <summary>
		/// Called once per broken block, after comboBlockCount has been incremented. In Level mode
		/// the first block of a combo scores the level ID and each later block scores level ID
		/// times the combo: on level 4 the third block scores 12. Infinite mode uses
		/// CurrentIniComboCount as the base instead. Every mode sets the invincible flag once the
		/// combo reaches invincibleCombos.
		/// </summary>
		private void CaculateScore ()
		{
			score = 0;
			iniScore = 0;
			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
				if (comboBlockCount < 2 && comboBlockCount > 0) { 
					score += globalMgr.dataMgr.CurrentLevelID;
				} else if (comboBlockCount >= 2) { 
					score += globalMgr.dataMgr.CurrentLevelID * comboBlockCount;
				}
				if (comboBlockCount >= invincibleCombos) { 
					globalMgr.IsPlayerInvincible = true;
				}
				globalMgr.PlayerScore += score;

			} else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
				// calculate initial mode score 
				if (comboBlockCount < 2 && comboBlockCount > 0) { 
					iniScore += globalMgr.dataMgr.CurrentIniComboCount;
				} else if (comboBlockCount >= 2) { 
					iniScore += globalMgr.dataMgr.CurrentIniComboCount * comboBlockCount;
				}
				// The count read here does not yet include this block, because OnTriggerEnter
				// increments it after this call. Once it reaches 15 it resets and the Infinite
				// per-block base rises by one, so scores grow over a long run.
				iniBlockCount = globalMgr.dataMgr.CurrentIniBlockCount;
				if (iniBlockCount >= 15) { 
					iniBlockCount = 0;
					globalMgr.dataMgr.CurrentIniBlockCount = 0;
					globalMgr.dataMgr.CurrentIniComboCount++;
				}
				if (comboBlockCount >= invincibleCombos) { 
					globalMgr.IsPlayerInvincible = true;
				}
				globalMgr.PlayerIniScore += iniScore;
			} else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) {
				if (comboBlockCount >= invincibleCombos) { 
					globalMgr.IsPlayerInvincible = true;
				}
			}

			// instantiate scoreTxt from Object
			if (score > 0 || iniScore > 0) { 
				// Spawned at the score point's position and then parented under it.
				GameObject _scoreTxtObj = Instantiate (scoreTxtObj, scorePoint.transform.position, Quaternion.identity);
				if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
					_scoreTxtObj.GetComponent<Text> ().text = "+" + score;
				} else if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
					_scoreTxtObj.GetComponent<Text> ().text = "+" + iniScore;
				}
				_scoreTxtObj.transform.SetParent (scorePoint);
			}
		}

		/// <summary>
		/// Clears both vfx flags, so VfxUpdate works out the trails again from scratch.
		/// </summary>
		private void ResetPlayerMatAndVfx ()
		{
			isComboVfx = false;
			isInvincibleVfx = false;
			currentNormalTrailEffect.SetActive (true);
			currentComboTrailEffect.SetActive (false);
			currentInvincibleTrailEffect.SetActive (false);
			playerRenderer.material = globalMgr.dataMgr.CurrentBallMat;
		}

		/// <summary>
		/// Makes the collider a trigger for the duration so the ball passes through platforms, and
		/// stops its motion. Only the trigger flag is restored afterwards; the invincible flag
		/// stays set.
		/// </summary>
		IEnumerator InvincibleEffect (float duration)
		{
			playerCollider.isTrigger = true;
			playerRigibody.velocity = Vector3.zero;
			globalMgr.IsPlayerInvincible = true;
			yield return new WaitForSeconds (duration);
			playerCollider.isTrigger = false;
		}

		/// <summary>
		/// After the delay it shows a level-win ad if the player has reached level 2 or has an
		/// infinite high score; otherwise it may show a comment tip. It then advances the level ID,
		/// logs the level start, restarts the game, hides the win UI and clears isLevelPass so the
		/// next Finish can run.
		/// </summary>
		IEnumerator StartNextLevel (float time)
		{
			yield return new WaitForSeconds (time);
			Debug.Log ("=============================StartNextLevel Coroutine=========================");
			Debug.Log ("HighestLevel = " + PlayerPrefs.GetInt ("HighestLevel") + " UserInfo's score = " + dataMgr.UserInfo.score);
			if (PlayerPrefs.GetInt ("HighestLevel") >= 2 || dataMgr.HasInfinteHighScore ()) {
				welvabex.LyAds.openAd ("level_win", (bool isSuccess) => {
					if (isSuccess) {
						welvabex.LyAnalytics.eventNum ("count_level_win");
					}
				}, null);
				Debug.Log ("level_win Ad invoked.");
			} else if (welvabex.LyGames.isComment ()) {
				if (PlayerPrefs.GetInt ("SkinUnlockShow_Minions") == 0) {
					if (winUIScript == null) {
						winUIScript = globalMgr.resMgr.winUIGO.GetComponent<WinUI> ();
					}
					winUIScript.EnableCommentTip (true);
					Debug.Log ("Comment Tip enabled.");
					// Suspends the coroutine until the win UI reports the tip closed; the level
					// advances only after that.
					yield return new WaitUntil (() => winUIScript.IsCommentTipClosed);
					Debug.Log ("Comment Tip disabled.");
				} else {
					Debug.Log ("User has unlocked Minions but the data are not recorded.");
				}
			} else {
				Debug.Log ("All conditions not matched!");
			}
			globalMgr.dataMgr.CurrentLevelID++;
			welvabex.LyAnalytics.startLevel ("level_" + globalMgr.dataMgr.CurrentLevelID);
			globalMgr.gameCtrl.OnRestartGame ();
			globalMgr.resMgr.winUIGO.gameObject.SetActive (false);
			isLevelPass = false;
		}
		/// <summary>
		/// Sets the player vfx.
		/// </summary>
		public void SetPlayerVfx ()
		{
			// Story mode switches the splash effects to the story set and stores the current
			// renderer material as the ball material before it is reapplied below.
			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) { 
				dataMgr.CurrentBallSplash = ballSplash;
				dataMgr.CurrentBallBloodBlock = ballBloodBlock;
				dataMgr.CurrentBallMat = playerRenderer.material;
				normalTrailEffect_Story.gameObject.SetActive (false);
				comboTrailEffect_Story.gameObject.SetActive (false);
				invincibleTrailEffect_Story.gameObject.SetActive (false);

				combinedGirl.SetActive (false);
			} else {
				playerRenderer.material = dataMgr.CurrentBallMat;
				normalTrailRenderer.material = dataMgr.CurrentBallEffMat;
			}
			playerRenderer.material = dataMgr.CurrentBallMat;
			playerRenderer.enabled = true;
			normalTrailEffect.gameObject.SetActive (true);
			comboTrailEffect.gameObject.SetActive (false);
			invincibleTrailEffect.gameObject.SetActive (false);

			// Points the current trail references at the normal set; VfxUpdate and the level-pass
			// effect toggle trails through these.
			currentNormalTrailEffect = normalTrailEffect;
			currentComboTrailEffect = comboTrailEffect;
			currentInvincibleTrailEffect = invincibleTrailEffect;

			// Clears old trail points, so no streak is drawn from the previous position.
			normalTrailRenderer.Clear ();
		}
		/// <summary>
		/// Initializes the player.
		/// </summary>
		public void InitializePlayer ()
		{
			// Undoes the trigger state left by invincibility and the kinematic state left by
			// GameOver or StoryModeEnd.
			playerCollider.isTrigger = false;
			playerRigibody.isKinematic = false;

			SetPlayerVfx ();
			DataManager.Instance.PlayerBallMat = normalMat;

		}
		/// <summary>
		/// Initializes the game data.
		/// </summary>
		public void InitializeGameData ()
		{
			gameTime = 0f;
			comboBlockCount = 0;
			// Per-run values from DataSetter replace the defaults and any earlier AdjustVelocityY
			// or AdjustInvincibleComboCondition change.
			playerVelocityY = DataSetter.Instance.playerBounceVelocityY;
			invincibleCombos = DataSetter.Instance.invincibleComboCondition;

			totalReviveTimes = DataSetter.Instance.diamond_RevivePrizes.Length;
			totalReviveTimes = 1;
			// The revive allowance is restored for the new run.
			currentReviveTimes = totalReviveTimes;
			currentRevivePrize = 0;

			isLevelPass = false;


			CurrentCollectedDiamond = 0;

			// Countdown display
			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) { 
				// The Story countdown starts from DataSetter's playTime and is shown at once.
				globalMgr.PlayerRemainTime = DataSetter.Instance.playTime;
				mainUIScript.levelUI.UpdateRemainTime (globalMgr.PlayerRemainTime);

				if (emojiImage == null) {
					// The emoji and level-pass objects are looked up under the main camera once
					// and then cached; the level-pass effect starts hidden.
					emojiImage = mainCam.FindChild ("PlayerEmoji").GetComponent<SpriteRenderer> ();
				}
				if (levelPassEffect == null) {
					levelPassEffect = mainCam.FindChild ("levelPass_Story").gameObject;
				}
				SetLevelPassEffectActive (false);

			}
		}

		/// <summary>
		/// Switches to the story effects and trail set. The current trail references change too, so
		/// VfxUpdate toggles the story trails from then on.
		/// </summary>
		public void SetCombineVfx ()
		{
			dataMgr.CurrentBallSplash = ballSplash_Combined;
			dataMgr.CurrentBallBloodBlock = ballBloodBlock_Combined;
			normalTrailEffect.gameObject.SetActive (false);
			comboTrailEffect.gameObject.SetActive (false);
			invincibleTrailEffect.gameObject.SetActive (false);

			currentNormalTrailEffect = normalTrailEffect_Story;
			currentComboTrailEffect = comboTrailEffect_Story;
			currentInvincibleTrailEffect = invincibleTrailEffect_Story;

			combinedGirl.SetActive (true);
		}

		public void SetKinematic (bool isKinematic)
		{
			playerRigibody.isKinematic = isKinematic;
		}

		/// <summary>
		/// Also clears the trigger state left by InvincibleEffect.
		/// </summary>
		public void ResetComboCount ()
		{
			comboBlockCount = 0;
			playerCollider.isTrigger = false;
		}

		public void ActivateInvincibleEffect ()
		{ 
			// The coroutine runs on this object, so it stops if the object is deactivated before
			// the duration ends.
			StartCoroutine (InvincibleEffect (invincibleDuration));
			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) { 
				globalMgr.soundMgr.PlaySfx (SoundManager.AudioSourceType.SFX_Effects_1,
					SoundManager.Clips.PropAcquiredUniversal.ToString (), false);
			}
		}

		/// <summary>
		/// The change multiplies and accumulates until InitializeGameData reloads the value: two
		/// calls with 0.5 turn 118 into 29.5.
		/// </summary>
		public void AdjustVelocityY (float ratio)
		{
			playerVelocityY *= ratio;
		}

		public void AdjustInvincibleComboCondition (int comboCondition)
		{
			invincibleCombos = comboCondition;
		}
		/// <summary>
		/// 将emoji显示在MainCam上。
		/// </summary>
		/// <param name="emoji">emoji type.</param>
		public void DisplayEmoji (EmojiType emoji)
		{
			// InitializeGameData must have cached emojiImage in Story mode before this is called.
			switch (emoji) {
			case EmojiType.Anxious: 
				emojiImage.sprite = emoji_Anxious;
				emojiImage.gameObject.SetActive (true);
				break;
			case EmojiType.Adored: 
				emojiImage.sprite = emoji_Adored;
				emojiImage.gameObject.SetActive (true);
				break;
			default:
				break;
			} 
		}
		/// <summary>
		/// Disable the emoji.
		/// </summary>
		public void DisableEmoji ()
		{
			// The null check allows this to be called before the emoji has ever been looked up.
			if (emojiImage != null) { 
				emojiImage.gameObject.SetActive (false);
			}
		}

		public void SetCombineEffectActive (bool isActive)
		{
			if (combineEffect != null) { 
				combineEffect.SetActive (isActive);
			}
		}

		/// <summary>
		/// Sets the levelPass effect SetActive/Deactive 
		/// (Should be invoked while changing to InfiniteMode happens or player passes LevelPass)
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetLevelPassEffectActive (bool isActive)
		{
			// Showing the effect hides the ball renderer, every current trail and combinedGirl. It
			// also spawns pooled fireworks under the main UI background parent and a celebration
			// object at the ball's position.
			if (isActive) { 
				levelPassEffect.SetActive (true);
				currentLevelPassBgEffect = PoolManager.Pools ["Particles"].Spawn ("Background_Fireworks", globalMgr.mainUiScript.bgEffectParent);
				currentLevelPassBgEffect.position = new Vector3 (0, 0, 90);
			
				combinedGirl.SetActive (false);
				playerCelebrateAnim = PoolManager.Pools ["Particles"].Spawn ("PlayerBall_celebrate", transform.position, transform.rotation, null);

				playerRenderer.enabled = false;
				currentNormalTrailEffect.SetActive (false);
				currentComboTrailEffect.SetActive (false);
				currentInvincibleTrailEffect.SetActive (false);

				globalMgr.soundMgr.PlaySfx (SoundManager.AudioSourceType.SFX_Effects_1,
					SoundManager.Clips.GameWinStory.ToString (),
					1);
			} else {
				levelPassEffect.SetActive (false);
				// Despawns both pooled objects only while the fireworks are still active, so they
				// are not despawned twice. The renderer and trails come back through SetPlayerVfx.
				if (currentLevelPassBgEffect != null && currentLevelPassBgEffect.gameObject.activeInHierarchy) { 
					PoolManager.Pools ["Particles"].Despawn (currentLevelPassBgEffect, PoolManager.Pools ["Particles"].transform);
					PoolManager.Pools ["Particles"].Despawn (playerCelebrateAnim, PoolManager.Pools ["Particles"].transform);
				}
			}
		}

		/// <summary>
		/// Revive PlayerBall
		/// </summary>
		public void Revive ()
		{
			// Charges the currentRevivePrize that CheckRevive set. On success it resumes play,
			// lifts the ball 16.4 units and sets the global invincible flag; on failure it shows a
			// toast and makes no resume call.
			if (welvabex.WelvaBexRank.useSelfGoods (Tools.Tools.mode_id, 1001, currentRevivePrize, 0)) {
				globalMgr.gameCtrl.OnPlayGame ();
				transform.Translate (new Vector3 (0, 16.4f, 0));
				globalMgr.IsPlayerInvincible = true;
				mainUIScript.levelUI.UpdateDiamondNum ();
			} else {
				welvabex.LyGames.showToast ("钻石不足");
			}
		}
		/// <summary>
		/// PlayerBall GameOver
		/// </summary>
		public void GameOver ()
		{
			// Freezes the ball, reports the result for the current mode, resets the combo and
			// Infinite counters, ends the game and shows the fail UI.
			playerRigibody.isKinematic = true;

			if(globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
			welvabex.LyAnalytics.failLevel ("level_" + globalMgr.dataMgr.CurrentLevelID, globalMgr.PlayerScore.ToString ());
			}else if(globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
				// Sends the score as a string parameter and the elapsed seconds, truncated to int,
				// as the value.
				Dictionary<string, string> parameter =new Dictionary<string, string>{
					{ "score", "" + globalMgr.PlayerIniScore }
				};
				welvabex.LyAnalytics.eventValue ("game_score",parameter,(int)globalMgr.PlayerIniTime);
			}

			comboBlockCount = 0;
			// The Infinite score base goes back to 1 for the next run.
			globalMgr.dataMgr.CurrentIniComboCount = 1;
			globalMgr.dataMgr.SetComboBlockCount (comboBlockCount);
			globalMgr.dataMgr.CurrentIniBlockCount = 0;
			globalMgr.gameCtrl.OnGameEnd();

			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
				// Keeps the final time for the fail screen before the local timer resets.
				if (gameTime >= 0)
					globalMgr.PlayerIniTime = gameTime;
				gameTime = 0;
			}
			
			globalMgr.resMgr.levelItemsGO.SetActive (false);
			globalMgr.resMgr.failUIGO.SetActive (true);
		}

		/// <summary>
		/// Story mode ends
		/// </summary>
		public void StoryModeEnd ()
		{
			// Reached from a story death, from the countdown, or from the delayed call after
			// Finish; IsLevelPass decides between win and fail.
			playerRigibody.isKinematic = true;
			currentNormalTrailEffect.SetActive (true);
			ResetComboCount ();

			if (IsLevelPass) {
				welvabex.LyAnalytics.finishLevel ("level_9999", string.Empty);
				welvabex.LyAds.openAd ("level_win", (bool ret) => {
					if (ret)
					{
						welvabex.LyAnalytics.eventNum("count_story_win");
					}
				}, null);

				Debug.Log ("level_win Ad from StoryMode invoked.");
				// Add Diamonds and UI display
				globalMgr.AddDiamond (DataSetter.Instance.levelPassAward);
				globalMgr.soundMgr.PlaySfx (SoundManager.AudioSourceType.SFX_Effects_2,
					SoundManager.Clips.GameWinStory.ToString (), 0);
				
			} else {
				welvabex.LyAnalytics.failLevel ("level_9999", string.Empty);
				welvabex.LyAds.openAd ("level_fail", (bool ret) => {
					if (ret)
					{
						welvabex.LyAnalytics.eventNum("count_story_fail");
					}
				}, null);

				Debug.Log ("Story fail");
				globalMgr.soundMgr.PlaySfx (SoundManager.AudioSourceType.BgMusic, 
					SoundManager.Clips.GameFailStory.ToString (), false);
			}

			globalMgr.gameCtrl.OnGameEnd ();
			globalMgr.resMgr.levelItemsGO.SetActive (false);
			// Both outcomes show the win UI.
			globalMgr.resMgr.winUIGO.SetActive (true);
		}

		/// <summary>
		/// In Story mode, hides the emoji and the level-pass effect, despawning the pooled objects
		/// if they are still active.
		/// </summary>
		void OnDestroy ()
		{
			if (globalMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) { 
				DisableEmoji ();
				SetLevelPassEffectActive (false);
			}
		}

		#endregion
	}
}
