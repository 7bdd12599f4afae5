/*
 * Pause menu for the level screen. Each enable asks for a pause ad whose slot and analytics event
 * depend on the current game mode, and hides the level screen's pause button until the menu
 * closes. The three buttons resume, restart, or return to the main menu through GameController.
 * Restart and return first report the abandoned run, as a failed level in Level mode or a score
 * event in Infinite mode. Each button closes the menu afterwards, and OnDisable then brings the
 * pause button back.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using System.Collections.Generic;

namespace EvriDor.UI {
    public class PauseUI : MonoBehaviour, IMsgSender {
        [Header("Reference")]
        public LevelUI levelUiScript;
        public Button resumeBtn;
        public Button restartBtn;
        public Button backMainBtn;

        private GlobalManager glbMgr;

        private void OnEnable() {
            // Fetched on every enable. If it is null, the ad step is skipped but the pause button
            // is still hidden.
            glbMgr = WSingleton<GlobalManager>.Instance;
            if (glbMgr != null) {
                if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
                    // The analytics event is sent only when the ad call reports success. Level and
                    // Story modes share the "pause" slot but log different events.
                    welvabex.LyAds.openAd("pause", isSuccess => {
                        if (isSuccess == true) {
                            welvabex.LyAnalytics.eventNum("count_pause");
                        }
                    }, null);
                } else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
                    // Infinite mode uses its own "long_pause" ad slot.
                    welvabex.LyAds.openAd("long_pause", isSuccess => {
                        if (isSuccess == true) {
                            welvabex.LyAnalytics.eventNum("count_long_pause");
                        }
                    }, null);
                } else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) {
                    welvabex.LyAds.openAd("pause", isSuccess => {
                        if (isSuccess == true) {
                            welvabex.LyAnalytics.eventNum("count_story_pause");
                        }
                    }, null);
                }
            }
            levelUiScript.EnablePauseBtn(false);
        }

        void Start() {
            InitEvent();
        }

        private void InitEvent() {
            // Listeners are cleared first so that calling InitEvent again does not add duplicate
            // handlers.
            resumeBtn.onClick.RemoveAllListeners();
            restartBtn.onClick.RemoveAllListeners();
            backMainBtn.onClick.RemoveAllListeners();

            resumeBtn.onClick.AddListener(() => {
                OnBtnClicked(BtnType.continueBtn);
            });

            restartBtn.onClick.AddListener(() => {
                OnBtnClicked(BtnType.restartBtn);
            });

            backMainBtn.onClick.AddListener(() => {
                OnBtnClicked(BtnType.backMainBtn);
            });
        }

        private void OnBtnClicked(BtnType type) {
            switch (type) {
                case BtnType.continueBtn:
                    glbMgr.gameCtrl.OnPlayGame();
                    break;
                case BtnType.restartBtn:
                    if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
                        // Records the current level as failed, with the player score passed as a
                        // string.
                        welvabex.LyAnalytics.failLevel("level_" + glbMgr.dataMgr.CurrentLevelID, glbMgr.PlayerScore + "");
                    } else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict.Add("score", glbMgr.PlayerIniScore + "");
                        // Sends PlayerIniScore under the "score" key, with PlayerIniTime cast to
                        // int as the value.
                        welvabex.LyAnalytics.eventValue("game_score", dict, (int)glbMgr.PlayerIniTime);
                    }
                    glbMgr.gameCtrl.OnRestartGame();
                    break;
                case BtnType.backMainBtn:
                    if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
                        welvabex.LyAnalytics.failLevel("level_" + glbMgr.dataMgr.CurrentLevelID, glbMgr.PlayerScore + "");
                    } else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Infinite) {
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict.Add("score", glbMgr.PlayerIniScore + "");
                        welvabex.LyAnalytics.eventValue("game_score", dict, (int)glbMgr.PlayerIniTime);
                    }
                    // Switches the visible root from the level screen to the main screen, then
                    // puts the controller back in its normal state.
                    glbMgr.resMgr.levelUIGO.SetActive(false);
                    glbMgr.resMgr.mainUIGO.SetActive(true);
                    glbMgr.gameCtrl.OnNormal();
                    break;
                default:
                    break;
            }
            // Runs after every button, so OnDisable re-enables the level screen's pause button.
            this.gameObject.SetActive(false);

        }

        private void OnDisable() {
            levelUiScript.EnablePauseBtn(true);
        }

        #region Enum
        private enum BtnType {
            continueBtn,
            restartBtn,
            backMainBtn
        }
        #endregion
    }
}
