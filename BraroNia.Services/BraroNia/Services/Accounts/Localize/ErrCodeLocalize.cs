using System.Collections.Generic;
using BraroNia.Services.Accounts.Sdk;

namespace BraroNia.Services.Accounts.Localize
{
    /// <summary>
    /// Fixed user-facing messages for legacy server error codes. This table never consults
    /// Localization or the current language, so every entry is Simplified Chinese.
    /// </summary>
    public class ErrCodeLocalize
    {
        /// <summary>
        /// Keys must be unique. A repeated key in this initializer throws when the class is first
        /// used, and every later access then fails with TypeInitializationException, not just the
        /// duplicated code. Check an enum member is not already listed before adding it. Entry
        /// order and the grouping comments have no effect on lookup. Success has a message too, so
        /// callers that show text on any result still get something. The field is public, static
        /// and writable, so any code can replace the whole table or edit entries at runtime, and
        /// the change is seen by every caller of GetMessage. Dictionary does not support a write
        /// running alongside reads, so runtime edits must not overlap a lookup. Messages here are
        /// final display text with no format placeholders, so callers should not pass them to
        /// string.Format with arguments expecting substitution.
        /// </summary>
        public static Dictionary<LegacyErrCode,string> err2Message= new Dictionary<LegacyErrCode, string>()
        {
            {LegacyErrCode.ConnectFailed,"连接失败，请稍后再尝试"},
            {LegacyErrCode.Success,"成功"},
            /// <summary>
            /// 未知的内部错误，或者无法确认的错误类型
            /// </summary>
            {LegacyErrCode.Internal, "未知错误"},

            /// <summary>
            /// 耗时操作已超时
            /// </summary>
            {LegacyErrCode.Timeout , "超出了有效时间范围，请联系客服人员寻求更多支持"},

            /// <summary>
            /// 指定的数据不存在
            /// </summary>
            {LegacyErrCode.NotFound, "未找到"},

            /// <summary>
            /// 后端接口调用出错（比如第三方校验接口出错）
            /// </summary>
            {LegacyErrCode.ConnectServerFailed, "服务器连接失败，请稍后再试"},

            /// <summary>
            /// 存在数据竞争现象
            /// </summary>
            {
                LegacyErrCode.TooFrequent, "该操作过于频繁，请稍后再试"
            },
            /// <summary>
            /// 数据已存在
            /// </summary>
            {
                LegacyErrCode.Already, "数据已存在"
            },
            /// <summary>
            /// 客户端版本不一致
            /// </summary>
            {
                LegacyErrCode.InconsistentVersion, "版本不一致"
            },
            /// <summary>
            /// 解析错误
            /// </summary>
            {
                LegacyErrCode.GbossnAnalysisError, "解析错误"
            },
            /// <summary>
            /// 没验证过邮箱的账户
            /// </summary>
            {
                LegacyErrCode.GbossnAccountNotVerified, "没验证过邮箱的账户"
            },
            /// <summary>
            /// 无权限
            /// </summary>
            {
                LegacyErrCode.GbossnDenyAccess, "不可进行此操作，请联系客服人员以寻求更多支持"
            },

            // ------------ 1xx Account 错误代码 ------------//
            /// <summary>
            /// 无效的密码（注意#108，#121）
            /// </summary>
            {
                LegacyErrCode.AccountInvalidPassword, "您输入的密码有误, 请重新尝试"
            },

            /// <summary>
            /// 账号和密码不匹配
            /// </summary>
            {
                LegacyErrCode.AccountMismatch,  "账号与密码不匹配"
            },

            /// <summary>
            /// 账号被冻结
            /// </summary>
            {
                LegacyErrCode.AccountBanned, "您的账号已冻结了"
            },

            /// <summary>
            /// 账号已存在
            /// </summary>
            {
                LegacyErrCode.AccountAlreadyExisted, "您输入的账号已存在，请直接登录"
            },

            /// <summary>
            /// 账号格式错误
            /// </summary>
            {
                LegacyErrCode.AccountIdFormatError, "您输入的账号格式有误，请输入正确的邮箱格式"
            },

            /// <summary>
            /// 密码格式错误
            /// </summary>
            {
                LegacyErrCode.AccountPasswordFormatError, "您输入的密码格式有误，请输入正确格式的密码"
            },

            /// <summary>
            /// 注册信息格式错误
            /// </summary>
            {
                LegacyErrCode.AccountRegistryFormatError, "注册信息格式有误"
            },


            /// <summary>
            /// 账号和当前绑定方式冲突
            /// </summary>
            {
                LegacyErrCode.AccountTypeConflicted, "该数据已经被其他平台占用"
            },

            /// <summary>
            /// 关联方式已经存在绑定的账户
            /// </summary>
            {
                LegacyErrCode.AccountTypeAlreadyBinded, "该账号已经存在绑定数据"
            },



            /// <summary>
            /// 没有空闲的游戏服务器（没有实例满足《唯一性/版本判定/在线人数上限》）
            /// </summary>
            {
                LegacyErrCode.ServerNoAvailableGame, "没有空闲的游戏服务器"
            },
            /// <summary>
            /// # 110 中心服务器出错
            /// </summary>
            {LegacyErrCode.ServerUCenter ,"中心服务器出错"},

            /// <summary>
            /// #111 登录服务器出了问题，待会儿再来试试吧
            /// </summary>
            {LegacyErrCode.ServerLogin , "登录服务器出了问题，待会儿再来试试吧"},

            /// <summary>
            /// #112 找不到游戏网关（无论是哪个分区版本均无法找到）
            /// </summary>
            {LegacyErrCode.ServerGateway ,"找不到网关"},

            /// <summary>
            /// #113 找不到游戏服务器（根据客户端发送的 kind 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerGame ,"未找到游戏服务器"},

            /// <summary>
            /// #114 找不到战斗服务器（根据服务器逻辑配置 gameplay_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerFight,"未找到战斗服务器"},

            /// <summary>
            /// #115 找不到聊天服务器（根据服务器逻辑配置 chat_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerChat,"未找到聊天服务器"},

            /// <summary>
            /// #116 找不到游戏资源服务器（根据服务器逻辑配置 asset_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerAssets,"未找到文件服务器"},

            /// <summary>
            /// #117 找不到好友服务器（根据服务器逻辑配置 friend_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerFriend,"未找到好友服务器"},

            /// <summary>
            /// #118 找不到游戏数据仓库服务器（根据服务器逻辑配置 repo_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerRepo,"未找到存档服务器"},

            /// <summary>
            /// #119 找不到服务器分配服务器（根据服务器逻辑配置 dispatcher_server 找不到对应的服务器）
            /// </summary>
            {LegacyErrCode.ServerDispatcher,"未找到分配服务器"},

            /// <summary>
            /// #120 找不到独立登录服务器
            /// </summary>
            {LegacyErrCode.ServerSdk,"未找到Sdk服务器"},


            // ------------ 2xx Session 错误代码 ------------//

            /// <summary>
            /// #121 令牌（Token）无效（和 #108 一样，这不是服务器运行机制问题，而是客户端使用数据错误）
            /// </summary>
            {LegacyErrCode.SessionInvalidToken,"令牌验证错误，请联系客服人员以寻求更多支持"},

            /// <summary>
            /// #122 角色尚未创建
            /// </summary>
            {LegacyErrCode.SessionUncreatedUser, "当前帐号未创建角色"},

            /// <summary>
            /// #123 无效签名（根据客户端提交的签名信息，无法还原验证）
            /// </summary>   
            {LegacyErrCode.SessionInvalidSignature, "签名失败，请联系客服人员以寻求更多支持"},

            /// <summary>
            /// #124 存档上传失败
            /// </summary>
            {
                LegacyErrCode.RepoUploadFailed, "存档上传失败"
            },

            /// <summary>
            /// #125 存档获取失败
            /// </summary>
            {
                LegacyErrCode.RepoSaveNotExist, "未找到记录"
            },

            /// <summary>
            /// #126 绑定冲突，当前长效码已经绑定一个账户信息
            /// </summary>
            {
                LegacyErrCode.AccountOpenIdBindConflict, "当前设备已经绑定了一个账号"
            },

            /// <summary>
            /// #127 长效码绑定数量受限
            /// </summary>
            {
                LegacyErrCode.AccountOpenIdBindMostCount, "绑定数量受限"
            },

            /// <summary>
            /// #128 存档获取失败，账户下没有存档
            /// </summary>
            {
                LegacyErrCode.RepoAccountSaveNotExist, "未找到该账号的存档信息"
            },

            /// <summary>
            /// #129 已经认领过了
            /// </summary>
            {
                LegacyErrCode.AccountAlreadyAssignOpenId, "已经认领过了"
            },

            /// <summary>
            /// #130 平台不匹配
            /// </summary>
            {
                LegacyErrCode.AccountMismatchPlatform, "平台不匹配"
            },

            /// <summary>
            /// #131 登录服务器和存档服务器出现不同的错误
            /// </summary>
            {
                LegacyErrCode.SessionMixUpServer, "所登录的服务器不匹配"
            },

            /// <summary>
            /// #132 游戏信息设置失败
            /// </summary>
            {
                LegacyErrCode.RepoSetUserInfoFailed, "游戏信息设置失败"
            },

            /// <summary>
            /// #133 格式错误
            /// </summary>
            {
                LegacyErrCode.RepoInvalidUserInfo, "名称格式错误"
            },
            /// <summary>
            /// #134 创建角色失败
            /// </summary>
            {
                LegacyErrCode.RepoCreateUserFailed, "创建角色失败"
            },
            /// <summary>
            /// #135 已尝试发送
            /// </summary>
            {
                LegacyErrCode.GbvMailAlreadyRetrySend, "已尝试发送邮件，请去邮箱查验"
            },
            /// <summary>
            /// #136  登录排队中人数过多
            /// </summary>
            {LegacyErrCode.GbossnLoginQueueMaxStatusServerBusyNow, "登录排队人数过多，请稍后重试"},
            /// <summary>
            /// #137  手机没验证
            /// </summary>
            {
                LegacyErrCode.GbvMobilePhoneVerityFail, "手机号未验证"
            },
            /// <summary>
            /// #138  邮箱没验证
            /// </summary>
            {
                LegacyErrCode.GbvMailVerityFail, "邮箱未验证"
            },
            /// <summary>
            /// #139  邮件无法送达该邮箱
            /// </summary>
            {
                LegacyErrCode.GbvMailAddressInvalid, "邮件无法送达该邮箱"
            },
            /// <summary>
            /// #140  邮箱格式错误
            /// </summary>
            {
                LegacyErrCode.EmailFormatError, "邮箱格式错误"
            },
            /// <summary>
            /// #141 绑定信息错误
            /// </summary>
            {
                LegacyErrCode.BindInformationError, "账户未找到"
            },
            /// <summary>
            /// #142 绑定次数达到最大值
            /// </summary>
            {
                LegacyErrCode.BindNumberMostCount, "绑定次数已达最大值"
            },
            /// <summary>
            /// #143 修改次数达到最大值
            /// </summary>
            {
                LegacyErrCode.ModifyNumberMostCount, "修改次数已达最大值"
            },
            /// <summary>
            /// #144 绑定信息错误
            /// </summary>
            {
                LegacyErrCode.BindAccountNotFound, "未找到该账户"
            },
            /// <summary>
            /// #145 令牌已被其它账户绑定
            /// </summary>
            {
                LegacyErrCode.BindConflict, "绑定冲突"
            },
            /// <summary>
            /// #146 网络卡顿返回了 -1
            /// </summary>
            {
                LegacyErrCode.GbvMailNetworkAbnormal, "网络异常，请稍后尝试"
            },
            /// <summary>
            /// #147 用户频繁请求发送验证码
            /// </summary>
            {
                LegacyErrCode.SendMessagePleaseTryAgainLater, "发送验证码过于频繁，请稍后尝试"
            },
            /// <summary>
            /// #148 此功能暂时关闭
            /// </summary>
            {
                LegacyErrCode.BandNotCurrentlyAvailable, "此功能暂时关闭"
            },
            /// <summary>
            /// #149 输入手机号错误
            /// </summary>
            {
                LegacyErrCode.PhoneNumberError, "手机号格式错误"
            },

            // ------------ ~1xx Account 错误代码保留到 199 ------------//

            // ------------ 9k~Cloud Save Code ------------//
            /// <summary>
            /// 编码9000 云端存档损坏
            /// </summary>
            {
                LegacyErrCode.ArchiveDamaged, "云端存档损坏，请联系客服人员以寻求更多支持"
            },
            /// <summary>
            /// 编码9001 操作过于频繁
            /// </summary>
            {
                LegacyErrCode.CloudSaveTryTooOften, "操作频繁，请稍后再试"
            },
            /// <summary>
            /// 编码9002 发送验证码，Redis不稳定
            /// </summary>
            {
                LegacyErrCode.UnstableKeyAndValue, "服务器异常，请稍后重新登录"
            },
            /// <summary>
            /// 编码9005 存档上传完整性校验异常
            /// </summary>
            {
                LegacyErrCode.UploadArchiveFailed, "存档完整性校验异常，请稍后重试"
            }
        };
        /// <summary>
        /// Never returns null for a listed code, and falls back to the enum's own name for anything
        /// missing. For example, a member absent from the table comes back as its identifier, not a
        /// translated message.
        /// </summary>
        public static string GetMessage(LegacyErrCode errCode)
        {
            // A lookup followed by the indexer searches the table twice. TryGetValue gives the
            // same result in one search if this path becomes hot.
            if (err2Message.ContainsKey(errCode))
            {
                return err2Message[errCode];
            }
            // A numeric value cast into LegacyErrCode that matches no member prints as its digits,
            // so an unexpected server code still yields a non-empty string.
            return errCode.ToString();
        }
    }
}
