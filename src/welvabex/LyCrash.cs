/*
 * Forwards the exceptions Unity logs to LyCrash_native.Welvabex_LyCrash_reportException. init
 * subscribes to Application.logMessageReceived once, however often it is called. Only
 * LogType.Exception entries are reported: the exception type is the part of the message before
 * the first ':', and the message and stack trace are passed on whole.
 */
using UnityEngine;

namespace welvabex
{
    public class LyCrash
    {
        /// <summary>
        /// Category of the exceptions reported from the C# (Unity) side.
        /// </summary>
        public const int CATEGORY_CSHARP = 0;

        private static bool s_isInited = false;

        public static void init()
        {
            if (s_isInited)
            {
                return;
            }
            s_isInited = true;
            Application.logMessageReceived += onLogMessageReceived;
        }

        private static void onLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
            {
                return;
            }
            string msg = condition ?? string.Empty;
            // "NullReferenceException: Object reference not set" gives "NullReferenceException";
            // a message without ':' is its own type.
            int pos = msg.IndexOf(':');
            string exceptionType = (pos >= 0 ? msg.Substring(0, pos) : msg).Trim();
            LyCrash_native.Welvabex_LyCrash_reportException(CATEGORY_CSHARP, exceptionType, msg, stackTrace ?? string.Empty);
        }
    }
}
