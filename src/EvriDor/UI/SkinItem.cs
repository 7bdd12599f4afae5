/*
 * Drives one cell of the skin grid. The cell's visible parts (mask, lock, tick, ball and the Come
 * object) are not toggled straight away. Instead they are written as 0/1 flags into PlayerPrefs
 * under keys built from the GameObject name plus a suffix, and RefreshState later reads those
 * flags back to switch the children on or off. SetShow or SetIcon decides the state from the
 * skin's unlock condition, the saved highest level or the user score. RefreshState must run
 * afterwards for anything to change on screen. Clicking an owned cell makes it the current skin
 * and opens the shared tips panel.
 */
using UnityEngine;
using EvriDor.Managers;
using UnityEngine.UI;

namespace EvriDor.UI {
    public class SkinItem : MonoBehaviour {
        public GameObject itemMask;
        public GameObject itemLock;
        public GameObject itemTick;
        public GameObject itemBall;
        public GameObject itemCome;
        public Image iconBall;

        public SkinData.ItemShowType curType;
        public int itemIndex;

        private GlobalManager glbMgr = null;

        private GameObject tipsObj;


        /// <summary>
        /// Caches the global manager and the tips panel once. SetIcon, HasGetShow, RefreshState and
        /// ShowTips all read glbMgr, so they assume OnEnable has already run.
        /// </summary>
        private void OnEnable() {
            if (glbMgr == null) {
                glbMgr = WSingleton<GlobalManager>.Instance;
            }
            if (tipsObj == null) {
                tipsObj = glbMgr.resMgr.skinTipsGO;
            }
        }

