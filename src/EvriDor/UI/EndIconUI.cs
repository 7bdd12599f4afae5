/*
 * Fills one ranking entry from a GameRankUserInfo. It copies the name and score text, turns
 * rank_id into text, and loads an avatar sprite through the resource manager based on head_id.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;
using welvabex;

namespace EvriDor.UI
{
    public class EndIconUI : MonoBehaviour
    {
        public Image icon;
        public Text username;
        public Text score;
        public Text rank;

        public void InitData(GameRankUserInfo userInfo)
        {
            username.text = userInfo.user_name;
            score.text = userInfo.score;
            rank.text = "" + userInfo.rank_id;

            // A head_id of "1" selects the female sprite. "0" and every other value, including
            // null (a null string falls to default), select the male sprite.
            switch (userInfo.head_id)
            {
                case "0":
                    icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_male");
                    break;
                case "1":
                    icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_female");
                    break;
                default:
                    icon.sprite = GlobalManager.Instance.resMgr.CreateSpriteObj("set_male");
                    break;
            }
        }
    }
}
