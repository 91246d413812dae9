using System.Collections.Generic;
using MivaToNS.Persistence;

namespace MivaToMain.Settings
{
    /// <summary>
    /// Settings tab saved as string values, except the mapping dictionary, and restored through
    /// SetKeyValue.
    /// </summary>
    public class XRaySettings : ITabSettings
    {
        public string ContrastFilterStrength;
        public bool SimulationMode;

        internal bool EnhancementEnabled;
        internal bool InvertColors;
        internal int ContrastLevel;
        internal Dictionary<string, string> FilterMappings;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTabName()
        {
            return "X-ray设置";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.Dictionary<string, object> GetKeyValues()
        {
            // Stored key names differ from the field names; SetKeyValue must use the same keys for
            // values to load back.
            return new Dictionary<string, object>
            {
               {"contrastFilterStrength",ContrastFilterStrength},
               {"linkTWAINWANT",EnhancementEnabled.ToString()},
               {"simulationMode",SimulationMode.ToString()},
               {"afterCapturedInstantLoad",InvertColors.ToString()},
               {"currentUnit",ContrastLevel.ToString()},
               {"Demo_Dict",FilterMappings},
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetKeyValue(string key, object objValue)
        {
            switch (key)
            {
                case "contrastFilterStrength":
                    {
                        ContrastFilterStrength = (string)objValue;
                        return;
                    }
                case "linkTWAINWANT":
                    // Unparsable text leaves the field false, because TryParse writes the default
                    // on failure.
                    bool.TryParse((string)objValue, out EnhancementEnabled);
                    return;
                case "simulationMode":
                    bool.TryParse((string)objValue, out SimulationMode);
                    return;
                case "afterCapturedInstantLoad":
                    bool.TryParse((string)objValue, out InvertColors);
                    break;
                case "currentUnit":
                    // Unparsable text sets ContrastLevel to 0; a value that is not a string throws
                    // at the cast.
                    int.TryParse((string)objValue, out ContrastLevel);
                    return;
                case "Demo_Dict":
                    FilterMappings = (Dictionary<string, string>)objValue;
                    return;
            }
        }
    }
}