        // Use this for initialization
        void Start() {
            // The listener is added in Start, which runs once per component, so a pooled cell that
            // is despawned and spawned again does not register the click twice.
            gameObject.GetComponent<Button>().onClick.AddListener(OnItemClick);
        }

        
        public void SetItemParent(Transform parentObj) {
            if (parentObj != null) {
                this.transform.SetParent(parentObj);
                // Reset after reparenting, because SetParent keeps the world scale by default and
                // the cell would otherwise take on a leftover scale.
                this.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Reads the flag stored under the object name, an underscore and the suffix, for example
        /// item3_Lock. A missing key, or any value other than 1, counts as hidden.
        /// </summary>
        private bool IsSpriteShow(string name) {
            string v_newName = this.gameObject.name + "_" + name;
            if (PlayerPrefs.HasKey(v_newName)) {
                if (PlayerPrefs.GetInt(v_newName) == 1) {
                    return true;
                }
                else {
                    return false;
                }
            }
            return false;
        }

        

        /// <summary>
        /// Set the ball item show.
        /// </summary>
        /// <param name="type">Type.</param>
        public void SetShow(SkinData.ItemShowType type) {
            // Any value outside the three known states falls back to the NoSale look.
            switch (type) {
                case SkinData.ItemShowType.HasGet:
                    HasGetShow();
                    break;
                case SkinData.ItemShowType.NoGet:
                    NoGetShow();
                    break;
                case SkinData.ItemShowType.NoSale:
                    NoSaleShow();
                    break;
                default:
                    NoSaleShow();
                    break;
            }
        }

        public void SetIcon(string name) {
            if (!string.IsNullOrEmpty(name)) {
                // The sprite is found by prefixing the skin name, so each skin needs a resource
                // named choose_skin_ followed by that name.
                itemBall.GetComponent<Image>().sprite = glbMgr.resMgr.CreateSpriteObj("choose_skin_" + name);

                // The condition is a comma-separated pair, a type tag and then a threshold, such
                // as Level,5. An empty condition means the skin is free, and it is shown as owned
                // through ChooseShow.
                string v_condition = SkinData.GetSkinConditions()[name];
                if (!string.IsNullOrEmpty(v_condition)) {
                    string[] v_conds = v_condition.Split(',');
                    switch (v_conds[0]) {
                        case "Level":
                            if (PlayerPrefs.HasKey("HighestLevel")) {
                                int v_level = PlayerPrefs.GetInt("HighestLevel");
                                // Example: with Level,5 and a saved HighestLevel of 7, the check 7
                                // >= 5 passes and the skin is owned. With 3 it stays locked unless
                                // the Minions exception below applies.
                                if (v_level >= int.Parse(v_conds[1])) {
                                    this.HasGetShow();
                                }
                                else {
                                    // Minions can also be unlocked by the SkinUnlockShow_Minions
                                    // flag, which WinUI.AcceptRating saves once the rating page
                                    // has opened.
                                    if (name == "Minions" && PlayerPrefs.GetInt("SkinUnlockShow_Minions") == 1) {
                                        HasGetShow();
                                    }
                                    else {
                                        this.NoGetShow();
                                    }
                                }
                            }
                            else {
                                this.NoGetShow();
                            }
                            break;
                        case "IniScore":
                            // The score is held as a string. An empty one means locked; otherwise
                            // it is parsed and compared like the level, so a score of 1200 against
                            // IniScore,1000 unlocks the skin.
                            welvabex.GameUserInfo v_userInfo = glbMgr.dataMgr.UserInfo;
                            string v_score = v_userInfo != null ? v_userInfo.score : null;
                                if (!string.IsNullOrEmpty(v_score)) {
                                    if (int.Parse(v_score) >= int.Parse(v_conds[1])) {
                                        this.HasGetShow();
                                    }
                                    else {
                                        this.NoGetShow();
                                    }
                                }
                                else {
                                    this.NoGetShow();
                                }
                            break;
                        default:
                            this.NoGetShow();
                            break;
                    }
                }
                else {
                    this.ChooseShow();
                }
                
            }
        }

        /// <summary>
        /// Only this method touches the child objects. The tick is not read from a flag but from
        /// whether this cell is the current skin.
        /// </summary>
        public void RefreshState() {
            itemMask.SetActive(IsSpriteShow("Mask"));
            itemLock.SetActive(IsSpriteShow("Lock"));
            itemTick.SetActive(glbMgr.dataMgr.CurrentSkinIndex == itemIndex);
            itemBall.SetActive(IsSpriteShow("Ball"));
            itemCome.SetActive(IsSpriteShow("Come"));
        }

        /// <summary>
        /// Writes the owned look to PlayerPrefs. These flags persist across sessions and reach the
        /// screen only through RefreshState.
        /// </summary>
        public void HasGetShow() {
            PlayerPrefs.SetInt(this.gameObject.name + "_Mask", 0);
            PlayerPrefs.SetInt(this.gameObject.name + "_Lock", 0);
            if (glbMgr.dataMgr.CurrentSkinIndex == itemIndex) {
                PlayerPrefs.SetInt(this.gameObject.name + "_Tick", 1);
            }
            else {
                PlayerPrefs.SetInt(this.gameObject.name + "_Tick", 0);
            }
            PlayerPrefs.SetInt(this.gameObject.name + "_Ball", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Come", 0);
            curType = SkinData.ItemShowType.HasGet;
        }

        /// <summary>
        /// Locked look: the mask, lock and ball are all on, so the skin shows behind a lock.
        /// </summary>
        public void NoGetShow() {
            PlayerPrefs.SetInt(this.gameObject.name + "_Mask", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Lock", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Ball", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Come", 0);

            curType = SkinData.ItemShowType.NoGet;

            
        }


        /// <summary>
        /// Unavailable look: only the mask and the Come object show. The ball is hidden, so these
        /// cells need no icon.
        /// </summary>
        public void NoSaleShow() {
            PlayerPrefs.SetInt(this.gameObject.name + "_Mask", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Lock", 0);
            PlayerPrefs.SetInt(this.gameObject.name + "_Ball", 0);
            PlayerPrefs.SetInt(this.gameObject.name + "_Come", 1);
            curType = SkinData.ItemShowType.NoSale;
        }

        /// <summary>
        /// Same flags as the owned look and the same HasGet state, but no tick flag is written.
        /// Used for free skins and right after the player picks this skin.
        /// </summary>
        public void ChooseShow() {
            PlayerPrefs.SetInt(this.gameObject.name + "_Mask", 0);
            PlayerPrefs.SetInt(this.gameObject.name + "_Lock", 0);
            PlayerPrefs.SetInt(this.gameObject.name + "_Ball", 1);
            PlayerPrefs.SetInt(this.gameObject.name + "_Come", 0);

            curType = SkinData.ItemShowType.HasGet;

            
        }

        /// <summary>
        /// An owned cell becomes the current skin and opens the tips panel, a locked cell only
        /// opens the tips, and a NoSale cell ignores the click. RefreshState then updates this cell
        /// alone, so other cells keep their tick until they refresh.
        /// </summary>
        private void OnItemClick() {
            switch (curType) {
                case SkinData.ItemShowType.HasGet:
                    glbMgr.dataMgr.CurrentSkinIndex = itemIndex;
                    this.ChooseShow();
                    this.ShowTips();
                    break;
                case SkinData.ItemShowType.NoGet:
                    this.ShowTips();
                    break;
                case SkinData.ItemShowType.NoSale:
                    
                    break;
                default:
                    break;
            }
            RefreshState();
        }

        /// <summary>
        /// The panel is shared by all cells. Activating it first lets its OnEnable fetch the global
        /// manager that Init reads, and Init then replaces whatever the previous cell set.
        /// </summary>
        private void ShowTips() {
            tipsObj.SetActive(true);
            tipsObj.GetComponent<SkinTipsUI>().Init(itemIndex);
        }


    }
}
