/*
 * Boots the game from a scene object. After the platform signature check passes, it opens the
 * splash ad, restores audio settings, builds the UI and puts the game into its idle state. It then
 * sets up the rank service and skins, and installs listeners for app wake-up and for volume
 * messages. The object survives scene loads, and after each failed weekly ranking update the rank
 * setup runs again 60 seconds later.
 */
using System;
using System.Collections;
using welvabex;
using UnityEngine;
using EvriDor.Tools;

namespace EvriDor.Managers
{
    public class GameLoader : MonoBehaviour, IMsgReceiver, IMsgSender
    {
        GlobalManager glbMgr;

        public GameLoader()
        {
        }

        // Use this for initialization

        private void Start()
        {
            // When the check fails, only a toast is shown and nothing is initialised.
            if (LyGames.checkSignature())
            {
                Init();
            }
            else
            {
                LyGames.showToast("签名无效");
            }

        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        private void Init()
        {
            LyAds.openAd("splash", isSuccess =>
            {
                if (isSuccess)
                {
                    LyAnalytics.eventNum("count_splash");
                }
            }, null);
            LyAnalytics.startLevel("game_start");
            // glbMgr must be set here, before ReloadData and the later steps dereference it.
            glbMgr = GlobalManager.Instance;
            ReloadData();

            glbMgr.InitializeUI();
            // OnNormal runs after UI init, so the game starts idle with no level objects or
            // banners.
            glbMgr.gameCtrl.OnNormal();
            InitRank();
            glbMgr.InitSkin();
            // On each wake-up an awaken ad opens, unless allowAwakenAds was cleared; in that case
            // this one wake-up is skipped and the flag is set back to true.
            LyGames.setOnAwakenListener(() =>
            {
                if (DataManager.allowAwakenAds)
                {
                    LyAds.openAd("awaken", isSuccess =>
                    {
                        if (isSuccess)
                        {
                            LyAnalytics.eventNum("count_awaken");
                        }
                    }, null);
                }
                else
                {
                    DataManager.allowAwakenAds = true;
                }

            });

            Application.targetFrameRate = 60; // Set the frame rate
				
            InitEventListener();
            Debug.Log("Current Resolution: " + Screen.currentResolution);
            // Keeps this loader alive across scene loads, along with its retry coroutine and
            // message handlers.
            DontDestroyOnLoad(gameObject);
        }

        private void InitRank()
        {
            // Default profile for a user who has none: a random guest name with four digits, sex 0
            // and head ID "0".
            GameUserInfo userInfo = new GameUserInfo
            {
                user_name = "游客" + UnityEngine.Random.Range(1000, 9999),
                sex = 0,
                head_id = 0 + string.Empty
            };
            WelvaBexRank.setDefaultUserInfo(Tools.Tools.mode_id, userInfo);
            // Goods 1001 defaults to 50; DataManager logs the same ID as diamonds.
            WelvaBexRank.setDefaultGoodsNum(Tools.Tools.mode_id, 1001, 50);

            WelvaBexRank.updateRankInfo(Tools.Tools.mode_id, "week", retcode =>
            {
                Debug.Log("UpdateRankInfo retCode: " + retcode);
                // Any non-zero code schedules another full InitRank after 60 seconds, which also
                // picks a new random default name; the diamond count on the main UI is refreshed
                // in either case.
                if (retcode != 0)
                {
                    StartCoroutine(UpdateRankInfoDelay());
                }
                glbMgr.SetMainUIDiamondNum();
            });
        }

        IEnumerator UpdateRankInfoDelay()
        {
            yield return new WaitForSeconds(60);
            InitRank();
        }
        #region Private Methods

        /// <summary>
        /// Reloads the data.
        /// </summary>
        private void ReloadData()
        {
            // A saved volume is applied; a missing one is stored as 1 without calling the sound
            // manager.
            if (PlayerPrefs.HasKey("SET_MUSIC"))
            {
                glbMgr.soundMgr.AdjustMusicVolume(PlayerPrefs.GetFloat("SET_MUSIC"));
            }
            else
            {
                PlayerPrefs.SetFloat("SET_MUSIC", 1f);
            }
            if (PlayerPrefs.HasKey("SET_SOUND"))
            {
                glbMgr.soundMgr.AdjustSfxVolume(PlayerPrefs.GetFloat("SET_SOUND"));
            }
            else
            {
                PlayerPrefs.SetFloat("SET_SOUND", 1f);
            }
            if (!PlayerPrefs.HasKey("Story_MissionDisplayed"))
            {
                // Seeded to 0 only when the key is absent, so a value saved later is kept.
                PlayerPrefs.SetInt("Story_MissionDisplayed", 0);
            }
        }


        /// <summary>
        /// Inits the event listener.
        /// </summary>
        private void InitEventListener()
        {
            MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_SET_BGM", SetBGVolume);
            MsgDispatcher.RegisterLogicMsg(this, "EVENTNAME_SET_SOUND", SetSoundVolume);
        }


        private void SetBGVolume(object[] args)
        {
            foreach (object arg in args)
            {
                // Each argument must be a boxed float, since unboxing to float fails for any other
                // type, including a boxed int; with several arguments, the last one sets the
                // volume.
                glbMgr.soundMgr.AdjustMusicVolume((float)arg);
            }
        }

        private void SetSoundVolume(object[] args)
        {
            foreach (object arg in args)
            {
                // Same rule as SetBGVolume, applied to the sound-effects volume.
                glbMgr.soundMgr.AdjustSfxVolume((float)arg);
            }
        }

        #endregion
    }
}
