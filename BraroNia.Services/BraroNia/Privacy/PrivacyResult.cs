namespace BraroNia.Privacy
{
    /// <summary>
    /// How the consent gate ended. A struct: the manager writes the members of a field it never
    /// assigns.
    /// </summary>
    public struct PrivacyResult
    {
        public bool isOK;
        public string extra;
    }

    /// <summary>How one fetch of the agreements ended; a struct for the same reason.</summary>
    public struct CommonDataResult
    {
        public bool isOK;
        public string extra;
    }
}
