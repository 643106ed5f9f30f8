/*
 * Serves fixed UI strings by integer id, picking the Chinese, English or Vietnamese text of each
 * entry from the current culture's two-letter language code. The table is built once in the
 * private constructor of a lazily created, lock-guarded singleton, and nothing changes it
 * afterwards, so GetLocalTextById only reads it. GetLocalArea is a separate pass-through that asks
 * the native privacy bridge for the device locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BraroNia.Privacy;
using UnityEngine;

namespace BraroNia.Common.Utils
{
    public class LocalizeManager
    {
        private static readonly object padlock = new object();
        private static LocalizeManager m_instance = null;
        /// <summary>
        /// Maps ids to their translations. The ids are not contiguous (1 to 8, then 12 to 15), so
        /// any other id, such as 9, takes the not-found path in GetLocalTextById.
        /// </summary>
        private readonly Dictionary<int, TextNode> m_content;
        private const string DefaultLanguage = "en";

        private LocalizeManager()
        {
            var data = new Dictionary<int, TextNode>();
            data.Add(1, new TextNode() {zh = "网络错误！", en = "Network Error！", vi = "Lỗi mạng!"});
            data.Add(2, new TextNode() {zh = "返回", en = "Back", vi = "Trở về"});
            data.Add(3, new TextNode() {zh = "警告", en = "Warning", vi = "Cảnh báo"});
            data.Add(4, new TextNode() {zh = "退出", en = "Exit", vi = "Thoát"});
            data.Add(5, new TextNode() {zh = "错误", en = "Error", vi = "Lỗi"});
            data.Add(6, new TextNode() {zh = "重试", en = "Retry", vi = "Thử lại"});
            data.Add(7,
                new TextNode()
                {
                    zh = "隐私配置解析错误，错误码：",
                    en = "The privacy configuration resolution failed,Error Code:",
                    vi = "Lỗi giải mã cấu hình riêng tư, Mã Lỗi:"
                });
            data.Add(8,
                new TextNode()
                {zh = "游戏配置解析错误", en = "The game configuration resolution failed", vi = "Lỗi giải mã cấu hình trò chơi"});
            data.Add(12,
                new TextNode()
                {
                    zh = "获取隐私数据超时，错误码：",
                    en = "Get privacy configuration timeout,Error Code:",
                    vi = "Quá thời gian khi lấy cấu hình riêng tư, Mã Lỗi:"
                });
            data.Add(13,
                new TextNode()
                {
                    zh = "隐私数据接口异常，错误码：",
                    en = "The privacy api exception,Error Code:",
                    vi = "Lỗi ngoại lệ API dữ liệu riêng tư, Mã Lỗi:"
                });
            data.Add(14,
                new TextNode()
                {
                    zh = "隐私数据接口未知错误，错误码：",
                    en = "The privacy api unknown error,Error Code:",
                    vi = "Lỗi không xác định từ API dữ liệu riêng tư, Mã Lỗi:"
                });
            data.Add(15,
                new TextNode()
                {
                    zh = "证书校验失败，请检查设备的系统时间是否正确，错误码：",
                    en = "Certificate verification failed, please check if the device's system time is accurate.Error Code:",
                    vi = "Xác minh chứng chỉ thất bại, vui lòng kiểm tra xem thời gian hệ thống của thiết bị có chính xác không. Mã Lỗi:"
                });
            m_content = data;

        }

        /// <summary>
        /// Builds the manager on first access. The lock stops two threads from each building a
        /// table, so every caller shares one instance.
        /// </summary>
        public static LocalizeManager Instance
        {
            get
            {
                lock (padlock)
                {
                    return m_instance ?? (m_instance = new LocalizeManager());
                }
            }
        }

        /// <summary>
        /// Logs an error and returns string.Empty when the id has no entry. Otherwise it uses the
        /// culture code as a field name on TextNode through reflection. For example, "vi" reads the
        /// vi field, while a code with no matching field, such as "fr", falls back to the en field.
        /// </summary>
        public string GetLocalTextById(int id)
        {
            m_content.TryGetValue(id, out var textNode);
            if (textNode == null)
            {
                Debug.LogError("字体ID" + id + "不存在！");
                return string.Empty;
            }

            var language = GetGameLanguage();
            if (textNode.GetType().GetField(language) == null)
            {
                Debug.Log(
                    $"字体 ID:{id}language:{language}版本不存在！已使用默认语言{DefaultLanguage}");
                return (string) textNode.GetType().GetField(DefaultLanguage).GetValue(textNode);
            }
            else
            {
                return (string) textNode.GetType().GetField(language).GetValue(textNode);
            }
        }

        public string GetLocalArea()
        {
            return PrivacyNativeBridge.Instance.GetLocaleIdentifier();
        }

        /// <summary>
        /// Gives a code such as "zh" for the zh-CN culture. The invariant culture yields "iv",
        /// which matches no field, so GetLocalTextById falls back to English.
        /// </summary>
        private string GetGameLanguage()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
    }
}
