/*
 * Builds the weekly leaderboard panel each time it is enabled. OnEnable loads the sprites once,
 * spawns pooled RankListItem rows under rankList from DataManager.WeekRankInfo, and fills the
 * separate player row from DataManager.UserInfo and the self rank lookup. When there are fewer
 * than minListItemNum rows, blank rows are added so the alternating stripes continue, and the
 * content height is set to the row count times the prefab height so the scroll view fits.
 * OnDisable returns the spawned rows to the "UIObjects" pool. While the panel is shown, the fail
 * screen's close button is turned off if that screen is active.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Tools;

namespace EvriDor.Modules {
    public class RankUI : MonoBehaviour {
        [Header("Reference")]
        [Tooltip("Transform content in ScrollRect.")]
        public Transform rankList;
        [Tooltip("The GameObject with RankListItem on it.")]
        public GameObject userRankWindow;
        [Tooltip("Script of FailUI, for disabling close button.")]
        public UI.FailUI failUiScript;

        /// <summary>
        /// Both managers are resolved in Awake, which Unity runs before OnEnable on the same
        /// object, so they are ready when the list is built.
        /// </summary>
        private ResourcesManager resManager;
        private DataManager dataManager;

        private RankListItem playerRankScript;

        [HideInInspector]
        public int listItemNum = 20;
        [HideInInspector]
        public int minListItemNum = 6;
        /// <summary>
        /// Only slot 0 is read below, as the stripe background for even rows.
        /// </summary>
        private Sprite[] rankListItemBgs = new Sprite[2];
        /// <summary>
        /// Indexed by rank id minus one, so rank 1 shows list_crown1 and rank 3 shows list_crown3.
        /// </summary>
        private Sprite[] crownIcons = new Sprite[3];
        /// <summary>
        /// Index 0 holds the male default sprite and index 1 the female one. Each head_id string is
        /// parsed into an index here.
        /// </summary>
        private Sprite[] defaultAvatars = new Sprite[2];

        private string uiPoolName = "UIObjects";

        private List<GameObject> listItems;
        private GameObject listItemPrefab;

        /// <summary>
        /// Keeps sprite loading to the first enable only. The prefab, the row list and the player
        /// row script are still fetched on every enable.
        /// </summary>
        private bool isResLoaded = false;

        private void Awake() {
            resManager = WSingleton<ResourcesManager>.Instance;
            dataManager = WSingleton<DataManager>.Instance;
        }

        /// <summary>
        /// The order matters because LoadResources creates listItems and sets listItemPrefab, and
        /// InitializeListItems uses both.
        /// </summary>
        private void OnEnable() {
            LoadResources();
            InitializeListItems();
            InitializePlayerRank();
            if (failUiScript.gameObject.activeInHierarchy) {
                failUiScript.EnableCloseBtn(false);
            }
        }

        /// <summary>
        /// Load resources.
        /// </summary>
        void LoadResources() {
            if (!isResLoaded) {
                for (int i = 0; i < rankListItemBgs.Length; i++) {
                    rankListItemBgs[i] = resManager.CreateSpriteObj("list_case1");
                }
                for (int i = 0; i < crownIcons.Length; i++) {
                    crownIcons[i] = resManager.CreateSpriteObj("list_crown" + (i + 1));
                }
                defaultAvatars[0] = resManager.CreateSpriteObj("set_male");
                defaultAvatars[1] = resManager.CreateSpriteObj("set_female");
            }

            listItemPrefab = PathologicalGames.PoolManager.Pools[uiPoolName].prefabs["RankListItem"].gameObject;
            // A new list is made on each enable, since OnDisable has already sent the previous
            // rows back to the pool.
            listItems = new List<GameObject>();
            playerRankScript = userRankWindow.GetComponent<RankListItem>();
            isResLoaded = true;
        }

        void InitializeListItems() {
            listItems.Clear();
            List<welvabex.GameRankUserInfo> listInfo = dataManager.WeekRankInfo;

            // With no rank data, six blank rows are shown with the dark stripe first, the content
            // is resized, and the method returns early.
            if (listInfo == null) {
                // Spawn 6 empty list item prefabs.
                FillEmptyRankList(minListItemNum, true);
                float itemHeight = listItemPrefab.GetComponent<RectTransform>().rect.height;
                rankList.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, listItems.Count * itemHeight);
                Debug.LogWarning("No week rank infos from BackEnd! Won't show actual rank info.");
                return;
            }

            for (int i = 0; i < listInfo.Count; i++) {
                GameObject itemObj = PathologicalGames.PoolManager.Pools[uiPoolName].Spawn(listItemPrefab).gameObject;
                // SetParent keeps world placement by default, so local rotation and scale are
                // reset afterwards to make pooled rows sit upright at unit size in the layout.
                itemObj.transform.SetParent(rankList);
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                itemObj.name = "RankItem" + i;
                RankListItem listScript = itemObj.GetComponent<RankListItem>();
                // Even rows get the stripe sprite and odd rows a clear box, which gives
                // alternating backgrounds.
                if (i % 2 == 0) {
                    listScript.SetBoxImage(rankListItemBgs[0]);
                } else {
                    listScript.SetBoxImage(null);
                }
                int idx = listInfo[i].rank_id;
                // Ranks above 3 show the number as text. Ranks 1 to 3 show a crown instead, so
                // rank 2 uses crownIcons[1].
                if (idx > 3) {
                    listScript.SetNumRank(idx.ToString());
                    listScript.EnableNumRank(true);
                    listScript.EnableCrownRank(false);
                } else {
                    listScript.SetCrownRank(crownIcons[idx - 1]);
                    listScript.EnableNumRank(false);
                    listScript.EnableCrownRank(true);
                }
                Debug.Log("UserName: " + listInfo[i].user_name + " head_id: " + listInfo[i].head_id);
                // A head_id that is not a number makes the parse throw. The empty catch then keeps
                // 0, so the male default avatar is shown. The value "1" selects the female avatar.
                int avatarIdx = 0;
                try {
                    avatarIdx = int.Parse(listInfo[i].head_id);
                } catch { }
                listScript.SetUserAvatar(defaultAvatars[avatarIdx]);
                listScript.SetUserName(listInfo[i].user_name);
                listScript.SetScore(listInfo[i].score);

                listItems.Add(itemObj);
            }

            // The first blank row takes index listInfo.Count, so the stripe pattern continues.
            // With 3 entries, rows 0 and 2 are dark and row 1 is clear, so the blank rows start
            // clear (isDarkBgFirst false).
            if (listInfo.Count < minListItemNum) {
                if (listInfo.Count % 2 == 0) {
                    FillEmptyRankList(minListItemNum - listInfo.Count, true);
                } else {
                    FillEmptyRankList(minListItemNum - listInfo.Count, false);
                }
            }

            // The height is the row count times one prefab height. For example, 6 rows of 120
            // units give 720.
            float itemH = listItemPrefab.GetComponent<RectTransform>().rect.height;
            rankList.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, listItems.Count * itemH);

        }

        /// <summary>
        /// Fill up list with empty list item prefabs, if the rank datas are not enough for 6 datas at least.
        /// </summary>
        /// <param name="length">Number that need to be filled.</param>
        /// <param name="isDarkBgFirst">Flag of the boxImage's starting colour.</param>
        private void FillEmptyRankList(int length, bool isDarkBgFirst) {
            // Row i gets the stripe sprite when i is even and isDarkBgFirst is true, or when i is
            // odd and it is false. All other rows get a clear box.
            for (int i = 0; i < length; i++) {
                GameObject itemObj = PathologicalGames.PoolManager.Pools[uiPoolName].Spawn(listItemPrefab).gameObject;
                itemObj.transform.SetParent(rankList);
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                itemObj.name = "RankItem_Empty" + i;
                RankListItem listScript = itemObj.GetComponent<RankListItem>();
                if (i % 2 == 0) {
                    if (isDarkBgFirst) {
                        listScript.SetBoxImage(rankListItemBgs[0]);
                    } else {
                        listScript.SetBoxImage(null);
                    }
                } else {
                    if (isDarkBgFirst) {
                        listScript.SetBoxImage(null);
                    } else {
                        listScript.SetBoxImage(rankListItemBgs[0]);
                    }
                }

                // Hides the crown, number, avatar frame, name and score, so only the background
                // shows on blank rows.
                listScript.DisableAllInfo();

                listItems.Add(itemObj);
            }
        }

        void InitializePlayerRank() {
            welvabex.GameUserInfo playerInfo = dataManager.UserInfo;
            if (playerInfo == null) {
                Debug.Log("Can't find userInfo!");
            }

            // The rank text is set before the null check on playerInfo, so it updates even without
            // user info. A result of -1 shows the fixed not-ranked label.
            int myRank = welvabex.WelvaBexRank.getSelfRankId(Tools.Tools.mode_id, "week");
            if (myRank != -1) {
                playerRankScript.SetNumRank(myRank.ToString());
            } else {
                playerRankScript.SetNumRank("未上榜");
            }

            if (playerInfo == null) {
                return;
            }

            Debug.Log("This UserName: " + playerInfo.user_name + " This head_id: " + playerInfo.head_id);
            // Uses the same fallback as the list rows: a head_id that is not a number gives index
            // 0, the male avatar.
            int avatarInt = 0;
            try {
                avatarInt = int.Parse(playerInfo.head_id);
            } catch { }
            playerRankScript.SetUserAvatar(defaultAvatars[avatarInt]);
            playerRankScript.SetUserName(playerInfo.user_name);
            playerRankScript.SetScore(playerInfo.score_week);
        }

        private void OnDisable() {
            // If the first row is null, the whole despawn loop is skipped.
            if (listItems.Count > 0 && listItems[0] != null) {
                for (int i = 0; i < listItems.Count; i++) {
                    if (listItems[i] != null) {
                        PathologicalGames.PoolManager.Pools[uiPoolName].Despawn(listItems[i].transform);
                    }
                }
            }

            // Turns the fail screen's close button back on, the one OnEnable turned off.
            if (failUiScript.gameObject.activeInHierarchy) {
                failUiScript.EnableCloseBtn(true);
            }
        }

    }
} // namespace EvriDor.Modules 
