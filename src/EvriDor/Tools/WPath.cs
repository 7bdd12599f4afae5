/*
 * Builds the folder paths used for bundle output, bundle sources, CSV files and generated classes.
 */
using UnityEngine;

namespace EvriDor.Tools
{
    /// <summary>
    /// 路径
    /// </summary>
    public class WPath
    {
        /// <summary>
        /// AB打包输出路径
        /// </summary>
        /// <param name="platform">平台</param>
        /// <returns>对应平台输出路径</returns>
        public static string ABBuildOutPutDir(RuntimePlatform platform)
        {
            // Platforms not listed below, Linux for example, fall through to the default and get
            // null.
            string path = null;
            switch (platform)
            {
                case RuntimePlatform.Android:
                    path = Application.streamingAssetsPath + "/WAB/Android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    path = Application.streamingAssetsPath + "/WAB/iOS";
                    break;
                case RuntimePlatform.WindowsPlayer:
                // The Windows editor and player share one output folder, and the two OSX targets
                // share another.
                case RuntimePlatform.WindowsEditor:
                    path = Application.streamingAssetsPath + "/WAB/Windows";
                    break;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    path = Application.streamingAssetsPath + "/WAB/OSX";
                    break;
                default:
                    break;
            }
            return path;
        }

        /// <summary>
        /// AB源路径
        /// </summary>
        public static string SrcABDir
        {
            get
            {
                return Application.dataPath + "/Res/WAB";
            }
        }

        /// <summary>
        /// Csv文件存储路径
        /// </summary>
        public static string CsvFilePath
        {
            get
            {
                // This path ends in a slash, so a file name can be appended directly.
                return Application.persistentDataPath + "/Res/CSV/";
            }
        }

        /// <summary>
        /// CsvCreateClassPath路径
        /// </summary>
        public static string CsvCreateClassPath
        {
            get
            {
                // This returns the bare persistent data folder with no trailing separator.
                return Application.persistentDataPath;
            }
        }

        public static string CreateModulesPath
        {
            get
            {
                // A project-relative path under Assets, not an absolute one.
                return "Assets/EvriDor/Framework/Modules/";
            }
        }

        public static string CreateUIPath
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
