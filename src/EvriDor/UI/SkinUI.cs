/*
 * Builds the skin picker grid each time it is enabled. It spawns one pooled skinItem per slot,
 * names them item0, item1 and so on, and sizes the scrolling content. The first skinName.Length
 * slots then get a real skin and the rest get the unavailable look. Because a cell's state lives
 * in PlayerPrefs under its name, the name given here ties each slot to its saved flags. Disabling
 * the grid returns every cell to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.UI {
    public class SkinUI : MonoBehaviour {
        public GameObject[] items;
        public int itemNum = 0;

        private string uiPoolName = "UIObjects";
        private GameObject skinItemPrefab;

        public Transform dragBg;
        public Transform viewPort;

        public Slider skinSlider;
        public Text skinNum;

        public Button closeBtn;

        private int skinOpenLength;

        private GlobalManager glbMgr = null;

        /// <summary>
        /// The array and prefab are set up once, guarded by the manager check, but Init runs on
        /// every enable, so cells are spawned again and their states are rechecked.
        /// </summary>
        private void OnEnable() {
            if (glbMgr == null) {
                glbMgr = WSingleton<GlobalManager>.Instance;

                itemNum = SkinData.itemNum;
                items = new GameObject[itemNum];

                skinItemPrefab = PathologicalGames.PoolManager.Pools[uiPoolName].prefabs["skinItem"].gameObject;
            }

            Init();
        }

        // Use this for initialization
        void Start() {
            closeBtn.onClick.AddListener(delegate () {
                gameObject.SetActive(false);
            });
        }

        private void Init() {
            skinOpenLength = SkinData.skinName.Length;
            // Shows available skins over total slots, for example 6/12, and mirrors that ratio on
            // the slider.
            skinNum.text = string.Format("{0}/{1}", skinOpenLength, itemNum);

            skinSlider.maxValue = itemNum;
            skinSlider.value = skinOpenLength;
            InitItem();
        }

        private void InitItem() {
            for (int i = 0; i < itemNum; i++) {
                GameObject v_item = PathologicalGames.PoolManager.Pools[uiPoolName].Spawn(skinItemPrefab).gameObject;
                SkinItem v_skinItem = v_item.GetComponent<SkinItem>();
                v_skinItem.SetItemParent(dragBg);
                v_skinItem.itemIndex = i;
                v_item.name = "item" + i;
                items[i] = v_item;
            }
            // Assumes four cells per row, each row taking 80 plus 40 for every row beyond the
            // first three. Example: 12 items gives 3 rows and an offset of -(40*0 + 80*3) = -240.
            // Integer division drops a partial row.
            int v_rowNum = itemNum / 4;
            dragBg.GetComponent<RectTransform>().offsetMin = new Vector2(dragBg.GetComponent<RectTransform>().offsetMin.x, -(40 * (v_rowNum - 3) + 80 * v_rowNum));
            StartSetShow();
        }


        private void StartSetShow() {
            // SetShow first sets a locked default, SetIcon then overrides it from the unlock
            // condition, and RefreshState applies the result.
            for (int i = 0; i < skinOpenLength; i++) {
                items[i].GetComponent<SkinItem>().SetShow(SkinData.ItemShowType.NoGet);
                items[i].GetComponent<SkinItem>().SetIcon(SkinData.skinName[i]);
                items[i].GetComponent<SkinItem>().RefreshState();
            }
            // Slots past the named skins get the NoSale look. This expects itemNum to be at least
            // the number of skin names.
            for (int i = items.Length - 1; i >= skinOpenLength; i--) {
                items[i].GetComponent<SkinItem>().SetShow(SkinData.ItemShowType.NoSale);
                items[i].GetComponent<SkinItem>().RefreshState();
            }
        }

        private void OnDisable() {
            if (items.Length > 0) {
                for (int i = 0; i < items.Length; i++) {
                    // despawn the ui item
                    PathologicalGames.PoolManager.Pools[uiPoolName].Despawn(items[i].transform);
                }
            }

        }
        // refresh item show
        public void RefreshItemShow(int index) {
            // Only hides the tick object; the saved flags and the current skin index stay as they
            // are.
            items[index].GetComponent<SkinItem>().itemTick.SetActive(false);
        }

        
    }
}
