namespace BraroNia.Common.Utils
{
    /// <summary>
    /// One fixed UI text in each language; the fields are named by language code, since
    /// LocalizeManager picks one by name.
    /// </summary>
    public class TextNode
    {
        public string zh;
        public string en;
        public string vi;
    }
}
