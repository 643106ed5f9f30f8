namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Error codes of the legacy account and cloud-save servers. Each member's name is also its
    /// I2 term ("Err/" + name) and its last-resort text, so names are part of the data.
    /// Numbers follow ErrCodeLocalize's comments: the 1xx Account block runs #100 to #149 in table
    /// order, the cloud-save codes are 9xxx. The codes without a stated number come first.
    /// </summary>
    public enum LegacyErrCode
    {
        Success,
        ConnectFailed,
        Internal,
        Timeout,
        NotFound,
        ConnectServerFailed,
        TooFrequent,
        Already,
        InconsistentVersion,
        GbossnAnalysisError,
        GbossnAccountNotVerified,
        GbossnDenyAccess,
        Unknow_error,
        ConnectError,
        Account_forbidden,
        Operate_too_often,
        Net_err_try_again,

        // ------------ 1xx Account ------------//
        AccountInvalidPassword = 100,
        AccountMismatch = 101,
        AccountBanned = 102,
        AccountAlreadyExisted = 103,
        AccountIdFormatError = 104,
        AccountPasswordFormatError = 105,
        AccountRegistryFormatError = 106,
        AccountTypeConflicted = 107,
        AccountTypeAlreadyBinded = 108,
        ServerNoAvailableGame = 109,
        ServerUCenter = 110,
        ServerLogin = 111,
        ServerGateway = 112,
        ServerGame = 113,
        ServerFight = 114,
        ServerChat = 115,
        ServerAssets = 116,
        ServerFriend = 117,
        ServerRepo = 118,
        ServerDispatcher = 119,
        ServerSdk = 120,
        SessionInvalidToken = 121,
        SessionUncreatedUser = 122,
        SessionInvalidSignature = 123,
        RepoUploadFailed = 124,
        RepoSaveNotExist = 125,
        AccountOpenIdBindConflict = 126,
        AccountOpenIdBindMostCount = 127,
        RepoAccountSaveNotExist = 128,
        AccountAlreadyAssignOpenId = 129,
        AccountMismatchPlatform = 130,
        SessionMixUpServer = 131,
        RepoSetUserInfoFailed = 132,
        RepoInvalidUserInfo = 133,
        RepoCreateUserFailed = 134,
        GbvMailAlreadyRetrySend = 135,
        GbossnLoginQueueMaxStatusServerBusyNow = 136,
        GbvMobilePhoneVerityFail = 137,
        GbvMailVerityFail = 138,
        GbvMailAddressInvalid = 139,
        EmailFormatError = 140,
        BindInformationError = 141,
        BindNumberMostCount = 142,
        ModifyNumberMostCount = 143,
        BindAccountNotFound = 144,
        BindConflict = 145,
        GbvMailNetworkAbnormal = 146,
        SendMessagePleaseTryAgainLater = 147,
        BandNotCurrentlyAvailable = 148,
        PhoneNumberError = 149,

        // ------------ 9k~ Cloud Save ------------//
        ArchiveDamaged = 9000,
        CloudSaveTryTooOften = 9001,
        UnstableKeyAndValue = 9002,
        UploadArchiveFailed = 9005
    }
}
