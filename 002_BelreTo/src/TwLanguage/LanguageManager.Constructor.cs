using System.Collections.Generic;

namespace TwLanguage
{
    public partial class LanguageManager
    {
        /// <summary>
        /// Lets the host program name the selected language in place of the selection files.
        /// </summary>
        public delegate string GetSelectedLanguageCustomFunc();

        internal LanguageManager(string languageRootDir)
        {
            this.languageRootDir = languageRootDir;
            this.languageDictionary = new Dictionary<string, string>();
        }
    }
}
