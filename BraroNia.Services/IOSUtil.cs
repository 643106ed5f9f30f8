using System.Runtime.InteropServices;

/// <summary>
/// IOS相关 工具
/// </summary>
public static class IOSUtil
{
    /// <summary>
    /// 获取当前国家码
    /// </summary>
    /// <returns></returns>
    [DllImport("__Internal", EntryPoint = "_getContryCode")]
    private static extern string _getContryCode();

    /// <summary>
    /// 获取当前设备语
    /// </summary>
    /// <returns></returns>
    [DllImport("__Internal", EntryPoint = "_getLocaleIdentifier")]
    private static extern string _getLocaleIdentifier();
    /// <summary>
    /// 请求 广告标识 权限
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_requireIdfaPermission")]
    private static extern void _requireIdfaPermission();
    /// <summary>
    /// 请求内购商品信息
    /// </summary>
    /// <param name="mode"> 商品信息模式 1 —> 手游 2 —> 页游 3 —> 游戏中心  4 —> 盒子 5 -> 折扣</param>
    [DllImport("__Internal", EntryPoint = "_requestPreOrder")]
    private static extern void _requestPreOrder(int mode);
    /// <summary>
    /// 查询 购买收据信息
    /// </summary>
    /// <param name="mode">1 -> sandbox 2 -> app_store</param>
    /// <returns></returns>
    [DllImport("__Internal", EntryPoint = "_getReceiptBody")]
    private static extern string _getReceiptBody(int mode);

    /// <summary>
    /// "__Internal" binds to native code linked into the iOS app binary, so these entry points
    /// resolve only in iOS player builds. The addresses come as one ';'-separated string.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_getBroadcastAddress")]
    private static extern string _getBroadcastAddress();

    /// <summary>
    /// 获取当前国家码
    /// CN:中国大陆 TW:中国台湾 HK:中国香港 JP:日本 MO:中国澳门 KR:韩国 TH:泰国 US:美国
    /// </summary>
    /// <returns></returns>
    public static string GetContryCode()
    {
        return _getContryCode();
    }

    /// <summary>
    ///  获取当前设备语言
    ///zh_CN cn_汉语 zh_TW tw台湾话 zh_HK hk香港话 en_US us英文 th_TH th泰国 
    ///ko_KR kr韩文 ja_JP jp日语 vi_VN vi越南语
    /// </summary>
    /// <returns></returns>
    public static string GetLocaleIdentifier()
    {
        return _getLocaleIdentifier();
    }
    /// <summary>
    /// 请求Idfa 权限
    /// IOS 14+ 生效 
    /// 生效之前调用无效果 Idfa 权限获取状态不会改变
    /// </summary>
    public static void RequireIdfaPermission()
    {
        _requireIdfaPermission();
    }

    /// <summary>
    /// 是否为中国大陆区域
    /// </summary>
    /// <returns></returns>
    public static bool IsChinaMainland()
    {
        // Both values are read from native code on every call and never cached, so a change in
        // device settings shows up on the next call.
        string contryCode = GetContryCode();
        string localeIden = GetLocaleIdentifier();

        // Only when both values are null or empty is the answer a plain false.
        if (string.IsNullOrEmpty(contryCode) && string.IsNullOrEmpty(localeIden))
        {
            return false;
        }

        // Either signal alone is enough, compared case-insensitively: country "US" with locale
        // "zh_CN" counts as mainland, and so does "CN" with "en_US". A missing one counts as no.
        return contryCode?.ToLower() == "cn" || localeIden?.ToLower() == "zh_cn";
    }

    /// <summary>
    /// 获取 交易收据
    /// </summary>
    /// <param name="mode">0: 沙盒 1: 沙盒变更 2: 苹果 </param>
    /// <returns></returns>
    public static string GetReceiptBody(int mode)
    {
        // The mode is passed to native code as given, with no range check.
        return _getReceiptBody(mode);
    }

    public static string[] GetBroadcastAddress()
    {
        return _getBroadcastAddress().Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
