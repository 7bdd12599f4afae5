using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules {
    public class RankListItem : MonoBehaviour {
        /// <summary>
        /// Image component of boxImage.
        /// </summary>
        public Image boxImage;
        /// <summary>
        /// Image component of RankNumber.
        /// </summary>
        public Image crownRank;
        /// <summary>
        /// Text component of RankNumber.
        /// </summary>
        public Text numRank;
        /// <summary>
        /// UserAvatar image.
        /// </summary>
        public Image avatar;
        /// <summary>
        /// Image component of UserAvatar's frame.
        /// </summary>
        public Image avatarFrame;
        /// <summary>
        /// Text component of UserName.
        /// </summary>
        public Text userName;
        /// <summary>
        /// Text component of UserScore.
        /// </summary>
        public Text userScore;

        /// <summary>
        /// Set boxImage.
        /// </summary>
        /// <param name="image">sprite image.</param>
        public void SetBoxImage(Sprite image) {
            boxImage.sprite = image;
            boxImage.color = Color.white;
            if (image == null) {
                boxImage.color = Color.clear;
            }
        }

        /// <summary>
        /// Set CrownRank image.
        /// </summary>
        /// <param name="crownSprite">crown image.</param>
        public void SetCrownRank(Sprite crownSprite) {
            crownRank.sprite = crownSprite;
        }

        /// <summary>
        /// Enable/disable CrownRank.
        /// </summary>
        /// <param name="enable">bool value.</param>
        public void EnableCrownRank(bool enable) {
            crownRank.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Set number rank.
        /// </summary>
        /// <param name="rankNum">rank string.</param>
        public void SetNumRank(string rankNum) {
            numRank.text = rankNum;
        }

        /// <summary>
        /// Enable/Disable NumRank.
        /// </summary>
        /// <param name="enable">bool value</param>
        public void EnableNumRank(bool enable) {
            numRank.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Set user cute avatar.
        /// </summary>
        /// <param name="avatarSprite">cute avatar sprite.</param>
        public void SetUserAvatar(Sprite avatarSprite) {
            avatar.sprite = avatarSprite;
            avatarFrame.gameObject.SetActive(true);
        }

        /// <summary>
        /// Set user name.
        /// </summary>
        /// <param name="name">user name.</param>
        public void SetUserName(string name) {
            userName.text = name;
            userName.gameObject.SetActive(true);
        }

        /// <summary>
        /// Set user score.
        /// </summary>
        /// <param name="score">user score.</param>
        public void SetScore(string score) {
            userScore.text = score;
            userScore.gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivate all components.
        /// </summary>
        public void DisableAllInfo() {
            crownRank.gameObject.SetActive(false);
            numRank.gameObject.SetActive(false);
            avatarFrame.gameObject.SetActive(false);
            userName.gameObject.SetActive(false);
            userScore.gameObject.SetActive(false);
        }
    }
} // namespace EvriDor.Modules 
