/*
 * The share platforms, the share results and the ShareResponse read from LyParam text in the same
 * way as PayResponse. 0 is Unknown among the results, so a text without a shareResult never reads
 * as a success.
 */
namespace welvabex
{
    /// <summary>
    /// 分享平台
    /// </summary>
    public enum SharePlatform
    {
        WeChat = 0,         //微信好友
        WeChatMoments = 1,  //微信朋友圈
        QQ = 2,             //QQ好友
        QZone = 3,          //QQ空间
        Weibo = 4           //新浪微博
    }

    /// <summary>
    /// 分享结果
    /// </summary>
    public enum ShareResult
    {
        Unknown = 0,        //没有读到结果
        Success = 1,        //分享成功
        Fail = 2,           //分享失败
        Cancel = 3          //分享取消
    }

    public struct ShareResponse
    {
        public ShareResult shareResult; //分享结果

        public string reason;           //失败原因

        internal ShareResponse(string shareResponseStr)
        {
            LyParam lyp = new LyParam(shareResponseStr);
            shareResult = (ShareResult)lyp.getInt("shareResult");
            reason = lyp.getString("reason");
        }
    }
}
