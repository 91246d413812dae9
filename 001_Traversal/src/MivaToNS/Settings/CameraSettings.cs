/*
 * Holds the capture tab's camera and resolution preferences and converts them to and from a flat
 * map of string keys for persistence. GetKeyValues writes every field under a fixed key, turning
 * the four flags into "True" or "False" text, and SetKeyValue reads each key back. The key
 * spellings in both methods must therefore stay identical for a value to survive a save and load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MivaToNS.Persistence;

namespace MivaToNS.Settings
{
    public class CameraSettings : ITabSettings
    {
        public string DefaultCamera;
        public string DefaultResolution;
        public string DefaultStillResolution;

        public bool RememberLastUsedCamera;
        public bool RememberLastUsedResolution;

        public bool UseHardwareAcceleration;
        public bool UseCaptureAutoImport;

        public string LastUsedCamera;
        public string LastUsedResolution;
        public string LastUsedStillResolution;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTabName()
        {
            return "Capture";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<string, object> GetKeyValues()
        {
            // Strings are stored as they are, null included, while booleans go through ToString.
            // The resulting "True" or "False" is accepted by Boolean.TryParse in SetKeyValue. The
            // key "useHardwareAcceleratedRendering" differs from the field name
            // UseHardwareAcceleration, and both methods use the same spelling.
            return new Dictionary<string, object>
                       {
                           {"defaultCamera", DefaultCamera},
                           {"defaultResolution", DefaultResolution},
                           {"lastusedCamera", LastUsedCamera},
                           {"lastusedResolution", LastUsedResolution},
                           {"lastusedStillResolution", LastUsedStillResolution},
                           {"defaultStillResolution", DefaultStillResolution},

                           {"rememberLastUsedCamera", RememberLastUsedCamera.ToString()},
                           {"rememberLastUsedResolution", RememberLastUsedResolution.ToString()},
                           {"useHardwareAcceleratedRendering", UseHardwareAcceleration.ToString()},
                           {"useCaptureAutoImport", UseCaptureAutoImport.ToString()}
                       };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKeyValue(string key, object objValue)
        {
            // Unknown keys fall through with no effect. A string field given a non-string object
            // throws InvalidCastException, while a null object is simply assigned as null.
            switch (key)
            {
                case "defaultCamera":
                    DefaultCamera = (string) objValue;
                    break;
                case "defaultResolution":
                    DefaultResolution = (string) objValue;
                    break;
                case "lastusedCamera":
                    LastUsedCamera = (string) objValue;
                    break;
                case "lastusedResolution":
                    LastUsedResolution = (string) objValue;
                    break;
                case "lastusedStillResolution":
                    LastUsedStillResolution = (string) objValue;
                    break;
                case "defaultStillResolution":
                    DefaultStillResolution = (string) objValue;
                    break;
                // TryParse writes false into the field whenever the text is null or not a boolean,
                // so for example "yes" turns the flag off rather than keeping its earlier value.
                case "rememberLastUsedCamera":
                    Boolean.TryParse((String) objValue, out RememberLastUsedCamera);
                    break;
                case "rememberLastUsedResolution":
                    Boolean.TryParse((String) objValue, out RememberLastUsedResolution);
                    break;
                case "useHardwareAcceleratedRendering":
                    Boolean.TryParse((String) objValue, out UseHardwareAcceleration);
                    break;
                case "useCaptureAutoImport":
                    Boolean.TryParse((String) objValue, out UseCaptureAutoImport);
                    break;
            }
        }
    }
}
