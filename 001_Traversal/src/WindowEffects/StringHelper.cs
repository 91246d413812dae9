namespace WindowEffects
{
    internal static class StringHelper
    {
        /// <summary>
        /// The text before the first occurrence of the marker (all of it when the marker is
        /// absent), trimmed; used to drop a trailing comment from a line of a list file.
        /// </summary>
        internal static string TextBefore(string text, string marker)
        {
            int index = text.IndexOf(marker);
            return (index < 0 ? text : text.Substring(0, index)).Trim();
        }
    }
}
