namespace MivaToNS.Persistence
{
    static class GlobalAccess
    {
        /// <summary>
        /// The settings file in the user's application-data folder.
        /// </summary>
        public static string SettingsSavePath
        {
            get { return MivaTo.Helper.GetSettingsFilePath(); }
        }
    }
}
