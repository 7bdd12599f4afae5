/*
 * Binds three functions exported by the native library that LyUtil.WELVABEX_LIB names: one returns
 * an int with no input, one returns an int for a gift name, and one takes a pay id, user data and
 * a callback that receives a string.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyPay_Native
    {
        internal delegate void COnPayFinishCallback(string payResponseStr);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Pay_getPayOperator")]
        internal static extern int Welvabex_Pay_getPayOperator();

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Pay_getGiftId")]
        internal static extern int Welvabex_Pay_getGiftId(string giftName);

        [DllImport(LyUtil.WELVABEX_LIB, EntryPoint = "Welvabex_Pay_orderPay2")]
        internal static extern void Welvabex_Pay_orderPay2(int payId, string userdata, COnPayFinishCallback callback);
    }
}
