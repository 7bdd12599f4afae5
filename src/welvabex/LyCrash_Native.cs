/*
 * Declares P/Invoke entry points in the native library for logging with a priority, setting a user
 * scene tag and reporting exceptions with category, type, message and traceback.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyCrash_native
    {
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_LyCrash_printLog")]
        internal static extern void Welvabex_LyCrash_printLog(int priority, string text);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_LyCrash_setUserSceneTag")]
        internal static extern void Welvabex_LyCrash_setUserSceneTag(string userSceneTag);
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_LyCrash_reportException")]
        internal static extern void Welvabex_LyCrash_reportException(int category, string type, string msg, string traceback);
        /// <summary>
        /// Takes the same arguments as reportException, plus quitProgram, which is passed to the
        /// native side as a bool.
        /// </summary>
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_LyCrash_reportException2")]
        internal static extern void Welvabex_LyCrash_reportException2(int category, string type, string msg, string traceback, bool quitProgram);
    }
}
