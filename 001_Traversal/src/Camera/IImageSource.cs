using System;
using MivaToNS;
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
