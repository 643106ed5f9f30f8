namespace Generated.LanreVio
{
    /// <summary>
    /// Result codes of the cloud-save gateway (a UInt16 on the wire), and the client's own codes
    /// for what it finds in a download (9xxx, as ErrorCode values in CloudSaveClient). Localization
    /// shows each as the LegacyErrCode of the same number.
    /// </summary>
    public enum Err : ushort
    {
        Success = 0,
        /// <summary>An upload whose sign, length or data did not check out.</summary>
        Invalid = 1,
        Operate_too_often = 2,
        Record_cannot_find = 125,
        /// <summary>The player's save is bound to another device.</summary>
        Record_different_device = 126,
        Record_bind_max = 127,
        Record_bind_limit = 128,
        /// <summary>The save was made by a newer game version than the one asking.</summary>
        Version_not_match = 129,
        remoteCloudSaveDataBroke = 9000,
        UnExpectedException = 9004,
        DataHashChanged = 9005,
    }
}
