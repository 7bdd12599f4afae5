/*
 * Analytics entry points for sign-in, level, payment, item and custom events. Only the
 * single-argument profileSignIn reaches LyAnalytics_native. The eventNum and eventValue overloads
 * just write the event ID to the Unity log, and every other method is empty. Callers can invoke
 * any of them in any order without side effects beyond that.
 */
using System.Collections.Generic;
using UnityEngine;

namespace welvabex
{
    public class LyAnalytics
    {
        #region 账户管理

        /// <summary>
        /// 设置登陆账号
        /// </summary>
        /// <param name="uid">User ID</param>
        public static void profileSignIn(string uid)
        {
            // Sign-in is the one analytics call forwarded to the native side.
            LyAnalytics_native.Welvabex_Analytics_profileSignIn(uid);
        }

        /// <summary> 设置登陆账号
        /// </summary>
        /// <param name="provider">账号所属行系统如：WEIXIN SINA qq等.</param>
        /// <param name="uid">User ID</param>
        public static void profileSignIn(string provider, string uid)
        {
        }

        /// <summary>
        /// 退出登录账号
        /// </summary>
        public static void profileSignOff()
        {
        }

        #endregion


        #region 游戏等级

        /// <summary> 设置账户等级
        /// </summary>
        /// <param name="level">Level.</param>
        public static void setPlayerLevel(int level)
        {
        }

        #endregion


        #region 虚拟币支付

        /// <summary>
        /// 充值接口，用户充值后将所得虚拟币的数量和花费的真实xxx作为参数调用。方法。 *
        /// Cash     : 玩家充值m_u人民币，可以买到n_u虚拟货币
        /// </summary>
        /// <param name="money"></param>
        /// <param name="coin"></param>
        /// <param name="payType"></param>
        public static void pay(int money, double coin, string payType)
        {
        }

        /// <summary>
        /// 充值并获得道具 *
        /// Cash&Item: 玩家充额外购买了k个货币为i_u的道具，花费了m_u人民币（此处的m_u将计入玩家总的充值数额）
        /// </summary>
        /// <param name="money"></param>
        /// <param name="item"></param>
        /// <param name="number"></param>
        /// <param name="price"></param>
        /// <param name="payType"></param>
        public static void pay(int money, string item, int number, double price, string payType)
        {
        }

        #endregion

        #region 游戏中虚拟币支付

        /// <summary>
        /// 购买接口，玩家用虚拟币购买道具时调用。线上充值则不需要调用
        /// </summary>
        /// <param name="item"></param>
        /// <param name="number"></param>
        /// <param name="price"></param>
        public static void buy(string item, int number, double price)
        {
        }

        /// <summary>
        /// 消费接口，玩家消耗虚拟道具时触发
        /// </summary>
        /// <param name="item"></param>
        /// <param name="number"></param>
        /// <param name="price"></param>
        public static void use(string item, int number, double price)
        {
        }

        /// <summary>
        /// 赠送接口，游戏开发人员赠送用户虚拟货币时触发
        /// </summary>
        /// <param name="coin"></param>
        /// <param name="trigger"></param>
        public static void bonus(double coin, int trigger)
        {
        }

        /// <summary>
        /// 赠送道具接口，游戏开发人员赠送用户道具时触发
        /// </summary>
        /// <param name="item"></param>
        /// <param name="number"></param>
        /// <param name="price"></param>
        public static void bonus(string item, int number, double price, int trigger)
        {
        }

        #endregion


        #region 关卡事件

        /// <summary>
        /// 开始和完成关卡事件 *
        /// </summary>
        /// <param name="level"></param>
        public static void startLevel(string level)
        {
        }

        /// <summary>
        /// *
        /// </summary>
        /// <param name="level"></param>
        /// <param name="score"></param>
        public static void finishLevel(string level, string score = "")
        {
        }

        /// <summary>
        /// Empty like finishLevel; score defaults to an empty string.
        /// </summary>
        public static void failLevel(string level, string score = "")
        {
        }

        #endregion

        #region 自定义事件

        /// <summary>
        /// 纪录自定义事件
        /// 
        /// 使用此类方法你可以纪录你在游戏中关注的特定的事件。通过自定义事件您可以得到这些事件发生的具体次数。
        /// 例如，如果你是游戏开发者, 你可能想了解在这游戏中“宝石”的使用情况。您可
        /// 以在用户每次使用到宝石时添加callEvent（@“UsedGem”）。
        /// 
        /// 在产品设置页面中， 你可以设置关注某个自定义事件的触发次数。 进而， 您
        /// 可以在“自定义事件”栏目中读取这些次数。为了方便你的数据分析， 每个自定义事
        /// 件可添加一个分类值标签。因此，你可以在计数的时候进行标识和分类。就拿“UsedGem”为例，
        /// 您可以增加一个 “SpentAtLevelOne”的标签，您便得知道在第一这个关卡中宝石的使用情况。
        /// </summary>
        /// <param name="eventId">活动ID</param>
        /// <returns></returns>
        public static void eventNum(string eventId)
        {
            // Only a log line is written, in the form "eventNum,<eventId>".
            Debug.Log("eventNum,"+eventId);
        }

        /// <summary>
        /// 纪录含有自定义标签的自定义事件
        /// 
        /// 根据用户Id、字典数据和持续时间，记录临时事件,是可以写当前触发者的用户信息到字典，供服务器统计分类使用。持续时间为按钮按下时长。
        /// </summary>
        /// <param name="eventId">活动ID</param>
        /// <param name="label">活动标签</param>
        /// <returns></returns>
        public static void eventNum(string eventId, string label)
        {
            // The label is not logged or sent; the output is the same as the one-argument
            // overload.
            Debug.Log("eventNum," + eventId);
        }


        /// <summary>
        /// 纪录含有Map的自定义事件
        /// 
        /// 根据用户Id、字典数据和持续时间，记录临时事件,是可以写当前触发者的用户信息到字典，供服务器统计分类使用。持续时间为按钮按下时长。
        /// </summary>
        /// <param name="eventId">活动ID</param>
        /// <param name="attributes">属性映射</param>
        /// <returns></returns>
        public static void eventNum(string eventId, Dictionary<string, string> attributes)
        {
            // The attribute dictionary is ignored and may be null.
            Debug.Log("eventNum," + eventId);
        }

        /// <summary>
        /// 纪录有计算值的自定义属性
        /// 
        /// 不同于计数型事件， 通过此事件可以追踪某一事件中计算型变量的分布情况。我们
        /// 会统计并显示每个参数的最大值、 最小值、 中值和最近平均值。 您可以通过病毒式传
        /// 播、货币奖励、 进入游戏关卡等事件来计算玩家的最高分数或最大等级。或者你可以
        /// 记录玩家在游戏中“宝石”的平均值， 来平衡您的宝石购买系统。 Event事件的现值最
        /// 多只能有10个，请使用已存在的事件ID来记录，详情请查阅文档。
        /// </summary>
        /// <param name="eventId">活动ID</param>
        /// <param name="attributes">属性映射</param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static void eventValue(string eventId, Dictionary<string, string> attributes, int duration)
        {
            // Only the event ID is logged; the attributes and duration are discarded.
            Debug.Log("eventValue," + eventId);
        }

        #endregion
    }
}
