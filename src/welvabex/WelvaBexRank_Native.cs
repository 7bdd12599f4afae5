/*
 * Declares P/Invoke entry points for game rankings, each keyed by a mode_id string. They include
 * update and submit calls that return an int, reads that fill a caller-supplied buffer, and
 * per-mode goods counts addressed by an int goodsId.
 */
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace welvabex
{
    class WelvaBexRank_native
    {
        /// <summary>
        /// The three Sync calls return their int result directly to the caller, with no callback.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_updateRankInfoSync")]
        internal static extern int Welvabex_GameRank_updateRankInfoSync(string mode_id, string rank_mode);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_submitUserInfoSync")]
        internal static extern int Welvabex_GameRank_submitUserInfoSync(string mode_id, string userInfoStr);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_submitRankScoreSync")]
        internal static extern int Welvabex_GameRank_submitRankScoreSync(string mode_id, string score);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_setDefaultUserInfo")]
        internal static extern void Welvabex_GameRank_setDefaultUserInfo(string mode_id, string userInfoStr);
        /// <summary>
        /// Like the ad parameter read, these calls fill the caller's StringBuilder, and
        /// paramBufferSize gives its capacity in characters.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_getSelfInfo")]
        internal static extern void Welvabex_GameRank_getSelfInfo(string mode_id, StringBuilder paramBuffer, int paramBufferSize);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_getRankInfo")]
        internal static extern void Welvabex_GameRank_getRankInfo(string mode_id, string rank_mode, StringBuilder paramBuffer, int paramBufferSize);
        /// <summary>
        /// Returns the rank id as an int rather than writing it to a buffer.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_getSelfRankId")]
        internal static extern int Welvabex_GameRank_getSelfRankId(string mode_id, string rank_mode);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_getSelfRankScore")]
        internal static extern void Welvabex_GameRank_getSelfRankScore(string mode_id, string rank_mode, StringBuilder paramBuffer, int paramBufferSize);
        /// <summary>
        /// The goods calls take an int goodsId and a count, and getSelfGoods, addSelfGoods and
        /// useSelfGoods also pass defNum.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_setDefaultGoodsNum")]
        internal static extern void Welvabex_GameRank_setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_getSelfGoods")]
        internal static extern int Welvabex_GameRank_getSelfGoods(string mode_id, int goodsId, int defNum);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_setSelfGoods")]
        internal static extern void Welvabex_GameRank_setSelfGoods(string mode_id, int goodsId, int goodsNum);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_addSelfGoods")]
        internal static extern void Welvabex_GameRank_addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);
        /// <summary>
        /// useSelfGoods returns a bool, which is marshaled as a default 4-byte BOOL.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_GameRank_useSelfGoods")]
        internal static extern bool Welvabex_GameRank_useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);
    }
}
