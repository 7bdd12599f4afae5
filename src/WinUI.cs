/*
 * Result screen shown at the end of a run. Each enable fetches the managers, loads the textures
 * once, then branches on the game mode. Endless mode shows a random win picture and plays the win
 * sound. Story mode shows success or failure art, the collected diamonds and, where sharing is
 * available, a share button. The rating prompt buttons record that the prompt was closed, and
 * accepting also unlocks the Minions skin once the rating page has opened. Disabling hides both
 * result views, so each enable starts from hidden views.
 */
using System.Collections.Generic;

using welvabex;

using UnityEngine;
using UnityEngine.UI;

using EvriDor.Managers;

public class WinUI : MonoBehaviour {
  
    public GameObject endUI_Story;                                      //UI object used in Story mode to display result status.
    public Text diamondNum;                                             //text for displaying amount of diamonds collected from current level.
    public RawImage statusImage;
    public Button shareButton;
    public GameObject commentTip;
    public Button denyButton;
    public Button acceptButton;

    // data
    public bool IsCommentTipClosed { get; set; }

    // refs
    public EvriDor.UI.LevelUI levelUIScript;

    public RawImage winImage;

    // private
    private GlobalManager glbMgr;
    private ResourcesManager resourcesManager;

    private List<Texture> winSprites;
    private List<Texture> endImages_Story;
    private bool isSpritesLoaded = false;

    // constants
    public int spriteAmount = 5;

    #region Unity Callbacks
    void OnEnable () {
        glbMgr = EvriDor.WSingleton<GlobalManager>.Instance;
        resourcesManager = EvriDor.WSingleton<ResourcesManager>.Instance;

        if (!isSpritesLoaded) {
            LoadTextures();
            isSpritesLoaded = true;
        }

        // Any other game mode shows neither view.
        if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Level) {
            DisplayUI_Level();
        }
        else if (glbMgr.gameCtrl.CurrentGameMode == GameController.GameMode.Story) {
            DisplayUI_Story();
        }
	}

    void OnDisable () {
        // when the object is disabled 
        winImage.gameObject.SetActive(false);
        endUI_Story.SetActive(false);
    }
    #endregion

    private void LoadTextures() {
        winSprites = new List<Texture>();
        for (int i = 0; i < spriteAmount; i++) {
            // i + 1 makes the names start at 1, so with spriteAmount 5 this loads success_1 to
            // success_5.
            winSprites.Add(resourcesManager.CreateTextureObj("success_" + (i + 1).ToString()));
        }

        endImages_Story = new List<Texture>();
        // The order matters: DisplayUI_Story reads index 0 as the success image and index 1 as the
        // failure image.
        endImages_Story.Add(resourcesManager.CreateTextureObj("storyMode_Success"));
        endImages_Story.Add(resourcesManager.CreateTextureObj("storyMode_Failure"));
    }

    private void DisplayUI_Level () {
        SetRandomWinSprite();
        glbMgr.soundMgr.PlaySfx(SoundManager.AudioSourceType.BgMusic, 
            SoundManager.Clips.GameWinNormal.ToString(), false);

        IsCommentTipClosed = false;
    }

    private void DisplayUI_Story () {
        // display status ui in story mode
        if (glbMgr.playerScript.IsLevelPass) {
            statusImage.texture = endImages_Story[0];
        }
        else {
            statusImage.texture = endImages_Story[1];
        }

        // display how much diamonds collected
        diamondNum.text = "x" + glbMgr.playerScript.CurrentCollectedDiamond;

        // if the share is not supported or disable, the button will not appear
        shareButton.gameObject.SetActive(LyShare.isEnableShare() && LyShare.isSupportShare());

        // active end-ui
        endUI_Story.SetActive(true);
    }

    // change win sprite randomly
    private void SetRandomWinSprite () {
        // The integer form of Random.Range excludes its upper bound, so any index from 0 to Count
        // - 1 can be picked.
        winImage.texture = winSprites[Random.Range(0, winSprites.Count)];
        // Resizes the image to the chosen texture's own pixel size.
        winImage.SetNativeSize();
        
        // display win-ui when the win texture is completed
        winImage.gameObject.SetActive(true);	
    }

    // show or hide the comment tip
    public void EnableCommentTip (bool isEnable) {
        commentTip.SetActive(isEnable);
    }

    // Button callbacks
    public void DenyRating () {
        EnableCommentTip(false);
        IsCommentTipClosed = true;
    }

    public void AcceptRating () {
        // to comment the game
        EvriDor.Managers.DataManager.allowAwakenAds = false;
        LyGames.openComment(delegate () {
            Debug.Log("Market for rating jumped.");

            // Saved as a PlayerPrefs flag that SkinItem.SetIcon checks for Minions, so the skin
            // shows as owned even when the highest level is below its threshold. It is written
            // only when the callback runs.
            PlayerPrefs.SetInt("SkinUnlockShow_Minions", 1);
            levelUIScript.DisplaySkinUnlock("Minions");
        });

        // The prompt closes right away, without waiting for the callback.
        EnableCommentTip(false);
        IsCommentTipClosed = true;
    }

    public void OnCloseBtnClicked () {
        // Returns to the main menu: the level UI goes off, the main UI comes on, and the game
        // controller goes back to its normal state before this screen hides.
        glbMgr.resMgr.levelUIGO.SetActive (false);
        glbMgr.resMgr.mainUIGO.SetActive (true);
        glbMgr.gameCtrl.OnNormal ();
        gameObject.SetActive (false);
    }
    public void OnRestartButton () {
        glbMgr.gameCtrl.OnRestartGame ();
        gameObject.SetActive (false);
    }

    public void OnShareBtnClicked () {
        LyAnalytics.eventNum("share_start");
        // The callback shows a toast for each result. Only a success sends a second analytics
        // event, and unknown results show the reason text from the response.
        LyShare.quickShare(delegate (ShareResponse shareResponse) {
            switch (shareResponse.shareResult) {
                case ShareResult.Success:
                    LyGames.showToast("����ɹ�");
                    LyAnalytics.eventNum("share_suces");
                    break;
                case ShareResult.Fail:
                    LyGames.showToast("����ʧ��");
                    break;
                case ShareResult.Cancel:
                    LyGames.showToast("����ȡ��");
                    break;
                default:
                    LyGames.showToast(shareResponse.reason);
                    break;
            }
        });
    }
}
