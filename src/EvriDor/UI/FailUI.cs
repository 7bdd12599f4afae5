/*
 * Drives the failure screen; all of its work runs in OnEnable each time the screen is shown.
 * OnEnable reads the mode-specific score and best score, shows the matching end panel and tells
 * the game controller the game has ended. It then plays the fail clip and requests a mode-specific
 * ad, whose success callback records an analytics count. Start wires the buttons once: replay
 * restarts the game, close returns to the main UI in the normal state, and share runs a quick
 * share and shows a toast with the result.
 */
using welvabex;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using EvriDor.Tools;

namespace EvriDor.UI
{
    public class FailUI : MonoBehaviour
    {
        public Text score;
        public Text highScoreTxt;
        public Button closeBtn;
        public Button replayBtn;
        public Button shareBtn;
        public GameObject infinEnd;
        public GameObject classicEnd;
        GlobalManager glbMgr;
        GameUserInfo userInfo;
        
        void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            // glbMgr is read when the button is clicked, so it holds the manager cached by the
            // most recent OnEnable.
            replayBtn.onClick.AddListener(() => { glbMgr.gameCtrl.OnRestartGame(); });
            shareBtn.onClick.AddListener(OnShareBtnClicked);
        }

        private void OnEnable()
        {
            glbMgr = GlobalManager.Instance;
            userInfo = glbMgr.dataMgr.UserInfo;

            // Both panels are hidden first so that exactly one is shown for Level or Infinite. In
            // Story mode both stay hidden, and the texts keep whatever they showed last time.
            classicEnd.SetActive(false);
            infinEnd.SetActive(false);
            if (glbMgr != null)
            {
                if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
                {
                    // Level mode shows PlayerScore and PlayerHighestScore, while Infinite mode
                    // below uses PlayerIniScore and PlayerIniHighScr. For example, a Level score
                    // of 120 with a best of 300 reads "120" and "BEST: 300".
                    score.text = glbMgr.PlayerScore + "";
                    highScoreTxt.text = string.Format("BEST: {0}", glbMgr.PlayerHighestScore);
                    classicEnd.SetActive(true);
                }
                else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    score.text = glbMgr.PlayerIniScore + "";
                    highScoreTxt.text = string.Format("BEST: {0}", glbMgr.PlayerIniHighScr);
                    infinEnd.SetActive(true);
                }
                else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story)
                {
                    Debug.Log("StoryMode ending shouldn't go to here.");
                }
                // OnGameEnd and the fail sound run for every mode, Story included. The clip is
                // looked up by the enum member's name and played on the background-music source.
                glbMgr.gameCtrl.OnGameEnd();
                glbMgr.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, SoundManager.Clips.GameFailNormal.ToString(), false);

                if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level)
                {
                    // Each mode uses its own ad placement name, and the analytics count is
                    // recorded only when the ad callback reports success.
                    LyAds.openAd("level_fail", isSuccess =>
                    {
                        if (isSuccess)
                        {
                            LyAnalytics.eventNum("count_level_fail");
                        }
                    });
                }
                else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite)
                {
                    LyAds.openAd("long_level_fail", isSuccess =>
                    {
                        if (isSuccess)
                        {
                            LyAnalytics.eventNum("count_long_level_fail");
                        }
                    });
                }
            }

            // The share button is shown only when sharing is both enabled and supported, and this
            // is checked again on every showing.
            shareBtn.gameObject.SetActive(LyShare.isEnableShare() && LyShare.isSupportShare());
            // Scales are set back to one on every showing, so any scale a button had when the
            // screen was last shown does not carry over.
            shareBtn.transform.localScale = Vector3.one;
            replayBtn.transform.localScale = Vector3.one;
            closeBtn.transform.localScale = Vector3.one;
        }

        private void OnCloseBtnClicked()
        {
            // Swaps the level UI for the main UI before returning the game controller to its
            // normal state.
            glbMgr.resMgr.levelUIGO.SetActive(false);
            glbMgr.resMgr.mainUIGO.SetActive(true);
            glbMgr.gameCtrl.OnNormal();
        }

        private void OnShareBtnClicked()
        {
            LyAnalytics.eventNum("share_start");
            // Success, failure and cancel each show a fixed toast. Any other result shows the
            // reason text from the response, and only success records the "share_suces" event.
            LyShare.quickShare(delegate (ShareResponse shareResponse)
            {
                switch (shareResponse.shareResult)
                {
                    case ShareResult.Success:
                        LyGames.showToast("分享成功");
                        LyAnalytics.eventNum("share_suces");
                        break;
                    case ShareResult.Fail:
                        LyGames.showToast("分享失败");
                        break;
                    case ShareResult.Cancel:
                        LyGames.showToast("分享取消");
                        break;
                    default:
                        LyGames.showToast(shareResponse.reason);
                        break;
                }
            });
        }

        /// <summary>
        /// Shows or hides the close button to match isEnable.
        /// </summary>
        public void EnableCloseBtn(bool isEnable)
        {
            if (isEnable)
            {
                closeBtn.gameObject.SetActive(true);
            }
            else
            {
                closeBtn.gameObject.SetActive(false);
            }
        }
    }
}
