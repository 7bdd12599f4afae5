/*
 * Declares P/Invoke entry points for ad positions in the native library named by
 * LyUtil.WELVABEX_LIB. They register ready-state callbacks, check readiness, open and close ads,
 * switch ads on or off, and read per-position parameters. Each method maps to an exported function
 * of the same name.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace welvabex
{
    class LyAds_native
    {
        /// <summary>
        /// The callback delegate is marshaled as a function pointer, so the managed delegate must
        /// stay referenced for as long as native code may call it; otherwise the garbage collector
        /// can reclaim it.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_addAdReadyChangedCallback")]
        internal static extern void Welvabex_Ads_addAdReadyChangedCallback(string adPositionName, AdReadyChangedCallback callback);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_removeAdReadyChangedCallback")]
        internal static extern void Welvabex_Ads_removeAdReadyChangedCallback(string adPositionName);

        /// <summary>
        /// The bool result uses default marshaling, which is a 4-byte BOOL.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_isAdReady")]
        internal static extern bool Welvabex_Ads_isAdReady(string adPositionName);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_isAdReady2")]
        internal static extern bool Welvabex_Ads_isAdReady2(string adPositionName, string type);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_switchOnAd")]
        internal static extern void Welvabex_Ads_switchOnAd();

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_switchOffAd")]
        internal static extern void Welvabex_Ads_switchOffAd();

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_openAd")]
        internal static extern void Welvabex_Ads_openAd(string adPositionName);

        /// <summary>
        /// openAd2 takes a result callback and a reward callback in addition to the position name,
        /// and openAd3 adds a close callback.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_openAd2")]
        internal static extern void Welvabex_Ads_openAd2(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_openAd3")]
        internal static extern void Welvabex_Ads_openAd3(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback, OnAdCloseCallback onAdCloseCallback);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_closeAd")]
        internal static extern void Welvabex_Ads_closeAd(string adPositionName);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_closeAllBannerAd")]
        internal static extern void Welvabex_Ads_closeAllBannerAd();

        /// <summary>
        /// The caller supplies the StringBuilder as an output buffer. paramSize tells the native
        /// side how many characters the buffer holds, so it should match the builder's capacity.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_getAdPositionParam")]
        internal static extern void Welvabex_Ads_getAdPositionParam(string adPositionName, string valueName, StringBuilder param, int paramSize);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Ads_getVideoLimitOpenNum")]
        internal static extern int Welvabex_Ads_getVideoLimitOpenNum();
    }
}
