/*
 * Drives the in-game HUD for three game modes. Start caches the singleton managers, wires the
 * pause button, loads skin-unlock sprites once and shifts the top area on tall screens.
 * InitLevelInfo then sets up widgets, music and background for the current GameController mode,
 * and runs again on each later re-enable because OnEnable calls it only once Start has filled
 * globalManager. Update refreshes score and floor progress every frame, while other components
 * push remaining time, diamonds, revive prompts and skin unlocks through the public methods. Skin
 * unlock state lives in PlayerPrefs flags, and every coroutine started here is stopped when the
 * object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using DG.Tweening;

namespace EvriDor.UI
{
    /// <summary>
    /// EvriDor/WPattern/UI/LevelUI.cs
    /// 玩家游戏界面UI
    /// </summary>
    public class LevelUI : MonoBehaviour
    {
        public RawImage bgImg;
        public Image pauseImg;
        public Image levelTitleBg;
        public Image progressBarBg;
        public Image sliderHandleImage;
        public Text levelTxt;
        public Text diamondNum;
        public Text sumScore;
        public Text remainTime;
        public Text missionText;
        public Slider indicator;
        public GameObject scorePoint;
        public GameObject levelShow;
        public GameObject revivePanel;
        public Text prizeOfferText;
        public Transform UICamera;
        public RectTransform handleSlideArea;
        public RectTransform girlIndicator;
        public RectTransform content_PosAdjustable;   //内容需要根据显示的不同屏幕进行高度偏移
        public RawImage skinUnlockBg;
        public Image skinUnlock;
        public CutSceneController cutSceneCtrl;

        [Header("普通模式部分UI资源和参数")]
        public Sprite levelTitle_Universal;
        public Sprite progressBar_Universal;
        public Sprite sliderHandle_Universal;

        [Header("剧情模式部分UI资源和参数")]
        public Sprite levelTitle_Story;
        public Sprite progressBar_Story;
        public Sprite sliderHandle_Story;
        public Color timerTextColor;

        /// <summary>
        /// Background particle instance owned by this HUD; each InitLevelInfo destroys the previous
        /// one before creating a new one, so at most one stays under the level UI.
        /// </summary>
        private GameObject bgParObj;
        /// <summary>
        /// Default background name, loaded by SetBgTexture whenever the requested name is null or
        /// empty.
        /// </summary>
        private string bgName = "gamepage_background1";

        private GlobalManager globalManager;
        private GameController gameController;
        private ResourcesManager resourcesManager;
        /// <summary>
        /// Unlock banner sprites keyed by skin name, filled once by LoadTextures and read by
        /// SkinUnlockDisplay.
        /// </summary>
        private Dictionary<string, Sprite> skinUnlockTextures;
        private bool isTextureLoaded;
        /// <summary>
        /// Makes the countdown sound play once per warning period; cleared when the remaining time
        /// climbs back above the threshold.
        /// </summary>
        private bool isCountDownSfxPlayed;
        /// <summary>
        /// The red warning actually starts at this value plus one second; see UpdateRemainTime.
        /// </summary>
        public float countDownWarningTime = 3f;   //剩余时间警告
        public float missionTextDuration = 5f;  //玩家需开启宝箱完成弹出提示消失时间
        private float topMiddleOffset = 80f;    //横长屏幕顶部区域偏移

        /// <summary>
        /// On the first activation globalManager is still null, because OnEnable runs before Start,
        /// so Start does the initial setup; later re-enables refresh the HUD here for the newly
        /// chosen mode.
        /// </summary>
        void OnEnable()
        {
            if (globalManager != null)
                InitLevelInfo();
        }

        void Start()
        {
            // InitEvent must come first, because it fills the manager references that LoadTextures
            // and InitLevelInfo read.
            InitEvent();
            LoadTextures();
            CheckTopUIPosition();
            InitLevelInfo();
        }

        void Update()
        {
            // Level mode shows PlayerScore and progress, Infinite shows PlayerIniScore with no
            // progress, and Story only moves the progress slider because its score text is hidden.
            switch (gameController.CurrentGameMode)
            {
            case GameController.GameMode.Level:
                sumScore.text = string.Format("{0}", globalManager.PlayerScore);
                indicator.value = globalManager.dataMgr.CurrentBlockCount;
                break;
            case GameController.GameMode.Infinite:
                sumScore.text = string.Format("{0}", globalManager.PlayerIniScore);
                break;
            case GameController.GameMode.Story:
                indicator.value = globalManager.dataMgr.CurrentBlockCount;
                break;
            }

            // The Android back key opens the same pause screen as the on-screen button.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
                OnPauseBtnClicked();
        }

        void InitEvent()
        {
            globalManager = GlobalManager.Instance;
            gameController = GameController.Instance;
            resourcesManager = ResourcesManager.Instance;
            // Clearing listeners first keeps a single pause handler on the button even if
            // InitEvent runs again.
            pauseImg.GetComponent<Button>().onClick.RemoveAllListeners();
            pauseImg.GetComponent<Button>().onClick.AddListener(OnPauseBtnClicked);
        }

        void OnPauseBtnClicked()
        {
            // Shows the pause screen object before telling GameController to pause.
            globalManager.resMgr.pauseUIGO.SetActive(true);
            GameController.Instance.OnPauseGame();
        }

        void LoadTextures()
        {
            // Sprites are built only once per component lifetime.
            if (isTextureLoaded)
                return;

            skinUnlockTextures = new Dictionary<string, Sprite>();
            // Starts at index 1, as the skin checks below do, so entry 0 gets no sprite;
            // Dictionary.Add throws if a name appears twice.
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string skinName = SkinData.skinName[i];
                // Each sprite is loaded under the resource name choose_skin_ followed by the skin
                // name.
                skinUnlockTextures.Add(skinName, resourcesManager.CreateSpriteObj("choose_skin_" + skinName));
            }
            isTextureLoaded = true;
        }

        void CheckTopUIPosition()
        {
            // On displays taller than 2160 pixels the top content moves down by topMiddleOffset,
            // e.g. an anchored y of 0 becomes -80.
            if (Screen.currentResolution.height > 2160)
                content_PosAdjustable.anchoredPosition = new Vector2(content_PosAdjustable.anchoredPosition.x, content_PosAdjustable.anchoredPosition.y - topMiddleOffset);
        }

        void InitLevelInfo()
        {
            // Each mode sets which widgets are visible, the title text and sprites, and the
            // background music; the shared background setup follows the switch.
            switch (gameController.CurrentGameMode)
            {
            case GameController.GameMode.Level:
                sumScore.gameObject.SetActive(true);
                remainTime.gameObject.SetActive(false);
                girlIndicator.gameObject.SetActive(false);
                indicator.gameObject.SetActive(true);
                // The slider runs from 0 to floors minus one, so with 11 floors its range is
                // 0..10, and Update feeds it CurrentBlockCount.
                indicator.maxValue = globalManager.dataMgr.CurrentFloorAmount - 1;   //当前关卡的总楼层数（这里要注意新添加的地板类型）
                indicator.minValue = 0;
                indicator.value = 0;
                SetLevelTxt(string.Format("{0}", globalManager.dataMgr.CurrentLevelID));
                levelTitleBg.sprite = levelTitle_Universal;
                // SetNativeSize resizes the title image to the pixel size of the sprite just
                // assigned.
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Universal;
                sliderHandleImage.sprite = sliderHandle_Universal;
                // Level mode checks unlock conditions once at start; Infinite mode instead polls
                // them every 0.1 s through MonitorSkinUnlock.
                CheckSkinUnlockStatus();
                CheckSkinUnlockDisplay();

                globalManager.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips.BgMusicNormal.ToString(), true, true);
                break;
            case GameController.GameMode.Infinite:
                sumScore.gameObject.SetActive(true);
                remainTime.gameObject.SetActive(false);
                girlIndicator.gameObject.SetActive(false);
                indicator.gameObject.SetActive(false);
                SetLevelTxt("ENDLESS");
                levelTitleBg.sprite = levelTitle_Universal;
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Universal;
                sliderHandleImage.sprite = sliderHandle_Universal;
                StartCoroutine(MonitorSkinUnlock());

                globalManager.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips.BgMusicNormal.ToString(), true, true);
                break;
            case GameController.GameMode.Story:
                SetLevelTxt("LOVE");
                sumScore.gameObject.SetActive(false);
                remainTime.gameObject.SetActive(true);
                indicator.gameObject.SetActive(true);
                indicator.maxValue = globalManager.dataMgr.CurrentFloorAmount - 1;
                indicator.minValue = 0;
                indicator.value = 0;
                levelTitleBg.sprite = levelTitle_Story;
                levelTitleBg.SetNativeSize();
                progressBarBg.sprite = progressBar_Story;
                sliderHandleImage.sprite = sliderHandle_Story;
                // Story mode also places the girl marker along the progress track.
                SetGirlIndicator();

                globalManager.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips.BgMusicStoryBeforeCombine.ToString(), true, true);
                break;
            }
            UpdateDiamondNum();
            SetBgTexture(globalManager.dataMgr.CurrentBgFiles);
            // Destroying the previous particle object stops repeated HUD entries from piling up
            // background effects.
            if (bgParObj != null)
                Destroy(bgParObj);
            bgParObj = Instantiate(globalManager.resMgr.CreateBgParticle(globalManager.dataMgr.CurrentBgFiles));
            // The particle is parented to the second child of the level UI object; its depth then
            // depends on the background: -75 for gamepage_background1, -950 for
            // gamepage_background2, -900 otherwise.
            bgParObj.transform.SetParent(globalManager.resMgr.levelUIGO.transform.GetChild(1));
            if (globalManager.dataMgr.CurrentBgFiles == "gamepage_background1")
                bgParObj.transform.localPosition = new Vector3(0, 0, -75);
            else if (globalManager.dataMgr.CurrentBgFiles == "gamepage_background2")
                bgParObj.transform.localPosition = new Vector3(0, 0, -950);
            else
                bgParObj.transform.localPosition = new Vector3(0, 0, -900);
            // SetParent keeps world scale by default, so local scale is reset to one after
            // reparenting.
            bgParObj.transform.localScale = Vector3.one;
        }
       
        void SetLevelTxt(string levelNum)
        {
            string levelStr = string.Empty;
            // Level mode prefixes the text, e.g. "12" becomes "LEVEL 12"; Infinite and Story show
            // the given string unchanged.
            if (gameController.CurrentGameMode == GameController.GameMode.Level)
            {
                levelStr = string.Format("LEVEL {0}", levelNum);
            }
            else if (gameController.CurrentGameMode == GameController.GameMode.Infinite || gameController.CurrentGameMode == GameController.GameMode.Story)
            {
                levelStr = levelNum;
            }
            levelTxt.text = levelStr;
        }

        void SetGirlIndicator()
        {
            girlIndicator.gameObject.SetActive(true);
            // The offset is the track height times the girl's floor over the top floor index, e.g.
            // height 600, girl on floor 3 of 11 floors: 600 * 3 / 10 = 180, so the marker's y
            // becomes -180.
            float yAnchPos = handleSlideArea.sizeDelta.y * ((float)globalManager.dataMgr.CurrentFloorOfGirl / (globalManager.dataMgr.CurrentFloorAmount - 1));
            girlIndicator.anchoredPosition = new Vector2(girlIndicator.anchoredPosition.x, -yAnchPos);
        }

        //剧情模式开场任务提示
        public void SetMissionTextStatus()
        {
            // GetInt returns 0 for a missing key, so the mission hint shows on the first Story
            // start only and the stored flag hides it on later runs.
            if (PlayerPrefs.GetInt("Story_MissionDisplayed") == 0)
            {
                StartCoroutine(DisplayMissionText());
                PlayerPrefs.SetInt("Story_MissionDisplayed", 1);
            }
            else
            {
                missionText.gameObject.SetActive(false);
            }
        }

        IEnumerator DisplayMissionText()
        {
            missionText.gameObject.SetActive(true);
            // Uses scaled time, so the hint stays up for missionTextDuration seconds of game time.
            yield return new WaitForSeconds(missionTextDuration);
            missionText.gameObject.SetActive(false);
        }

        void CheckSkinUnlockStatus()
        {
            // Each skin's condition string is "type,threshold", and only the type matching the
            // current mode is checked, e.g. "Level,20" with HighestLevel 25 in Level mode sets
            // that skin's SkinUnlockShow_ flag to 1.
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string skinName = SkinData.skinName[i];
                string conditions = SkinData.GetSkinConditions()[skinName];
                string[] conds = conditions.Split(',');
                switch(conds[0])
                {
                    case "Level":
                        if (gameController.CurrentGameMode == GameController.GameMode.Level)
                        {
                            if (PlayerPrefs.HasKey("HighestLevel"))
                            {
                                int highestLevel = PlayerPrefs.GetInt("HighestLevel");
                                // The show flag is only ever set to 1 here, never cleared, so an
                                // unlock stays recorded across runs.
                                if (highestLevel >= Int32.Parse(conds[1]))
                                    PlayerPrefs.SetInt("SkinUnlockShow_" + skinName, 1);
                                else
                                    continue;
                            }
                            else
                            {
                                Debug.LogWarning("PlayerPrefs does not contain HighestLevel!"); 
                            }
                        }
                        break;
                    case "IniScore":
                        if (gameController.CurrentGameMode == GameController.GameMode.Infinite)
                        {
                            // Infinite mode compares the best score stored in UserInfo, not the
                            // score of the run in progress.
                            string iniScore = globalManager.dataMgr.UserInfo.score;
                            if (!string.IsNullOrEmpty(iniScore))
                            {
                                if (Int32.Parse(iniScore) >= Int32.Parse(conds[1]))
                                    PlayerPrefs.SetInt("SkinUnlockShow_" + skinName, 1);
                                else
                                    continue;
                            }
                            else
                            {
                                Debug.LogWarning("UserInfo does not contain infinite mode's highestScore!");
                            }
                        }
                        break;
                }
            }
        }

        void CheckSkinUnlockDisplay()
        {
            for (int i = 1; i < SkinData.skinName.Length; i++)
            {
                string skinName = SkinData.skinName[i];
                // A skin flagged as unlocked but not yet shown gets its banner once; an unflagged
                // skin has its shown marker reset to 0 so it can be shown once it unlocks.
                if (PlayerPrefs.GetInt("SkinUnlockShow_" + skinName) == 1)
                {
                    if (PlayerPrefs.GetInt("SkinUnlockHasShown_" + skinName) == 0)
                    {
                        StartCoroutine(SkinUnlockDisplay(skinName));
                        PlayerPrefs.SetInt("SkinUnlockHasShown_" + skinName, 1);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("SkinUnlockHasShown_" + skinName, 0);
                }
            }
        }

        IEnumerator SkinUnlockDisplay(string skinName)
        {
            // The game stays paused while the banner is visible and resumes after it is hidden.
            GameController.Instance.OnPauseGame();
            skinUnlock.sprite = skinUnlockTextures[skinName];
            skinUnlockBg.gameObject.SetActive(true);
            // A real-time wait, so the two seconds pass regardless of Time.timeScale.
            yield return new WaitForSecondsRealtime(2.0f);
            skinUnlockBg.gameObject.SetActive(false);
            GameController.Instance.OnResumeGame();
        }

        //动态监测并显示玩家解锁的皮肤
        IEnumerator MonitorSkinUnlock()
        {
            // Loops until StopAllCoroutines in OnDisable ends it.
            while (true)
            {
                CheckSkinUnlockStatus();
                CheckSkinUnlockDisplay();
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void UpdateDiamondNum()
        {
            // Shows the value that getSelfGoods returns for the current mode id.
            diamondNum.text = string.Empty + welvabex.WelvaBexRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0);
        }

        public void UpdateRemainTime(float seconds)
        {
            //设置时间显示的文本颜色，倒计时三秒后变红
            if (seconds <= countDownWarningTime + 1)
            {
                // With the default of 3 the text turns red at 4 seconds or less and the countdown
                // sound plays once; above that the normal color returns and the sound is re-armed.
                remainTime.color = Color.red;
                if (!isCountDownSfxPlayed)
                {
                    globalManager.soundMgr.PlaySfx(SoundManager.AudioSourceType.SFX_Effects_2, SoundManager.Clips.CountDown3s.ToString(), false);
                    isCountDownSfxPlayed = true;
                }
            }
            else
            {
                remainTime.color = timerTextColor;
                isCountDownSfxPlayed = false;
            }

            //处理秒数特写并刷新文本内容
            string secondsStr = "00";
            // Example: 125.7 seconds gives seconds_i 5, padded to "05", and minutes
            // FloorToInt(125.7 / 60) = 2, displayed as "2 : 05"; minutes are never padded.
            int seconds_i = Mathf.FloorToInt(seconds % 60);
            if (seconds_i == 0)
                secondsStr = "00";
            else if (seconds_i < 10)
                secondsStr = "0" + seconds_i;
            else
                secondsStr = string.Empty + seconds_i;
            remainTime.text = string.Empty + Mathf.FloorToInt(seconds / 60) + " : " + secondsStr;
        }

        public void DisplaySkinUnlock(string skinName)
        {
            // Uses the same shown marker as CheckSkinUnlockDisplay, so a skin already shown by
            // either path is skipped here.
            if (PlayerPrefs.GetInt("SkinUnlockHasShown_" + skinName) == 1)
            {
                Debug.Log("Skin " + skinName + " has been displayed before. Won't display it again!");
                return;
            }
            StartCoroutine(SkinUnlockDisplay(skinName));
            PlayerPrefs.SetInt("SkinUnlockHasShown_" + skinName, 1); 
        }

        public void EnableRevivePanel(string revivePrize)
        {
            revivePanel.SetActive(true);
            // revivePrize is placed inside the prompt between the fixed padding.
            prizeOfferText.text = "                 Use  " + revivePrize + "              to revive?";
        }

        public void OnReviveConfirm()
        {
            // Both revive handlers hide the panel before handing the outcome to the player script.
            revivePanel.SetActive(false);
            globalManager.playerScript.Revive();
            Debug.Log("Revive!");
        }

        public void OnReviveCancel()
        {
            revivePanel.SetActive(false);
            globalManager.playerScript.GameOver();
            Debug.Log("Cancel Revive.");
        }

        public void SetBgTexture(string bgStr)
        {
            Texture bgTexture = null;
            // A name equal to the default also loads the default, so both branches differ only in
            // which name is loaded.
            if (!string.IsNullOrEmpty(bgStr) && !bgStr.Equals(bgName))
            {
                bgTexture = globalManager.resMgr.CreateTextureObj(bgStr);
            }
            else
            {
                bgTexture = globalManager.resMgr.CreateTextureObj(bgName);
            }
            // When the texture does not load, the background already on screen stays in place.
            if (bgTexture != null)
                bgImg.texture = bgTexture;
        }

        public void EnablePauseBtn(bool isEnable)
        {
            pauseImg.gameObject.SetActive(isEnable);
        }

        void OnDisable()
        {
            // This also ends MonitorSkinUnlock, the mission hint and any unlock banner wait.
            StopAllCoroutines();
        }
    }
}
