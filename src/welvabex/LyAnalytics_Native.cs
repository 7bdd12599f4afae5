/*
 * Declares P/Invoke entry points for analytics in the same native library. They cover profile
 * sign-in and sign-off, player level, payments, item buys, uses and bonuses, level start, finish
 * and fail, and custom events. Numbered variants take extra or different arguments, such as a
 * provider, an item breakdown, a label or a duration.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyAnalytics_native
    {
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint="Welvabex_Analytics_profileSignIn")]
        internal static extern void Welvabex_Analytics_profileSignIn(string uid);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_profileSignIn2")]
        internal static extern void Welvabex_Analytics_profileSignIn2(string provider, string uid);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_profileSignOff")]
        internal static extern void Welvabex_Analytics_profileSignOff();
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_setPlayerLevel")]
        internal static extern void Welvabex_Analytics_setPlayerLevel(int level);
        /// <summary>
        /// money is passed as an int, while coin and price are doubles. payType is passed as text.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_pay")]
        internal static extern void Welvabex_Analytics_pay(int money, double coin, string payType);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_pay2")]
        internal static extern void Welvabex_Analytics_pay2(int money, string item, int number, double price, string payType);
        /// <summary>
        /// buy and use share the same item, number and price argument shape.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_buy")]
        internal static extern void Welvabex_Analytics_buy(string item, int number, double price);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_use")]
        internal static extern void Welvabex_Analytics_use(string item, int number, double price);
        /// <summary>
        /// bonus takes a coin amount and an int trigger. bonus2 replaces the coin amount with item,
        /// number and price.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_bonus")]
        internal static extern void Welvabex_Analytics_bonus(double coin, int trigger);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_bonus2")]
        internal static extern void Welvabex_Analytics_bonus2(string item, int number, double price, int trigger);
        /// <summary>
        /// Level identifiers and scores are passed as strings, not numbers.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_startLevel")]
        internal static extern void Welvabex_Analytics_startLevel(string level);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_finishLevel")]
        internal static extern void Welvabex_Analytics_finishLevel(string level, string score);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_failLevel")]
        internal static extern void Welvabex_Analytics_failLevel(string level, string score);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_event")]
        internal static extern void Welvabex_Analytics_event(string eventId);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_event2")]
        internal static extern void Welvabex_Analytics_event2(string eventId, string label);
        /// <summary>
        /// event3 passes all its attributes as a single string, and event4 adds an int duration.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_event3")]
        internal static extern void Welvabex_Analytics_event3(string eventId, string attributes);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Analytics_event4")]
        internal static extern void Welvabex_Analytics_event4(string eventId, string attributes, int duration);
    }
}
