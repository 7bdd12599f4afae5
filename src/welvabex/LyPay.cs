/*
 * Starts a payment through the native library and returns its outcome as a PayResponse parsed from
 * LyParam text. The native completion callback parses the reply on whatever thread it arrives on.
 * It then passes the result to the caller's callback through LyThread.runOnAppMainThread.
 */
using UnityEngine;

namespace welvabex
{
    public struct PayResponse
    {
        public string payType;       //支付方式名称

        public int payId;            //计费点

        public int payPrice;         //支付金额

        public string payCode;       //代码(运营商计费接口，不同渠道才有)

        public string payDesc;      //说明(运营商计费接口，不同渠道才有)

        public PayResult payResult; //支付结果

        public string tradeId;      //订单交易ID

        public string reason;       //失败原因

        public string reasonCode;   //失败原因代码
        
        public string userdata;     //自定义数据

        /// <summary>
        /// Keys missing from the reply give empty strings and zeros, so payId becomes 0 and
        /// payResult becomes (PayResult)0. A reply that fails to parse ends the same way, because
        /// the parser empties its map.
        /// </summary>
        internal PayResponse(string payResponseStr)
        {
            LyParam lyp = new LyParam(payResponseStr);
            payType = lyp.getString("payType");
            payId = lyp.getInt("payId");
            payPrice = lyp.getInt("payPrice");
            payCode = lyp.getString("payCode");
            payDesc = lyp.getString("payDesc");
            payResult = (PayResult)lyp.getInt("payResult");
            tradeId = lyp.getString("tradeId");
            reason = lyp.getString("reason");
            reasonCode = lyp.getString("reasonCode");
            userdata = lyp.getString("userdata");
        }
    }

    public class LyPay
    {
        public static PayOperator getPayOperator()
        {
            return (PayOperator)LyPay_Native.Welvabex_Pay_getPayOperator();
        }

        public static int getGiftId(string giftName)
        {
            return LyPay_Native.Welvabex_Pay_getGiftId(giftName); 
        }

        public static void orderPay(int payId, OnPayFinishCallback onPayFinishCallback)
        {
            // Delegates to the three-argument overload with an empty userdata.
            orderPay(payId, string.Empty, onPayFinishCallback);
        }

        public static void orderPay(int payId, string userdata, OnPayFinishCallback onPayFinishCallback)
        {
            LyPay_Native.Welvabex_Pay_orderPay2(payId, userdata, new LyPay_Native.COnPayFinishCallback((string payResponseStr) =>
            {
                PayResponse payResponse = new PayResponse(payResponseStr);
                // After LyThread.init, the user callback runs on the main thread; without init, it
                // runs on the native callback's thread.
                LyThread.runOnAppMainThread(() =>
                {
                    onPayFinishCallback(payResponse);
                });
            }));
        }
    }
}
