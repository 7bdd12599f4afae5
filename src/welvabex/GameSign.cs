/*
 * Daily sign-in calls that return fixed values and change nothing: dates and counts are 0, no
 * sign-in is needed, and any two dates are one day apart. resetSignNum is empty, sign answers -1
 * (no server reached) through its callback, and mode_id is never read.
 */
using UnityEngine;

namespace welvabex
{
    public class GameSign
    {
        /// <summary>
        /// 得到最新的签到日期
        /// </summary>
        /// <returns>时间戳</returns>
        public static int getLastSignDate(string mode_id)
        {
            // Always 0; no last sign-in date is kept.
            return 0;
        }

        /// <summary>
        /// 获取签到次数
        /// </summary>
        public static int getSignNum(string mode_id)
        {
            return 0;
        }

        /// <summary>
        /// 重置签到到开始0
        /// </summary>
        public static void resetSignNum(string mode_id)
        {

        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public static int getCurrentDate()
        {
            return 0;
        }

        /// <summary>
        /// 是否需要签到
        /// </summary>
        /// <returns></returns>
        public static bool isNeedSign(string mode_id)
        {
            // Always false, so sign-in never appears to be needed.
            return false;
        }


        /// <summary>
        /// 签到回调
        /// </summary>
        public delegate void SignCallback(int retcode);

        /// <summary>
        /// 签到
        /// </summary>
        public static void sign(string mode_id, SignCallback callback)
        {
            // The callback runs before the method returns, always with -1, as the rank calls do.
            if (callback != null)
                callback.Invoke(-1);
        }

        /// <summary>
        /// 则返回上一次领取与今天的间隔天数
        /// </summary>
        /// <returns>The last and current interval sign day.</returns>
        public static int getLastAndCurrentIntervalSignDay(string mode_id)
        {
            // Always 0, the same as a sign-in that happened today.
            return 0;
        }

        /// <summary>
        /// 获取签到的间隔数
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <returns></returns>
        public static int getIntervalDay(int date1, int date2)
        {
            // Always 1, whatever the two dates passed in.
            return 1;
        }
    }
}
