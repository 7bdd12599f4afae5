/*
 * Popup describing one skin. Init is called by a clicked SkinItem: it reads that item's state from
 * the skin grid to show or hide the owned marker, then fills the icon and the condition text from
 * SkinData arrays using the same index. The close button only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.UI {
    public class SkinTipsUI : MonoBehaviour {
        public Text descText;
        public Button closeBtn;
        public RawImage hasGet;
        public RawImage icon;

        private GlobalManager glbMgr = null;
        private bool hasGetSkin = false;
        private int curIndex;

        private SkinData.ItemShowType curItemType;

        private void OnEnable() {
            if (glbMgr == null) {
                glbMgr = WSingleton<GlobalManager>.Instance;
            }
        }

        // Use this for initialization
        void Start() {
            closeBtn.onClick.AddListener(delegate () {
                gameObject.SetActive(false);
            });
        }

        public void Init(int idx) {
            curIndex = idx;
            // Looks the item up through the grid held by the resources manager. The grid must
            // already be built and the index must lie within its items array.
            curItemType = glbMgr.resMgr.skinUIGO.GetComponent<SkinUI>().items[curIndex].GetComponent<SkinItem>().curType;
            hasGetSkin = curItemType == SkinData.ItemShowType.HasGet;
            hasGet.gameObject.SetActive(hasGetSkin);
            SetIcon();
            SetDescText();
        }

        private void SetIcon() {
            icon.texture = glbMgr.resMgr.CreateTextureObj("choose_skin_" + SkinData.skinName[curIndex]);
        }

        private void SetDescText() {
            // The text comes from conditionsChn and the icon from skinName, by the grid position;
            // both arrays must list skins in the same order.
            descText.text = SkinData.conditionsChn[curIndex];
        }
    }
}
