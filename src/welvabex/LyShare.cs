/*
 * Reports sharing as disabled and unsupported for every platform, and quickShare returns without
 * calling its callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace welvabex
{
    public class LyShare
    {
        private static List<CShareResponseCallback> s_cShareResponseCallbacks = new List<CShareResponseCallback>();
        public static bool isEnableShare()
        {
            return false;
        }

        public static bool isSupportShare()
        {
            return false;
        }

        public static bool isSupportShare(SharePlatform sharePlatform)
        {
            return false;
        }

        public static void quickShare(ShareResponseCallback shareResponseCallback)
        {
        }
    }
}
