/*
 * The callback types of the SDK wrappers. The C-prefixed ones are the native form, called from
 * libwelvabex with the response as LyParam text, which the wrappers then read into a struct.
 */
namespace welvabex
{
    /// <summary>
    /// 打开广告结果回调
    /// </summary>
    public delegate void OpenAdResultCallback(bool isSuccess);

    /// <summary>
    /// 广告奖励回调
    /// </summary>
    public delegate void OnAdRewardCallback();

    /// <summary>
    /// 广告关闭回调
    /// </summary>
    public delegate void OnAdCloseCallback();

    /// <summary>
    /// 广告位广告状态变化回调
    /// </summary>
    public delegate void AdReadyChangedCallback(string adPositionName, bool isReady);

    /// <summary>
    /// 进入前台监听
    /// </summary>
    public delegate void OnBecameForegroundListener();

    /// <summary>
    /// 进入后台监听
    /// </summary>
    public delegate void OnBecameBackgroundListener();

    /// <summary>
    /// 唤醒监听
    /// </summary>
    public delegate void OnAwakenListener();

    /// <summary>
    /// 退出游戏回调
    /// </summary>
    public delegate void OpenExitGameCallback(bool isConfirmExit);

    /// <summary>
    /// 跳转返回回调
    /// </summary>
    public delegate void OnJumpReturnCallback();

    /// <summary>
    /// 支付完成回调
    /// </summary>
    public delegate void OnPayFinishCallback(PayResponse payResponse);

    /// <summary>
    /// 分享结果回调
    /// </summary>
    public delegate void ShareResponseCallback(ShareResponse shareResponse);

    /// <summary>
    /// 分享结果回调(原生层)，参数为 LyParam 格式的分享结果文本
    /// </summary>
    internal delegate void CShareResponseCallback(string shareResponseStr);
}
