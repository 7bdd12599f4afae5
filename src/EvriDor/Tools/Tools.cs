/*
 * Holds the mode ID shared by the ranking and sign-in calls.
 */
namespace EvriDor.Tools
{
    public class Tools
    {
        /// <summary>
        /// 模式ID
        /// </summary>
        public static string mode_id = "ytdd";
    }
}
