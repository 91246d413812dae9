/*
 * Holds the X-ray tab's settings and turns them into a flat key/value map for persistence, then
 * reads them back one key at a time. GetKeyValues writes the bool and int fields as strings and
 * passes the two dictionaries as objects. SetKeyValue takes the same keys, parses the strings and
 * casts the dictionaries back. Several keys differ from the field names they fill, so a round trip
 * depends on the key strings in both methods staying identical.
 */
using System.Collections.Generic;
using MivaToNS.Persistence;

namespace MivaToMain.Settings
{
    public class XRaySettings : ITabSettings
    {
        public string ContrastFilterStrength;
        public bool SimulationMode;
        public bool NoPrompt;
        public bool GenerateCompositeImage;

        internal bool EnableConvolutionMask;
        internal bool EnableColorInversion;
        internal int ContrastLevel;
        /// <summary>
        /// Starts non-null so GetKeyValues works before anything is loaded; SetKeyValue then
        /// replaces it with the stored instance.
        /// </summary>
        internal Dictionary<string, string> FilterMappings = new Dictionary<string, string>();

        // Pixel size of the sensor in µm, and the ruler's calibration ratio per sensor.
        internal int PixelSize;
        internal Dictionary<string, string> SensorCalibrations = new Dictionary<string, string>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTabName()
        {
            return "X-ray设置";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.Dictionary<string, object> GetKeyValues()
        {
            // For example, PixelSize 12 is written as "12" and true as "True", and SetKeyValue's
            // TryParse calls read these back.
            return new Dictionary<string, object>
            {
               {"contrastFilterStrength",ContrastFilterStrength},
               {"linkTWAINWANT",EnableConvolutionMask.ToString()},
               {"simulationMode",SimulationMode.ToString()},
               {"afterCapturedInstantLoad",EnableColorInversion.ToString()},
               {"currentUnit",ContrastLevel.ToString()},
               {"Demo_Dict",FilterMappings},
               {"noPrompt",NoPrompt.ToString()},
               {"generateCompositeImage",GenerateCompositeImage.ToString()},
               {"pixelSize",PixelSize.ToString()},
               {"sensorCalibration",SensorCalibrations},
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetKeyValue(string key, object objValue)
        {
            // An unknown key matches no case and leaves every field unchanged.
            switch (key)
            {
                case "contrastFilterStrength":
                    {
                        // A direct cast: a null value is accepted, but a non-string value throws.
                        ContrastFilterStrength = (string)objValue;
                        return;
                    }
                case "linkTWAINWANT":
                    // If parsing fails, including on null, TryParse writes false, so a bad value
                    // resets the field instead of keeping its old value.
                    bool.TryParse((string)objValue, out EnableConvolutionMask);
                    return;
                case "simulationMode":
                    bool.TryParse((string)objValue, out SimulationMode);
                    return;
                case "afterCapturedInstantLoad":
                    bool.TryParse((string)objValue, out EnableColorInversion);
                    // Nothing follows the switch, so this break ends the method just like the
                    // returns.
                    break;
                case "currentUnit":
                    // A value such as "abc" fails to parse and sets the level to 0.
                    int.TryParse((string)objValue, out ContrastLevel);
                    return;
                case "Demo_Dict":
                    // The stored object must really be a Dictionary<string, string>, and it is
                    // kept as is rather than copied.
                    FilterMappings = (Dictionary<string, string>)objValue;
                    return;
                case "noPrompt":
                    bool.TryParse((string)objValue, out NoPrompt);
                    return;
                case "generateCompositeImage":
                    bool.TryParse((string)objValue, out GenerateCompositeImage);
                    return;
                case "pixelSize":
                    int.TryParse((string)objValue, out PixelSize);
                    return;
                case "sensorCalibration":
                    SensorCalibrations = (Dictionary<string, string>)objValue;
                    return;
            }
        }
    }
}
