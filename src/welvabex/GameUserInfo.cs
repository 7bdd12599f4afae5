/*
 * Player and leaderboard records converted to and from LyParam text. GameUserInfo.toString writes
 * the ID, cleaned name, sex and head ID. fromString reads those fields plus scores and an
 * item-count array. GameRankUserInfo.listFromString turns a "ranInfo" array into rank entries.
 */
using System.Collections.Generic;

namespace welvabex
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public class GameUserInfo
    {
        public string user_id;
        public string user_name;
        public int sex;
        public string head_id;
        public string score;
        public string score_week;
        /// <summary>
        /// Maps item ID to count; it starts non-null, so fromString can add to it directly.
        /// </summary>
        public Dictionary<int, int> goodses = new Dictionary<int, int>();

        internal string toString()
        {
            // Commas, square brackets and ampersands are removed from the name, so "A,[B]&C"
            // becomes "ABC". A null user_name throws here.
            string name = user_name.Replace(",", string.Empty);
            name = name.Replace("[", string.Empty);
            name = name.Replace("]", string.Empty);
            name = name.Replace("&", string.Empty);
            LyParam param = new LyParam();
            param.setString("user_id", user_id);
            param.setString("user_name", name);
            param.setInt("sex", sex);
            param.setString("head_id", head_id);
            // The scores and goodses are not written, although fromString reads them back.
            return param.toString();
        }

        internal static GameUserInfo fromString(string userInfoStr)
        {
            // Empty text returns null and null text throws; only non-empty text is parsed.
            if (userInfoStr.Length > 0)
            {
                GameUserInfo userInfo = new GameUserInfo();
                LyParam param = new LyParam(userInfoStr);
                userInfo.user_id = param.getString("user_id");
                userInfo.user_name = param.getString("user_name");
                userInfo.sex = param.getInt("sex", 0);
                userInfo.head_id = param.getString("head_id");
                userInfo.score = param.getString("score");
                userInfo.score_week = param.getString("score_week");
                List<LyParam> goodsList = param.getArrayLyParam("goodses");
                foreach (LyParam goods in goodsList)
                {
                    int goodsId = goods.getInt("id", 0);
                    int goodsNum = goods.getInt("num", 0);
                    // Add throws on a repeated ID, and items without an "id" all fall back to 0,
                    // so two such items also throw.
                    userInfo.goodses.Add(goodsId, goodsNum);
                }
                return userInfo;
            }
            return null;
        }
    }

    /// <summary>
    /// 排行榜玩家信息
    /// </summary>
    public class GameRankUserInfo
    {
        public int rank_id;
        public string user_id;
        public string user_name;
        public string head_id;
        public string score;

        internal static List<GameRankUserInfo> listFromString(string rankUserInfoStr)
        {
            if (rankUserInfoStr.Length > 0)
            {
                LyParam param = new LyParam(rankUserInfoStr);
                // The array is read under the key "ranInfo".
                List<LyParam> rankList = param.getArrayLyParam("ranInfo");
                // An empty rank array also gives null, so callers must check for null rather than
                // for an empty list.
                if (rankList.Count > 0)
                {
                    List<GameRankUserInfo> list = new List<GameRankUserInfo>();
                    foreach (LyParam item in rankList)
                    {
                        GameRankUserInfo info = new GameRankUserInfo();
                        // A missing rank_id becomes 0.
                        info.rank_id = item.getInt("rank_id", 0);
                        info.user_id = item.getString("user_id");
                        info.user_name = item.getString("user_name");
                        info.head_id = item.getString("head_id");
                        info.score = item.getString("score");
                        list.Add(info);
                    }
                    return list;
                }
            }
            return null;
        }
    }
}
