namespace MivaToNS.Properties.NewResources
{
    /// <summary>
    /// Texts of the editor's output formats. ImageUtil.ChangeColorType compares the chosen text
    /// against its own "B/W" and "Gray".
    /// </summary>
    internal enum TXT
    {
        ImageBWOutputFormat,
        ImageGrayOutputFormat,
        ImageColorOutputFormat
    }

    internal static class UtilityNS
    {
        internal static string GetText(TXT text)
        {
            switch (text)
            {
                case TXT.ImageBWOutputFormat:
                    return "B/W";
                case TXT.ImageGrayOutputFormat:
                    return "Gray";
                default:
                    return "Color";
            }
        }
    }
}
