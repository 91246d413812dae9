using System.IO;
using Microsoft.Win32;

namespace TwLanguage
{
    /// <summary>
    /// Products whose language folder may be named in the registry.
    /// </summary>
    public enum RegistryLanguageProductId
    {
        NotConfigured,
        TSPrintClient,
        TSPrintServer,
        TSScanClient,
        TSScanServer,
        TSWebCamClient,
        TSWebCamServer
    }

    /// <summary>
    /// File, XML and registry names of the language files.
    /// </summary>
    internal static class LanguageStrings
    {
        public static readonly string PathSeparator = Path.DirectorySeparatorChar.ToString();
        public const string LanguageFileExtension = ".lang";
        public const string LanguageFileSearchPattern = "*" + LanguageFileExtension;
        public const string TempFileSuffix = ".tmp";
        public static readonly string LanguagePackFolder = PathSeparator + "Languages";
        public static readonly string SelectedLanguageFileName = PathSeparator + "SelectedLanguage.xml";
        public const string GeneratedFilePrefix = "Language_";
        public const string DefaultLanguage = "English";
        public const string RootElement = "Language";
        public const string ItemElement = "Item";
        public const string ItemXPath = "//" + ItemElement;
        public const string KeyAttribute = "Key";
        public const string ValueAttribute = "Value";
        public const string IndentChars = "\t";
        public const string HashSeparator = "_";
        public const string NoTranslationTag = "NoTranslation";
        public const string NamePropertyName = "Name";
        public const string MergeCompletedMessage = "Merge completed: ";
        public const string MergeCompletedCaption = "Language files";
        public const string ExplorerProcess = "explorer.exe";
        public const string ExplorerSelectArgument = "/select,";
        public const string RegistryKeyPrefix = @"Software\QuaroRio\";
        public const string RegistryValueName = "LanguageDir";
        public const string QuoteCharacter = "\"";
        public const string PrintClientFolder = "TSPrintClient";
        public const string PrintServerFolder = "TSPrintServer";
        public const string ScanClientFolder = "TSScanClient";
        public const string ScanServerFolder = "TSScanServer";
        public const string WebCamClientFolder = "TSWebCamClient";
        public const string WebCamServerFolder = "TSWebCamServer";
        public const string DefaultProductFolder = "";
    }

    internal static class RegistryHelper
    {
        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE; null when the key or value is missing.
        /// </summary>
        public static string GetValue(string keyPath, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key == null ? null : key.GetValue(valueName) as string;
            }
        }
    }
}
