/*
 * The values PayResponse and LyPay.getPayOperator read from native numbers. 0 is Unknown in both
 * enums, so a response text without a payResult, or one LyParam cannot read, never counts as paid.
 */
namespace welvabex
{
    /// <summary>
    /// 运营商
    /// </summary>
    public enum PayOperator
    {
        Unknown = 0,        //未知(无SIM卡或无法识别)
        ChinaMobile = 1,    //中国移动
        ChinaUnicom = 2,    //中国联通
        ChinaTelecom = 3    //中国电信
    }

    /// <summary>
    /// 支付结果
    /// </summary>
    public enum PayResult
    {
        Unknown = 0,        //没有读到结果
        Success = 1,        //支付成功
        Fail = 2,           //支付失败
        Cancel = 3          //支付取消
    }
}
