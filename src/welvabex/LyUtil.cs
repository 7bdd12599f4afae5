/*
 * Holds the native library name used by every DllImport here and starts the SDK. SdkLoader.init
 * sets up LyThread's main-thread dispatcher first, then the native loader, then LyCrash. It must
 * be called on the Unity main thread because LyThread.init creates a GameObject.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace welvabex
{
    public class LyUtil
    {
        public const string WELVABEX_LIB = "welvabex";
    }

    public class SdkLoader
    {
        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_init")]
        private static extern void Welvabex_SdkLoader_init();

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_addSearchPath")]
        private static extern void Welvabex_SdkLoader_addSearchPath(string path);

        public static void init()
        {
            LyThread.init();
            Welvabex_SdkLoader_init();
            LyCrash.init();
        }
    }
}
