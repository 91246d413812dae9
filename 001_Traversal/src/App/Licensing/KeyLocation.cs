using MivaTo;
using System;
using MivaToNS;
using MivaToMain;
using MivaToNS.Settings;
using MivaToNS.Editor.History;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
namespace App.Licensing {
    internal enum KeyLocation {
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             Inbuilt,
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             ExternalAssembly,
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]             HDD
    }
}
namespace MivaToNS.Persistence {
    /// <summary>
    /// Settings for one tab, exposed as a name plus a key/value map so they can be saved and
    /// restored generically.
    /// </summary>
    internal interface ITabSettings {
        string GetTabName();
        Dictionary<string,object> GetKeyValues();
        void SetKeyValue(string  key,object  value);
    }
}
namespace Camera {
    /// <summary>
    /// A capture source. Devices are listed first, then sources and formats for a chosen device,
    /// then ApplySettings is called before StartCapture.
    /// </summary>
    internal interface IImageSource {
        event EventHandler<ImageEventArgs > OnImageReceived;
        event EventHandler<ImageEventArgs> OnStillImageCaptured;
        string[] GetDevices();
        string[] GetSources(string  device);
        string[] GetFormats(string  device);
        void ApplySettings(string  device,string  source,string  format);
        void StartCapture();
        void StopCapture();
    }
}
namespace Traversal {
    /// <summary>
    /// Settings that can take part in undo history. State is captured with GetSettingsState and
    /// restored with SetSettingsState.
    /// </summary>
    internal interface IUndoableSettings {
        void RunCallbacks();
        /// <summary>
        /// Returns whether the settings were applied to the other instance.
        /// </summary>
        bool ApplyTo(IUndoableSettings  other);
        void Dispose();
        SettingsState GetSettingsState();
        void SetSettingsState(SettingsState  state);
    }
}
namespace MivaTo {
    public enum ImageType {
        Color,
        BW,
        Gray
    }
}
namespace MivaToMain {
    public delegate void  JoystickNotify();
}
namespace MivaToMain.Camera {
    public enum CameraManagerType {
        DirectShow,
        DirectX
    }
}
namespace MivaToMain.Measurement {
    public enum MeasureUnit {
        Pixel,
        Micron,
        Milimeter,
        Inch
    }
}
namespace MivaToNS {
    public enum DialogSwitch {
        None,
        Camera,
        XRay,
        XRayTemplate,
        XRaySingleMode
    }
}
namespace MivaToNS.Settings {
    public interface ILocalization {
        bool IsLocalizationEnabled {get;set;}
        void InitializeLocalization();
    }
}
