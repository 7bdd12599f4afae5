/*
 * Settings panel for player name, sex, and music and sound volume. On each enable it fills the
 * form from DataManager.UserInfo when that is present, otherwise from PlayerPrefs, creating and
 * saving a guest name and a default sex on first use. Confirming rejects names flagged by
 * isBadWord and submits the name and sex. On success it reads the user info back and, when that
 * returns info, saves it and the slider values to PlayerPrefs, broadcasts the volumes through
 * MsgDispatcher and caches the info in DataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.UI {
    public class SettingUI : MonoBehaviour, IMsgSender {
        [Header("Reference")]
        public Button closeBtn;
        public Button confirmBtn;
        public Button maleSelect;
        public Button femaleSelect;
        public Image icon;
        public Slider musicSld;
        public Slider soundSld;
        public InputField nameInput;

        GlobalManager glbMgr;

        welvabex.GameUserInfo userInfo;
        /// <summary>
        /// 0 means male and 1 female. ChooseMale and ChooseFemale write it, and it is submitted as
        /// both sex and head_id.
        /// </summary>
        int curSex;

        void OnEnable() {
            if (glbMgr == null) {
                glbMgr = WSingleton<GlobalManager>.Instance;
            }
            InitData();
        }

        void Start() {
            // Listeners are added once in Start, while the form data is reloaded on every enable.
            closeBtn.onClick.AddListener(() => {
                this.gameObject.SetActive(false);
            });

            maleSelect.onClick.AddListener(() => {
                OnSexClicked(SexType.Male);
            });

            femaleSelect.onClick.AddListener(() => {
                OnSexClicked(SexType.Female);
            });

            confirmBtn.onClick.AddListener(OnConfirmClicked);
        }

        private void InitData() {
            userInfo = glbMgr.dataMgr.UserInfo;
            if (userInfo == null) {
                if (PlayerPrefs.HasKey("SET_NAME")) {
                    nameInput.text = PlayerPrefs.GetString("SET_NAME");

                } else {
                    // The int overload of Random.Range excludes its upper bound, so guest suffixes
                    // run from 1000 to 9998.
                    nameInput.text = "游客" + Random.Range(1000, 9999);
                    PlayerPrefs.SetString("SET_NAME", nameInput.text);
                }
                // A missing key reads as 0, so the first use picks male. Any value other than 1
                // also falls back to male, and the resulting value is written back.
                switch (PlayerPrefs.GetInt("SET_SEX")) {
                    case 0:
                        ChooseMale();
                        break;
                    case 1:
                        ChooseFemale();
                        break;
                    default:
                        ChooseMale();
                        break;
                }
                PlayerPrefs.SetInt("SET_SEX", curSex);
            } else {
                nameInput.text = userInfo.user_name;
                // Server sex values other than 0 and 1 fall back to male, the same as the
                // PlayerPrefs path.
                switch (userInfo.sex) {
                    case 0:
                        ChooseMale();
                        break;
                    case 1:
                        ChooseFemale();
                        break;
                    default:
                        ChooseMale();
                        break;
                }
            }

            // Music tops out at 0.8 and sound at 1.0. The slider clamps the music default of 1.0
            // down to 0.8.
            musicSld.maxValue = 0.8f;
            soundSld.maxValue = 1.0f;

            if (PlayerPrefs.HasKey("SET_MUSIC")) {
                musicSld.value = PlayerPrefs.GetFloat("SET_MUSIC");
            } else {
                musicSld.value = 1.0f;
            }
            if (PlayerPrefs.HasKey("SET_SOUND")) {
                soundSld.value = PlayerPrefs.GetFloat("SET_SOUND");
            } else {
                soundSld.value = 1.0f;
            }
        }

        private void OnSexClicked(SexType type) {
            switch (type) {
                case SexType.Male:
                    ChooseMale();
                    break;
                case SexType.Female:
                    ChooseFemale();
                    break;
                default:
                    break;
            }
        }

        private void ChooseFemale() {
            // The selected button shows the dot sprite and the other the plain background. The
            // icon shows the matching default avatar.
            maleSelect.GetComponent<Image>().sprite = glbMgr.resMgr.CreateSpriteObj("set_sex_background");
            femaleSelect.GetComponent<Image>().sprite = glbMgr.resMgr.CreateSpriteObj("set_sound_dot");
            icon.sprite = glbMgr.resMgr.CreateSpriteObj("set_female");
            curSex = 1;
        }

        private void ChooseMale() {
            maleSelect.GetComponent<Image>().sprite = glbMgr.resMgr.CreateSpriteObj("set_sound_dot");
            femaleSelect.GetComponent<Image>().sprite = glbMgr.resMgr.CreateSpriteObj("set_sex_background");
            icon.sprite = glbMgr.resMgr.CreateSpriteObj("set_male");
            curSex = 0;
        }

        private void OnConfirmClicked() {
            if (welvabex.LyGames.isBadWord(nameInput.text) == true) {
                welvabex.LyGames.showToast("请勿输入非法字符");
                return;
            }
            welvabex.GameUserInfo info = new welvabex.GameUserInfo();
            info.user_name = nameInput.text;
            info.sex = curSex;
            // head_id is the sex written as "0" or "1", which matches the defaultAvatars index
            // that RankUI parses.
            info.head_id = curSex + "";
            welvabex.WelvaBexRank.submitUserInfo(Tools.Tools.mode_id, info, (retcode) => {
                if (retcode == 0) {
                    //query and save UserInfo if all alright.
                    welvabex.GameUserInfo selfInfo = welvabex.WelvaBexRank.getSelfInfo(Tools.Tools.mode_id);
                    if (selfInfo != null) {
                        // An empty returned name is not saved, so the earlier saved name is kept.
                        if (!string.IsNullOrEmpty(selfInfo.user_name)) {
                            PlayerPrefs.SetString("SET_NAME", selfInfo.user_name);
                        }
                        PlayerPrefs.SetInt("SET_SEX", selfInfo.sex);
                        // Volume sliders are saved only on this success path. Closing without
                        // confirming keeps the earlier saved volumes.
                        PlayerPrefs.SetFloat("SET_MUSIC", musicSld.value);
                        PlayerPrefs.SetFloat("SET_SOUND", soundSld.value);

                        //broadcast message of music and sound.
                        MsgDispatcher.SendLogicMsg(this, "EVENTNAME_SET_BGM", musicSld.value);
                        MsgDispatcher.SendLogicMsg(this, "EVENTNAME_SET_SOUND", soundSld.value);

                        glbMgr.dataMgr.UserInfo = selfInfo;
                    }
                } else {
                    welvabex.LyGames.showToast("更新用户信息失败，请检查网络");
                }
                // Closes the panel after the callback, on success and on failure alike.
                this.gameObject.SetActive(false);
            });
        }

        private enum SexType {
            Male,
            Female
        }
    }
} // namespace EvriDor.UI 
