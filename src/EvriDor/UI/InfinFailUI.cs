/*
 * Runs the infinite-mode end screen. On every enable it refreshes the share button, rebuilds up to
 * three weekly ranking entries, and submits the displayed score to the ranking service. Entries
 * are cloned from iconItem under iconList, filled by EndIconUI.InitData, and kept in the
 * three-slot items array so the next enable can destroy them before rebuilding. When the submit
 * callback returns code 0, it stores the user's name (if non-empty) and sex in PlayerPrefs; codes
 * -1 and 1 are only logged. Start wires the replay, share and full-ranking buttons once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using welvabex;
using EvriDor.Tools;

namespace EvriDor.UI
{
    public class InfinFailUI : MonoBehaviour
    {
        public Text scoreTxt;
        public GameObject iconList;
        public GameObject iconItem;
		public Button replayBtn;
		public Button shareBtn;
		public Button showAllRankBtn;
		GlobalManager glbMgr;
		/// <summary>
		/// The three slots match the cap of three entries in InitRankData.
		/// </summary>
		private GameObject[] items = new GameObject[3];

		private void OnEnable()
		{
			if (glbMgr == null)
			{
				glbMgr = GlobalManager.Instance;
			}

            InitData();
            InitRankData();
            SetUserScore();
        }
		// Use this for initialization
		void Start () {
			// Replay restarts through the game controller, and the full-ranking button only
			// activates the ranking UI object.
			replayBtn.onClick.AddListener(() => { glbMgr.gameCtrl.OnRestartGame(); });
			shareBtn.onClick.AddListener(OnShareBtnClicked);
			showAllRankBtn.onClick.AddListener(OpenAllRank);
		}

        private void OpenAllRank()
        {
			glbMgr.resMgr.rankUIGO.SetActive(true);
        }

        private void InitData()
        {
 			shareBtn.gameObject.SetActive(LyShare.isEnableShare() && LyShare.isSupportShare());
		}
		private void OnShareBtnClicked()
		{
			LyAnalytics.eventNum("share_start");
			LyShare.quickShare(delegate (ShareResponse shareResponse)
			{
				switch (shareResponse.shareResult)
				{
					case ShareResult.Success:
						// Success, failure and cancel each show a fixed toast, other results show
						// the response's reason, and only success records "share_suces".
						LyGames.showToast("�����ɹ�");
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

        private void InitRankData()
        {
            if (items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    // The entries from the previous showing are destroyed before the list is
                    // rebuilt, so repeated enables do not pile up copies.
                    Destroy(items[i]);
                }
            }

            List<GameRankUserInfo> rankList = glbMgr.dataMgr.WeekRankInfo;
            // When the week ranking is null or empty, the method returns with no entries, and the
            // old ones are already destroyed by this point.
            if (rankList == null)
            {
                Debug.Log("WeekRank is null!");
                return;
            }

            GameRankUserInfo user;
            int size = rankList.Count;
            if (size <= 0) return;
            // For example, 5 ranked users produce 3 entries, and 2 users produce 2.
            if (size > 3) size = 3;

            for (int i = 0; i < size; i++)
            {
                user = rankList[i];
                GameObject iconPannel = Instantiate(iconItem, iconList.transform);
                
                // The scale is set to one after parenting under iconList.
                iconPannel.transform.localScale = Vector3.one;
                iconPannel.GetComponent<EndIconUI>().InitData(user);
                items[i] = iconPannel;
            }
        }

        private void SetUserScore()
        {

            // Submits the text scoreTxt currently displays, a string rather than a number, under
            // Tools.Tools.mode_id. The callback runs when the service answers.
            welvabex.WelvaBexRank.submitRankScore(Tools.Tools.mode_id, scoreTxt.text, retcode => {

                if (retcode == 0)
                {
                    GameUserInfo gameUserInfo = glbMgr.dataMgr.UserInfo;

                    // An empty name is not saved, so any previously stored "SET_NAME" value is
                    // kept.
                    if (!string.IsNullOrEmpty(gameUserInfo.user_name))
                    {
                        PlayerPrefs.SetString("SET_NAME", gameUserInfo.user_name);
                    }
                    PlayerPrefs.SetInt("SET_SEX", gameUserInfo.sex);
                }
                else if (retcode == -1)
                {
                    Debug.Log("NETWORK ERROR!!!");
                }
                else if (retcode == 1)
                {
                    Debug.Log("SUBMIT RANK SCORE ERROR!!!");
                }
            });
        }
	}
}
