/*
 * Runs the main menu. Each activation logs the menu start, rebuilds the SDK-driven buttons,
 * refreshes diamonds, spawns a pooled rain effect, sets gradient colors, polls the sign-in hint
 * and plays menu music. Start runs once to register the button listeners, put the game controller
 * into its normal state and hand the sign-in panel its auto pop-out check. A mode button sets the
 * GameController mode, restarts the game and hides the menu, and the resulting OnDisable stops the
 * coroutines and returns the rain effect to its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EvriDor.Modules;
using EvriDor.Managers;
using PathologicalGames;

namespace EvriDor.UI
{
    /// <summary>
    /// EvriDor/WPattern/UI/MainUI.cs
    /// 游戏主菜单界面
    /// </summary>
    public class MainUI : MonoBehaviour
    {
        public Text diamondNum;
        public Button classicalBtn;
        public Button infinBtn;
        public Button storyBtn;
        public Button settingBtn;
        public Button tipsBtn;
        public Button skinBtn;
        public Button rankBtn;
        public Button signInBtn;
        public Button promoButton;
        public Button videoShareBtn;   //视频分享按钮(位置与promoButton相同)
        public GameObject signInHint;
        public RankUI rankUI;
        public SkinUI skinUI;
        public GameObject HelpUI;
        public SettingUI settingUI;
        public SignInUI signInUI;
        public LevelUI levelUI;
        public GradientBgController bgController;
        /// <summary>
        /// Both parents are found by camera object name on first use when not assigned.
        /// </summary>
        [HideInInspector] public Transform uiParticleParent;
        [HideInInspector] public Transform bgEffectParent;

        /// <summary>
        /// The pooled rain effect is spawned in each OnEnable and despawned in OnDisable, so one is
        /// active per visible menu.
        /// </summary>
        private Transform bgEffect;
        private GlobalManager globalManager;
        private MatColorManager colorMgr;
        /// <summary>
        /// Per-instance flag so the classic-mode level start event is sent only on the first
        /// classic press.
        /// </summary>
        private bool isFirstIn = true; 

        /// <summary>
        /// Runs on every return to the menu, and before Start on the first activation.
        /// </summary>
        void OnEnable()
        {
            welvabex.LyAnalytics.startLevel("game_main");
            colorMgr = MatColorManager.Instance;
            globalManager = GlobalManager.Instance;
            Debug.Log("Enable MainUI. isWhShare = " + welvabex.LyGames.isWhShare());
            CheckSDKButtonStatus();
            // Diamond text is refreshed only once user info has been loaded.
            if (globalManager.dataMgr.UserInfo != null)
                UpdateDiamondNum();
            InitializeUiEffect();
            SetBgMatColor();
            // Stopped in OnDisable, so polling happens only while the menu is visible.
            StartCoroutine(MonitorSignInStatus());

            globalManager.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic,SoundManager.Clips.BgMusicMenu.ToString(), true, true);
        }

        void Start()
        {
            //按钮点击事件注册
            classicalBtn.onClick.AddListener(() => { OnBtnClick(MainBtnType.classicalBtn); });
            infinBtn.onClick.AddListener(() => { OnBtnClick(MainBtnType.infinBtn); });
            storyBtn.onClick.AddListener(() => { OnBtnClick(MainBtnType.storyBtn); });
            settingBtn.onClick.AddListener(() => { settingUI.gameObject.SetActive(true); });
            tipsBtn.onClick.AddListener(() => { HelpUI.gameObject.SetActive(true); });
            skinBtn.onClick.AddListener(() => { skinUI.gameObject.SetActive(true); });
            rankBtn.onClick.AddListener(() => { rankUI.gameObject.SetActive(true); });
            signInBtn.onClick.AddListener(() => { signInUI.gameObject.SetActive(true); });
            // Reports success as "1" or "0" under count_cpht, then re-runs CheckSDKButtonStatus so
            // the button states are rebuilt.
            promoButton.onClick.AddListener(() => 
            {
                Dictionary<string, string> event_map = new Dictionary<string, string>();
                if (welvabex.LyGames.openPromotApp())
                {
                    event_map.Add("success", "1");
                }
                else
                {
                    event_map.Add("success", "0");
                }
                welvabex.LyAnalytics.eventNum("count_cpht", event_map);
                CheckSDKButtonStatus();
            });
            // On failure a toast is shown in addition to the analytics event.
            videoShareBtn.onClick.AddListener(() =>
            {
                Dictionary<string, string> event_map = new Dictionary<string, string>();
                if (welvabex.LyGames.openWhShare())
                {
                    event_map.Add("success", "1");
                }
                else
                {
                    event_map.Add("success", "0");
                    welvabex.LyGames.showToast("此功能暂不支持");
                }
                welvabex.LyAnalytics.eventNum("count_whfx", event_map);
            });
 
            // Start runs once per lifetime, so listeners are not added twice across re-enables.
            globalManager.gameCtrl.OnNormal();
            signInUI.gameObject.SetActive(true);
            // The sign-in panel is activated before CheckAutoPopOut is called on it.
            signInUI.CheckAutoPopOut();
        }

        //显示粒子加背景（粒子做星星或下雨效果）
        void InitializeUiEffect()
        {
            if (uiParticleParent == null)
                uiParticleParent = GameObject.Find("ParticleCamera").transform;
            if (bgEffectParent == null)
                bgEffectParent = GameObject.Find("BgEffectCamera").transform;
            // Spawns Background_Rain from the Particles pool under the background camera, at local
            // z 18.5 with no rotation.
            bgEffect = PoolManager.Pools["Particles"].Spawn("Background_Rain", bgEffectParent);
            bgEffect.localPosition = new Vector3(0, 0, 18.5f);
            bgEffect.localRotation = Quaternion.identity;
        }

        //监测是否需要签到弹出提示
        IEnumerator MonitorSignInStatus()
        {
            while (true)
            {
                // The hint is refreshed every 5 seconds of scaled time.
                signInHint.SetActive(welvabex.GameSign.isNeedSign(Tools.Tools.mode_id));
                yield return new WaitForSeconds(5f);
            }
        }

        void CheckSDKButtonStatus()
        {
            //第一步，SDK按钮关闭
            signInBtn.gameObject.SetActive(false);
            // Every SDK-driven button starts hidden on each call; the steps below re-show them
            // based on SDK answers.
            promoButton.gameObject.SetActive(false);
            settingBtn.gameObject.SetActive(false);
            rankBtn.gameObject.SetActive(false);
            tipsBtn.gameObject.SetActive(false);
            videoShareBtn.gameObject.SetActive(false);

            //第三步，促活按钮
            if (welvabex.LyGames.loginSuccess()) 
            {
                // The promo button needs both a successful login and isShowPromote; it only
                // appears after its icon has been downloaded.
                if (welvabex.LyGames.isShowPromote())
                {
                    StartCoroutine(CheckSDKButtonCoroutine(promoButton, welvabex.LyGames.dataProt.iconurl));
                }
            }
           
            //第四步，排行榜按钮
            if (!welvabex.LyGames.isHaveRank(Tools.Tools.mode_id, "Normal"))
            {
                // The rank button is shown when isHaveRank returns false for "Normal".
                rankBtn.gameObject.SetActive(true);
            }

            //第五步，视频分享按钮
            if (welvabex.LyGames.isWhShare())
            {
                // The share button's icon comes from getUrlSDKButton(0).
                StartCoroutine(CheckSDKButtonCoroutine(videoShareBtn, welvabex.LyGames.getUrlSDKButton(0)));
            }

            //第六步，显示上面没有的按钮
            if (!signInBtn.gameObject.activeInHierarchy)
            {
                // signInBtn was hidden in the first step and nothing above re-shows it, so
                // settings and tips are re-shown on every call.
                settingBtn.gameObject.SetActive(true);
                tipsBtn.gameObject.SetActive(true);
            }
        }

        IEnumerator CheckSDKButtonCoroutine(Button button, string url)
        {
            // The download is awaited until done before its texture is read.
            WWW targetFile = new WWW(url);
            yield return new WaitUntil(() => targetFile.isDone);
            Texture2D iconTexture = targetFile.texture;
            // The sprite covers the whole texture with a centered pivot, and it is created before
            // the download object is disposed.
            Sprite iconSprite = Sprite.Create(targetFile.texture, new Rect(0f, 0f, iconTexture.width, iconTexture.height), new Vector2(.5f, .5f));
            targetFile.Dispose();
            Image iconImage = button.GetComponent<Image>();
            iconImage.sprite = iconSprite;
            iconImage.SetNativeSize();
            // The button is activated only after its new icon is in place.
            if (!button.gameObject.activeInHierarchy)
            {
                button.gameObject.SetActive(true);
                Debug.Log(button.name + " enabled.");
            }
        }

        void OnBtnClick(MainBtnType type)
        {
            switch (type)
            {
                case MainBtnType.classicalBtn:
                    // Each mode branch sets the mode before OnRestartGame, then hides the menu,
                    // which runs OnDisable.
                    globalManager.IsClassical = true;
                    globalManager.gameCtrl.CurrentGameMode = GameController.GameMode.Level;
                    if (isFirstIn)
                    {
                        welvabex.LyAnalytics.startLevel("level_" + globalManager.dataMgr.CurrentLevelID);
                        isFirstIn = false;
                    }
                    welvabex.LyAnalytics.eventNum("count_check_mode");
                    globalManager.gameCtrl.OnRestartGame();
                    gameObject.SetActive(false);
                    break;
                case MainBtnType.infinBtn:
                    globalManager.IsClassical = false;
                    globalManager.gameCtrl.CurrentGameMode = GameController.GameMode.Infinite;
                    welvabex.LyAnalytics.eventNum("count_endless_mode");
                    globalManager.gameCtrl.OnRestartGame();
                    gameObject.SetActive(false);
                    break;
                case MainBtnType.storyBtn:
                    // Story sets no IsClassical value, so the one left by the last classic or
                    // endless choice stays.
                    globalManager.gameCtrl.CurrentGameMode = GameController.GameMode.Story;
                    welvabex.LyAnalytics.startLevel("level_9999");
                    welvabex.LyAnalytics.eventNum("count_story_mode");
                    globalManager.gameCtrl.OnRestartGame();
                    gameObject.SetActive(false);
                    break;
            }
        }

        void Update()
        {
            // On Android the back key exits the game from the menu.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
                globalManager.gameCtrl.OnGameExit();
        }

        public void UpdateDiamondNum()
        {
            diamondNum.text = string.Empty + welvabex.WelvaBexRank.getSelfGoods(Tools.Tools.mode_id, 1001, 0);
        }

        private void SetBgMatColor()
        {
            // SetBackgroundColor runs first so BgTopColor and BgBottomColor hold the new colors
            // when they are handed to the gradient.
            colorMgr.SetBackgroundColor(true);
            bgController.SetColors(colorMgr.BgTopColor, colorMgr.BgBottomColor);
        }

        void OnDisable()
        {
            StopAllCoroutines();
            // Returns the rain effect spawned in OnEnable to its pool.
            PoolManager.Pools["Particles"].Despawn(bgEffect);
        }

        /// <summary>
        /// Chooses the branch taken in OnBtnClick.
        /// </summary>
        private enum MainBtnType
        {
            classicalBtn,   //经典模式按钮
            infinBtn,
            storyBtn
        }
    }
}
