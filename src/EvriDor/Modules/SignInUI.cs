/*
 * Runs the daily sign-in panel. On enable it checks whether a sign-in is allowed, writes each
 * day's diamond reward, and marks the days already signed based on the continuous sign count. A
 * count above 7, or a gap of more than one day since the last sign-in, resets the count before it
 * is shown. A count of -1 disables the sign button. OnSignInButton signs in, grants the reward for
 * the next slot, then plays a three-second diamond effect before it refreshes the main UI and
 * closes the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.Modules {
    public class SignInUI : MonoBehaviour {

        /// <summary>
        /// There is one entry per day. CheckItemStatus uses the same index for
        /// Diamond_SignInRewards, so that array needs at least as many entries.
        /// </summary>
        public SignInItem[] itemScripts;
        public Button closeButton;
        public Button signInButton;

        /// <summary>
        /// Index 0 is the unclaimed day sprite and index 1 the claimed one.
        /// </summary>
        public Sprite[] stateImages;

        private GlobalManager globalManager;

        /// <summary>
        /// Number of days already signed in a row. It is also the reward index used on sign-in, so
        /// 2 signed days grant Diamond_SignInRewards[2].
        /// </summary>
        private int continuousSignTimes;

        private void OnEnable() {
            if (globalManager == null) {
                globalManager = WSingleton<GlobalManager>.Instance;
            }
            // Shown again on every enable, because PlaySignInVfx hides it during the effect.
            closeButton.gameObject.SetActive(true);
            // CheckSignInStatus may enable the button, but CheckItemStatus runs after it and can
            // still disable it if the count can't be read.
            CheckSignInStatus();
            CheckItemStatus();
        }

        private void CheckItemStatus() {
            //Set item diamond numbers.
            for (int i = 0; i < itemScripts.Length; i++) {
                itemScripts[i].SetDiamondNum("x" + globalManager.dataMgr.Diamond_SignInRewards[i]);
            }

            continuousSignTimes = welvabex.GameSign.getSignNum(Tools.Tools.mode_id);

            //Cant't acquire continuous signInTimes!
            if (continuousSignTimes == -1) {
                signInButton.interactable = false;
                Debug.Log("Can't acquire continuous signTimes! SignIn forbidden.");
                return;
            }

            //Fix getSignNum value greater than 7.
            if (continuousSignTimes > 7) {
                // A stored count such as 9 is reset and read again before the slots are marked.
                welvabex.GameSign.resetSignNum(Tools.Tools.mode_id);
                continuousSignTimes = welvabex.GameSign.getSignNum(Tools.Tools.mode_id);
                if (continuousSignTimes == -1) {
                    signInButton.interactable = false;
                    Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
                    return;
                }
            }

            //Fix inactive frame from backEnd issue.
            if (welvabex.GameSign.getLastAndCurrentIntervalSignDay(Tools.Tools.mode_id) > 1) {
                welvabex.GameSign.resetSignNum(Tools.Tools.mode_id);
                continuousSignTimes = welvabex.GameSign.getSignNum(Tools.Tools.mode_id);
                if (continuousSignTimes == -1) {
                    signInButton.interactable = false;
                    Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
                    return;
                }
            }

            //Normal
            for (int i = 0; i < itemScripts.Length; i++) {
                // With a count of 3, slots 0 to 2 show the claimed sprite and a tick with their
                // content hidden. The other slots show the unclaimed sprite and their reward
                // content.
                if (i < continuousSignTimes) {
                    itemScripts[i].SetItemImage(stateImages[1]);
                    itemScripts[i].SetContentActive(false);
                    itemScripts[i].SetTickActive(true);
                } else {
                    itemScripts[i].SetItemImage(stateImages[0]);
                    itemScripts[i].SetContentActive(true);
                    itemScripts[i].SetTickActive(false);
                }
            }
        }

        private IEnumerator PlaySignInVfx() {
            // The close button stays hidden for the effect. OnDisable stops this coroutine, so if
            // the panel is disabled before the wait ends, the steps after it are skipped.
            closeButton.gameObject.SetActive(false);

            string vfxName = "SignIn_AddDiamond_1";
            //Play add diamond vfx.
            Transform signInVfx = PathologicalGames.PoolManager.Pools["Particles"].Spawn(vfxName, globalManager.mainUiScript.uiParticleParent);
            signInVfx.localPosition = new Vector3(0, 0, 50);
            signInVfx.localRotation = Quaternion.Euler(-90, 0, 0);

            yield return new WaitForSeconds(3.0f);

            PathologicalGames.PoolManager.Pools["Particles"].Despawn(signInVfx);

            // After the wait, the diamond count is refreshed, the main UI's sign-in hint is hidden
            // and the panel closes.
            globalManager.mainUiScript.UpdateDiamondNum();
            globalManager.mainUiScript.signInHint.SetActive(false);
            this.gameObject.SetActive(false);

            // The log adds one because continuousSignTimes was read before this sign-in.
            Debug.Log("Sign in SUCCESS! Days: " + (continuousSignTimes + 1));
        }

        private void CheckSignInStatus() {
            if (welvabex.GameSign.isNeedSign(Tools.Tools.mode_id)) {
                signInButton.interactable = true;
            } else {
                signInButton.interactable = false;
                Debug.Log("Already signed in!");
            }
        }

        /// <summary>
        /// Unlike OnEnable, this closes the whole panel when a sign-in is not needed, so it works
        /// as an automatic pop-up check.
        /// </summary>
        public void CheckAutoPopOut() {
            Debug.Log("Last signIn date: " + welvabex.GameSign.getLastSignDate(Tools.Tools.mode_id));
            Debug.Log("Current date: " + welvabex.GameSign.getCurrentDate());

            if (welvabex.GameSign.isNeedSign(Tools.Tools.mode_id)) {
                signInButton.interactable = true;
            } else {
                signInButton.interactable = false;
                Debug.Log("Already signed in! No auto enabling SignInUI");
                this.gameObject.SetActive(false);
            }
        }

        public void OnCloseButton() {
            this.gameObject.SetActive(false);
        }

        public void OnSignInButton() {
            // Return code 0 means success, -1 a network error and 1 another failure. Any other
            // code does nothing. The button is disabled only on success, so a failed attempt can
            // be tried again.
            welvabex.GameSign.sign(Tools.Tools.mode_id, retCode => {
                if (retCode == 0) {
                    // Adds the current slot's reward to goods id 1001. The index is the count from
                    // before this sign-in.
                    welvabex.WelvaBexRank.addSelfGoods(Tools.Tools.mode_id, 1001, globalManager.dataMgr.Diamond_SignInRewards[continuousSignTimes], 0);
                    signInButton.interactable = false;
                    StartCoroutine(PlaySignInVfx());
                } else if (retCode == -1) {
                    Debug.Log("Network Error. Sign in FAILED!");
                    welvabex.LyGames.showToast("网络异常，签到失败");
                } else if (retCode == 1) {
                    Debug.Log("Sign in FAILED!");
                    welvabex.LyGames.showToast("签到失败");
                }
            });
        }

        private void OnDisable() {
            StopAllCoroutines();
        }
    }
} // namespace EvriDor.Modules 
