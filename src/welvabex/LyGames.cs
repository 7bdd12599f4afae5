/*
 * Static game-service API where most queries return false or an empty string, checkSignature
 * returns true, and most actions do nothing, so callers take the path where a feature is
 * unavailable. Only two calls do anything: setOnAwakenListener invokes its listener at once, and
 * showToast writes to the Unity log.
 */
using UnityEngine;
using welvabex;

//正式采用UTF-8编码方式,传输的所有数据都使用UTF-8编码

namespace welvabex
{
    public class LyGames
    {
        private static OnBecameForegroundListener s_onBecameForegroundListener = null;
        private static OnBecameBackgroundListener s_onBecameBackgroundListener;
        private static OnAwakenListener s_onAwakenListener;
        private static OpenExitGameCallback s_openExitGameCallback;
        private static OnJumpReturnCallback s_onJumpReturnCallback;
        private static OnJumpReturnCallback s_onOpenCommentReturnCallback;

        /// <summary>
        /// 设置进入前台监听
        /// </summary>
        /// <param name="onBecameForegroundListener"></param>
        public static void setOnBecameForegroundListener(OnBecameForegroundListener onBecameForegroundListener)
        {
        }

        /// <summary>
        /// 设置进入后台监听
        /// </summary>
        /// <param name="onBecameBackgroundListener"></param>
        public static void setOnBecameBackgroundListener(OnBecameBackgroundListener onBecameBackgroundListener)
        {
        }

        /// <summary>
        /// Calls the listener immediately, synchronously on the caller's thread, and does not keep
        /// it. A null listener is ignored.
        /// </summary>
        public static void setOnAwakenListener(OnAwakenListener onAwakenListener)
        {
            if (onAwakenListener != null)
            {
                onAwakenListener.Invoke();   
            }
        }

        /// <summary>
        /// Reports a passing signature check on every call.
        /// </summary>
        public static bool checkSignature()
        {
            return true;
        }

        public static void checkAppInstalled(string packageName)
        {
        }

        public static bool isMoreGame()
        {
            return false;
        }

        public static void openMoreGame()
        {
        }

        public static bool isExitGame()
        {
            return false;
        }

        public static void openExitGame(OpenExitGameCallback openExitGameCallback)
        {
        }

        public static bool isComment()
        {
            return false;
        }

        /// <summary>
        /// openComment and every jumpMarket overload return false without invoking the callback, so
        /// a caller waiting on that callback never receives a result.
        /// </summary>
        public static bool openComment(OnJumpReturnCallback onJumpReturnCallback)
        {
            return false;
        }

        public static bool checkJumpMarket()
        {
            return false;
        }

        public static bool checkJumpMarket(int jumpType)
        {
            return false;
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback)
        {
            return false;
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback, int jumpType)
        {
            return false;
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback, int jumpType, string packageName)
        {
            return false;
        }

        public static bool isWhShare()
        {
            return false;
        }

        public static string getWhShareIconPath()
        {
            return string.Empty;
        }

        public static bool openWhShare()
        {
            return false;
        }

        public static bool isBadWord(string text)
        {
            return false;
        }

        /// <summary>
        /// Returns the same fixed one-character id on every call.
        /// </summary>
        public static string getUserId()
        {
            return "l";
        }

        /// <summary>
        /// 显示Toast提示
        /// </summary>
        /// <param name="text"></param>
        public static void showToast(string text)
        {
            // The toast belongs to the device; here the text only goes to the Unity log.
            Debug.Log("Toast: " + text);
        }

        public static bool loginSuccess()
        {
            return false;
        }

        public static bool isHaveRank(string mode_id, string rank_mode)
        {
            return false;
        }

        public static string getUrlSDKButton(int index)
        {
            return string.Empty;
        }

        /// <summary>
        /// 促活推广数据
        /// </summary>
        public static PromotData dataProt = new PromotData();

        /// <summary>
        /// The promotion calls report nothing to show, and dataProt keeps its empty iconurl because
        /// no method here writes to it.
        /// </summary>
        public static bool isShowPromote()
        {
            return false;
        }

        public static string getPromotAppIconPath()
        {
            return string.Empty;
        }

        public static bool openPromotApp()
        {
            return false;
        }
    }

    /// <summary>
    /// 促活推广数据
    /// </summary>
    public class PromotData
    {
        /// <summary>
        /// Defaults to string.Empty, so readers never see null.
        /// </summary>
        public string iconurl = string.Empty;   //推广图标地址
    }
}
