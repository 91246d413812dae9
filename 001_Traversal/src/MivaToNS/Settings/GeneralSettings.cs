using System.Collections.Generic;
using MivaToNS.Persistence;

namespace MivaToNS.Settings
{
    /// <summary>
    /// Language, icon and the capture modes that the start and the main window read.
    /// </summary>
    public class GeneralSettings : ITabSettings
    {
        public string Language;
        public string IconFile;
        public bool SingleCaptureMode;
        public bool HiddenMode;
        public bool ContinousMode;

        public string GetTabName()
        {
            return "GeneralSettings";
        }

        public Dictionary<string, object> GetKeyValues()
        {
            return new Dictionary<string, object>
            {
                {"language", Language},
                {"iconFile", IconFile},
                {"singleCaptureMode", SingleCaptureMode.ToString()},
                {"hiddenMode", HiddenMode.ToString()},
                {"continousMode", ContinousMode.ToString()}
            };
        }

        public void SetKeyValue(string key, object objValue)
        {
            switch (key)
            {
                case "language":
                    Language = (string)objValue;
                    break;
                case "iconFile":
                    IconFile = (string)objValue;
                    break;
                case "singleCaptureMode":
                    bool.TryParse((string)objValue, out SingleCaptureMode);
                    break;
                case "hiddenMode":
                    bool.TryParse((string)objValue, out HiddenMode);
                    break;
                case "continousMode":
                    bool.TryParse((string)objValue, out ContinousMode);
                    break;
            }
        }
    }
}
