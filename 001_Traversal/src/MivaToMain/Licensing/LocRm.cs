namespace MivaToMain.Licensing
{
    /// <summary>
    /// The program's localized-message lookup; gives the key itself, as no message table ships.
    /// </summary>
    internal static class LocRm
    {
        internal static string GetString(string key)
        {
            return key;
        }
    }
}
