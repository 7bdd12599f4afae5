using UnityEngine;
using System.Collections.Generic;

namespace welvabex
{
    public class WelvaBexRank
    {

        /// <summary>
        /// This count is the fallback getSelfGoods returns until "selfGoods" has been saved once.
        /// </summary>
        public static int defaultGoodsNum = 0;
        public static GameUserInfo defaultUserInfo = null;

        /// <summary>
        /// 排行榜更新回调
        /// </summary>
        public delegate void UpdateRankInfoCallback(int retcode);

        public static void updateRankInfo(string mode_id, string rank_mode, UpdateRankInfoCallback callback)
        {
            // The callback runs before the method returns, always with -1.
            if (callback != null)
                callback.Invoke(-1);
        }
        
        public static void submitRankScore(string mode_id, string score, SubmitRankScoreCallback callback)
        {
            if (callback != null)
                callback.Invoke(-1);
        }

        /// <summary>
        /// 获取排名信息
        /// </summary>
        public static List<GameRankUserInfo> getRankInfo(string mode_id, string rank_mode)
        {
            // Always null, so callers must not iterate the result without a check.
            return null;
        }

        /// <summary>
        /// 获取玩家排名 int id
        /// </summary>
        public static int getSelfRankId(string mode_id, string rank_mode)
        {

            return -1;
        }

        /// <summary>
        /// 获取玩家排名 string score
        /// </summary>
        public static string getSelfRankScore(string mode_id, string rank_mode)
        {

            // Returns the fixed score "12" whatever the mode and rank.
            return "12";
        }

        /// <summary>
        /// 设置默认userinfo
        /// </summary>
        public static void setDefaultUserInfo(string mode_id, GameUserInfo userInfo)
        {
            // Stored in memory only and shared across all mode IDs; it is lost when the app
            // restarts.
            defaultUserInfo = userInfo;
        }

        /// <summary>
        /// 获取玩家userinfo
        /// </summary>
        /// <returns></returns>
        public static GameUserInfo getSelfInfo(string mode_id)
        {
            return defaultUserInfo;
        }

        /// <summary>
        /// 玩家userinfo回调
        /// </summary>
        public delegate void SubmitUserInfoCallback(int retcode);

        /// <summary>
        /// 玩家排名回调
        /// </summary>
        public delegate void SubmitRankScoreCallback(int retcode);

        public static void submitUserInfo(string mode_id, GameUserInfo userInfo, SubmitUserInfoCallback callback)
        {
            if (callback != null)
                callback.Invoke(-1);
        }
        #region 用户金币

        public static void setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum)
        {
            // goodsId is ignored, so the last call sets the fallback for every item.
            defaultGoodsNum = goodsNum;
        }

        /// <summary>
        /// 获取玩家用户数量
        /// </summary>
        /// <param name="mode_id"></param>
        /// <param name="goodsId"></param>
        public static int getSelfGoods(string mode_id, int goodsId, int defNum = 0)
        {
            // One PlayerPrefs key serves every goodsId and mode_id, and defNum is not used.
            return PlayerPrefs.GetInt("selfGoods", defaultGoodsNum);
        }

        /// <summary>
        /// 设置玩家用户数量 覆盖
        /// </summary>
        /// <param name="mode_id"></param>
        /// <param name="goodsId"></param>
        /// <param name="goodsNum"></param>
        public static void setSelfGoods(string mode_id, int goodsId, int goodsNum)
        {
            PlayerPrefs.SetInt("selfGoods", goodsNum);
            // Save writes PlayerPrefs to disk at once instead of waiting for a normal shutdown.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 更新用户道具
        /// </summary>
        /// <param name="mode_id"></param>
        /// <param name="goodsId"></param>
        /// <param name="goodsNum"></param>
        public static void addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum = 0)
        {
            // A stored 5 plus 3 saves 8; a negative goodsNum lowers the count with no floor check.
            setSelfGoods(mode_id, goodsId, getSelfGoods(mode_id, goodsId, 0) + goodsNum);
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        /// <param name="mode_id"></param>
        /// <param name="goodsId"></param>
        /// <param name="goodsNum"></param>
        /// <returns></returns>
        public static bool useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum = 0)
        {

            int num = getSelfGoods(mode_id, goodsId, 0);
            // A stored 5 with a request of 7 returns false and leaves 5; a request of 5 saves 0
            // and returns true.
            if (num < goodsNum)
            {
                return false;
            }
            setSelfGoods(mode_id, goodsId, num - goodsNum);
            return true;
        }
        #endregion
    }
}
