namespace Generated.LanreVio
{
    /// <summary>A game's cloud-save data, as its CloudSaveDataUtil makes and reads it.</summary>
    public interface ICloudSaveData
    {
    }

    /// <summary>The extra data a game sends beside a cloud save (CloudSaveDataUtil.GetExtraData).</summary>
    public interface ICloudSaveDataExtra
    {
    }
}
