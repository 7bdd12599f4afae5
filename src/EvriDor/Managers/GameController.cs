/*
 * Tracks the game's mode and play state and performs the transitions between them. Each On...
 * method sets the state and the time scale, and where needed the camera-follow and invincibility
 * flags on GlobalManager. Pause sets the time scale to 0, while OnGameEnd and OnGameExit leave it
 * unchanged and the other transitions set it to 1. Restart rebuilds skin, player, level and camera
 * in order, then starts either play with a banner or, in Story mode, the opening cut scene.
 * GlobalManager must exist before OnSingletonInit, which caches it.
 */
using welvabex;
using UnityEngine;
using EvriDor.UI;

namespace EvriDor.Managers
{
    public class GameController : WSingleton<GameController>
    {
        private GameController()
        {
        }

        public enum GameMode
        {
            Level,
            Infinite,
            Story
        }

        public enum GameState
        {
            Normal,
            Playing,
            Pause,
            End,
            Exit,
            CutScene
        }


        public enum EndGameType
        {
            Normal, Win, Fail
        }


        public GameMode CurrentGameMode { get; set; }
        GlobalManager glbMgr;
        /// <summary>
        /// Changed only by the On... methods; read by callers through CurGameState and by
        /// OnGameExit.
        /// </summary>
        GameState curGameState;

        public GameState CurGameState
        {
            get { return curGameState; }
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();

            glbMgr = GlobalManager.Instance;
            // Level mode is the default until another mode is assigned.
            CurrentGameMode = GameMode.Level;
        }

        /// <summary>
        /// Raises the pause game event.
        /// </summary>
        public void OnPauseGame()
        {
            // A time scale of 0 stops scaled-time updates and physics while paused.
            Time.timeScale = 0f;
            curGameState = GameState.Pause;
        }

        public void OnCutScene()
        {
            // Cut scenes run at normal speed but report CutScene rather than Playing.
            Time.timeScale = 1f;
            curGameState = GameState.CutScene;
        }
        /// <summary>
        /// Raises the resume game event.
        /// </summary>
        public void OnResumeGame()
        {
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        /// <summary>
        /// Raises the play game event.
        /// </summary>
        public void OnPlayGame()
        {
            glbMgr.IsCameraFollowing = true;
            Time.timeScale = 1f;
            curGameState = GameState.Playing;
        }

        /// <summary>
        /// Raises the restart game event.
        /// </summary>
        public void OnRestartGame()
        {
            // The skin is initialised before the player, and in Story mode the ball name is set
            // before InitPlayer so the player picks up the story ball.
            glbMgr.InitSkin();
            if (CurrentGameMode == GameMode.Story)
                glbMgr.dataMgr.CurrentPlayerBall = "PlayerBall_Story";
            glbMgr.InitPlayer();

            glbMgr.resMgr.ReloadLevel();

            glbMgr.mainUiScript.levelUI.skinUnlockBg.gameObject.SetActive(false);

            glbMgr.playerGO.SetActive(true);
            glbMgr.playerScript.InitializeGameData();
            glbMgr.camMgr.InitCamera();

            // Score counters are reset after the player data is initialised.
            glbMgr.dataMgr.ResetPlayerScore();
            glbMgr.IsCameraFollowing = true;
            glbMgr.IsPlayerInvincible = false;
            if (CurrentGameMode == GameMode.Level)
            {
                // Level and Infinite modes both open the banner position but count a success under
                // different analytics events.
                LyAds.openAd("banner", isSuccess =>
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_banner");
                    }
                }, null);
                curGameState = GameState.Playing;
            }
            else if (CurrentGameMode == GameMode.Infinite)
            {
                LyAds.openAd("banner", isSuccess =>
                {
                    if (isSuccess)
                    {
                        LyAnalytics.eventNum("count_long_banner");
                    }
                }, null);
                curGameState = GameState.Playing;
            }
            else if (CurrentGameMode == GameMode.Story)
            {
                // Story mode shows no banner; it clears the combined flag and starts the opening
                // cut scene, so the state becomes CutScene rather than Playing.
                LyAds.closeAllBannerAd();
                glbMgr.IsCombined = false;
                glbMgr.PlayOpeningCutScene();
                curGameState = GameState.CutScene;
            }
            // Runs for every mode, which undoes any pause that was active before the restart.
            Time.timeScale = 1f;
        }


        /// <summary>
        /// When player tap the tap label 
        /// </summary>
        public void OnNormal()
        {
            glbMgr.IsCameraFollowing = false;
            glbMgr.IsPlayerInvincible = false;
            // Returns the game to its idle state by removing level objects, running coroutines,
            // the player and any banners.
            glbMgr.terrMgr.DestroyLevelObjects();
            glbMgr.StopScriptCoroutines();
            glbMgr.DisablePlayer();
            LyAds.closeAllBannerAd();
            Time.timeScale = 1f;
            curGameState = GameState.Normal;
        }

        public void OnGameEnd()
        {
            // The time scale is left unchanged here.
            glbMgr.IsCameraFollowing = false;
            glbMgr.IsPlayerInvincible = false;
            curGameState = GameState.End;
        }

        public void OnGameExit()
        {
            // The exit dialog answers asynchronously; the state is checked only when the player
            // confirms.
            LyGames.openExitGame(new OpenExitGameCallback(isConfirmExit =>
            {
                if (isConfirmExit)
                {
                    // Only a quit from the paused state reports the run: Level mode reports a
                    // failed level with the score, and Infinite mode reports a game_score event
                    // valued by the run time truncated to int.
                    if (curGameState == GameState.Pause)
                    {
                        if (CurrentGameMode == GameMode.Level)
                        {
                            LyAnalytics.failLevel("level_" + glbMgr.dataMgr.CurrentLevelID,
                                glbMgr.PlayerScore + string.Empty);
                        }
                        else if (CurrentGameMode == GameMode.Infinite)
                        {
                            var scoreParams = new System.Collections.Generic.Dictionary<string, string>
                            {
                                {"score", glbMgr.PlayerIniScore + string.Empty}
                            };
                            LyAnalytics.eventValue("game_score", scoreParams, (int)glbMgr.PlayerIniTime);
                        }
                    }
                    Application.Quit();
                }
            }));
        }
    }
}
