/*
 * Static ad wrappers over LyAds_native and the Android activity. Ready checks and position
 * parameters are passed through to LyAds_native. openAd with callbacks sends an
 * "openAd,<position>" message to the current Unity activity's handleAdsMessenge method. It then
 * runs the open, reward and close callbacks straight away, in that order. The one-argument openAd,
 * the switch calls and the close calls are empty.
 */
using welvabex;
using System.Text;
using UnityEngine;

namespace welvabex
{
    public class LyAds
    {
        #region  getter setter
        /// <summary> 移除指定广告位的广告状态变化回调
        /// </summary>
        /// <param name="adPositionName">Ad position name.</param>
        public static void removeAdReadyChangedCallback(string adPositionName)
        {

            LyAds_native.Welvabex_Ads_removeAdReadyChangedCallback(adPositionName);
        }

        /// <summary> 判断是否有广告
        /// </summary>
        /// <returns><c>true</c>, if ready was ised, <c>false</c> otherwise.</returns>
        /// <param name="adPositionName">Ad position name.</param>
        public static bool isAdReady(string adPositionName)
        {

            return LyAds_native.Welvabex_Ads_isAdReady(adPositionName);
        }

        /// <summary> 判断是否有广告
        /// </summary>
        /// <returns><c>true</c>, if ready was ised, <c>false</c> otherwise.</returns>
        /// <param name="adPositionName">Ad position name.</param>
        public static bool isAdReady(string adPositionName, string type)
        {

            return LyAds_native.Welvabex_Ads_isAdReady2(adPositionName, type);
        }

        /// <summary>
        /// 打开广告，设置为打开的状态
        /// </summary>
        public static void switchOnAd()
        {
             
        }

        /// <summary>
        /// 关闭广告，设置为关闭状态
        /// </summary>
        public static void switchOffAd()
        {
             
        }

        /// <summary>
        /// 打开下一个广告，若存在。
        /// </summary>
        /// <param name="adPositionName">Ad position name.</param>
        public static void openAd(string adPositionName)
        {
             
        }

        /// <summary>
        /// 打开下一个广告，若存在。
        /// </summary>
        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback)
        {
            // Missing reward and close callbacks are passed as null, and the full overload skips
            // them.
            openAd(adPositionName, openResultCallback, null, null);
        }
        
        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback)
        {
            openAd(adPositionName, openResultCallback, onAdRewardCallback, null);
        }


        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback, OnAdCloseCallback onAdCloseCallback)
        {
  
            
            
            // The ad request goes through UnityPlayer.currentActivity, so this only works where a
            // Java activity with handleAdsMessenge exists.
            using (var pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The command and the position name travel as one comma-joined string for the activity
                // to split.
                activity.Call("handleAdsMessenge", "openAd," + adPositionName);
            }

            // Success is reported as true as soon as the Java call returns, whatever the ad itself
            // does.
            if (openResultCallback != null)
            {
                openResultCallback(true);
            }


            // The reward fires at once, before the close callback, with no wait for the ad to
            // finish.
            if (onAdRewardCallback != null)
            {
                onAdRewardCallback();
            }

            if (onAdCloseCallback != null)
            {
                onAdCloseCallback();
            }

        }

        
        
        
        

        private static System.Collections.Generic.List<OpenAdResultCallback> s_openAdResultCallbacks =
            new System.Collections.Generic.List<OpenAdResultCallback>();

        private static System.Collections.Generic.List<OnAdRewardCallback> s_onAdRewardCallbacks =
            new System.Collections.Generic.List<OnAdRewardCallback>();

        private static System.Collections.Generic.List<OnAdCloseCallback> s_onAdCloseCallbacks =
            new System.Collections.Generic.List<OnAdCloseCallback>();

        /// <summary>
        /// 关闭当前广告，若存在。
        /// </summary>
        /// <param name="adPositionName">Ad position name.</param>
        public static void closeAd(string adPositionName)
        {
             
        }

        /// <summary>
        /// 关闭所有横幅广告
        /// </summary>
        public static void closeAllBannerAd()
        {

        }

        /// <summary> 获取指定广告位的指定参数
        /// </summary>
        /// <returns>The ad position param.</returns>
        /// <param name="adPositionName">Ad position name.</param>
        /// <param name="valueName">Value name.</param>
        public static string getAdPositionParam(string adPositionName, string valueName)
        {

            // The native call fills a 1024-character buffer, and the method returns whatever text
            // it holds.
            StringBuilder buffer = new StringBuilder(1024);
            LyAds_native.Welvabex_Ads_getAdPositionParam(adPositionName, valueName, buffer, 1024);
            return buffer.ToString();
        }

        public static int getAdPositionParamInt(string adPositionName, string valueName, int defValue = 0)
        {
            string valueStr = getAdPositionParam(adPositionName, valueName);
            // Any parse failure, such as an empty string, non-numeric text or a value beyond int
            // range, is swallowed. For example, "abc" with no default gives 0.
            try
            {
                return int.Parse(valueStr);
            }
            catch
            {
            }
            return defValue;
        }

        public static int getVideoLimitOpenNum()
        {
            return LyAds_native.Welvabex_Ads_getVideoLimitOpenNum();
        }
        #endregion
    }
}
