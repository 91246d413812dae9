/*
 * Wraps DirectShow cameras behind IImageSource. GetDevices enumerates the cameras, keeps one per
 * name and returns the names backed by an entry in a supported-camera list file and by a connected
 * USB device. GetSources, GetFormats and ApplySettings look cameras up in the dictionary that
 * GetDevices fills, so GetDevices must run first, and a name missing from its last enumeration
 * throws KeyNotFoundException. ApplySettings builds a frame source, sets the pin sizes and starts
 * capture. Its NewFrame and StillFrame callbacks are raised again as OnImageReceived and
 * OnStillImageCaptured until StopCapture detaches and disposes the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Touchless.Vision.Contracts;
using MivaToNS;
using MivaToMain.Util;
using MivaTo;
using Storage;

namespace Camera
{
  using Touchless.Vision.Camera;

  class DirectShowCameraManager : IImageSource
  {
    /// <summary>
    /// Each event stores its delegates in its own EventHandlerList under a static key object, and
    /// the key only needs to be a unique reference.
    /// </summary>
    private static readonly object imageReceivedKey = new object();
    private System.ComponentModel.EventHandlerList imageReceivedHandlers = new System.ComponentModel.EventHandlerList();

    public event EventHandler<ImageEventArgs> OnImageReceived
    {
      add
      {
        imageReceivedHandlers.AddHandler(imageReceivedKey, value);
      }
      remove
      {
        imageReceivedHandlers.RemoveHandler(imageReceivedKey, value);
      }
    }

    private static readonly object stillImageCapturedKey = new object();
    private System.ComponentModel.EventHandlerList stillImageCapturedHandlers = new System.ComponentModel.EventHandlerList();
    /// <summary>
    /// GetDevices fills this with the first camera seen for each name, including cameras that
    /// FilterSupportedCameras later drops from its result.
    /// </summary>
    private Dictionary<string, Camera> cameras = new Dictionary<string, Camera>();
    /// <summary>
    /// ApplySettings sets this and StopCapture resets it to null, so null means no capture is
    /// running.
    /// </summary>
    private CameraFrameSource frameSource = null;

    public event EventHandler<ImageEventArgs> OnStillImageCaptured
    {
      add
      {
        stillImageCapturedHandlers.AddHandler(stillImageCapturedKey, value);
      }
      remove
      {
        stillImageCapturedHandlers.RemoveHandler(stillImageCapturedKey, value);
      }
    }

    public DirectShowCameraManager()
    {
    }

    /// <summary>
    /// Keeps a list-file entry when its ID is not the excluded ID, its ID appears in the DeviceID
    /// of some connected USB device, and its name was enumerated. Names come back in file order,
    /// and a missing file gives an empty list.
    /// </summary>
    private List<string> FilterSupportedCameras(List<string> cameraNames)
    {
      List<string> supported = new List<string>();

      string listPath = Helper.GetInstallDir() + w.ResourceStrings.bfv(38462);
      if (System.IO.File.Exists(listPath))
      {
        string[] lines = System.IO.File.ReadAllLines(listPath);
        List<string> entries = new List<string>();
        List<USBDeviceInfo> usbDevices;
        foreach (var line in lines)
        {
          // Only the text before the separator string on each line is kept as the entry.
          string entry = WindowEffects.StringHelper.TextBefore(line, w.ResourceStrings.bfv(38510));
          entries.Add(entry);
        }

        usbDevices = USBDeviceInfo.GetUSBDevices();
        foreach (var entry in entries)
        {
          CameraCandidate candidate = new CameraCandidate
          {
            supportedCamera = new SupportedCamera(entry)
          };

          // The checks short-circuit in order, so the excluded ID skips the USB scan and the name
          // lookup.
          if (candidate.supportedCamera.ID != w.ResourceStrings.bfv(25430)
              && usbDevices.Exists(candidate.MatchesDevice)
              && cameraNames.Contains(candidate.supportedCamera.Name))
          {
            supported.Add(candidate.supportedCamera.Name);
          }
        }
      }

      return supported;
    }

    public string[] GetSources(string cameraName)
    {
      return cameras[cameraName].SupportedCapturePinResolutions.ToArray();
    }

    public string[] GetFormats(string cameraName)
    {
      Camera camera = cameras[cameraName];

      if (camera.SupportedStillPinResolutions != null && camera.SupportedStillPinResolutions.Count > 0)
      {
        return camera.SupportedStillPinResolutions.ToArray();
      }

      return new string[] { };
    }

    public string[] GetDevices()
    {
      // Clearing first means a camera unplugged since the last call can no longer be found by
      // name.
      cameras.Clear();

      List<string> uniqueCameraModels = new List<string>();
      IEnumerator<Camera> enumerator = CameraService.AvailableCameras.GetEnumerator();

      try
      {
        while (enumerator.MoveNext())
        {
          Camera camera = enumerator.Current;

          SessionStore.GetInstance().LogMessage(w.ResourceStrings.bfv(38534) + camera.Name);

          // After the first camera with a given name, later ones with that name are logged but
          // skipped, since the dictionary is keyed by name.
          if (uniqueCameraModels.Contains(camera.Name)) continue;
          uniqueCameraModels.Add(camera.Name);
          cameras.Add(camera.Name, camera);
        }
      }
      finally
      {
        if (enumerator != null)
          enumerator.Dispose();
      }

      return FilterSupportedCameras(uniqueCameraModels).ToArray();
    }

    public void ShowPropertiesDialog()
    {
      if (frameSource != null)
      {
        frameSource.Camera.ShowPropertiesDialog();
      }
    }

    /// <summary>
    /// Null or empty text, or text containing the marker (compared after lower-casing), yields 0x0.
    /// Otherwise the text is split on the separator and the first two parts are parsed as width and
    /// height, so missing or non-numeric parts throw.
    /// </summary>
    private System.Drawing.Size ParseResolution(string resolution)
    {
      if (resolution == null || resolution.Equals("") || resolution.ToLower().Contains(w.ResourceStrings.bfv(38594)))
        return new System.Drawing.Size(0, 0);

      string[] parts = resolution.Split(new string[] { w.ResourceStrings.bfv(38604) }, StringSplitOptions.None);
      int width = int.Parse(parts[0]);
      int height = int.Parse(parts[1]);
      return new System.Drawing.Size(width, height);
    }

    public void ApplySettings(string cameraName, string captureImageResolution, string stillImageResolution)
    {
      // When this flag is false nothing is applied and any running capture keeps going.
      if (!w.ResourceStrings.bfu(356)) return;

      SessionStore.GetInstance().LogMessage(w.ResourceStrings.bfv(38614) + cameraName + w.ResourceStrings.bfv(14280) + captureImageResolution);

      // StopCapture stops and disposes the current source, so a running camera is released
      // before the new one opens.
      if (frameSource != null)
        StopCapture();

      Camera camera = cameras[cameraName];

      if (camera == null)
        return;

      frameSource = new CameraFrameSource(camera);

      // Each resolution string is parsed once per dimension, and a marker value leaves that pin at
      // 0x0.
      frameSource.Camera.CapturePinWidth = ParseResolution(captureImageResolution).Width;
      frameSource.Camera.CapturePinHeight = ParseResolution(captureImageResolution).Height;
      frameSource.Camera.StillPinWidth = ParseResolution(stillImageResolution).Width;
      frameSource.Camera.StillPinHeight = ParseResolution(stillImageResolution).Height;
      frameSource.Camera.Fps = 20;

      frameSource.NewFrame += OnNewFrame;
      frameSource.StillFrame += OnStillFrame;

      frameSource.StartFrameCapture();

      SessionStore.GetInstance().LogMessage(w.ResourceStrings.bfv(38680));
    }

    public void StopCapture()
    {
      if (frameSource == null)
        return;

      // Detaching before stopping keeps frames that arrive during shutdown from being raised
      // again.
      frameSource.NewFrame -= OnNewFrame;
      frameSource.StillFrame -= OnStillFrame;
      frameSource.StopFrameCapture();

      frameSource.Camera.Dispose();
      frameSource = null;
    }

    public void StartCapture()
    {
      // ApplySettings has already started the frame capture.
    }

    private void OnStillFrame(IFrameSource source, Frame frame, double fps)
    {
      SessionStore.GetInstance().LogMessage(w.ResourceStrings.bfv(38756));
      Console.WriteLine(w.ResourceStrings.bfv(38830));

      ImageEventArgs args = new ImageEventArgs(frame.Image);
      RaiseStillImageCaptured(args);
    }

    private void RaiseStillImageCaptured(ImageEventArgs args)
    {
      // The list returns the combined delegate for the key, or null when nothing subscribed.
      // Handlers receive a null sender.
      EventHandler<ImageEventArgs> handler = (EventHandler<ImageEventArgs>)stillImageCapturedHandlers[stillImageCapturedKey];

      if (handler != null)
        handler(null, args);
    }

    private void OnNewFrame(IFrameSource source, Frame frame, double fps)
    {

      ImageEventArgs args = new ImageEventArgs(frame.Image);

      RaiseImageReceived(args);
    }

    private void RaiseImageReceived(ImageEventArgs args)
    {
      EventHandler<ImageEventArgs> handler = (EventHandler<ImageEventArgs>)imageReceivedHandlers[imageReceivedKey];

      if (handler != null)
        handler(null, args);
    }

    /// <summary>
    /// Holds one list entry so that its MatchesDevice can serve as the predicate for List.Exists.
    /// </summary>
    private sealed class CameraCandidate
    {
      public SupportedCamera supportedCamera;

      internal bool MatchesDevice(USBDeviceInfo usb)
      {
        // A DeviceID containing the listed ID anywhere counts as a match.
        return usb.DeviceID.Contains(supportedCamera.ID);
      }
    }
  }
}
