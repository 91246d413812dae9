// Stand-in for the Touchless webcam SDK (Touchless.Vision.Camera and Touchless.Vision.Contracts).
// The only camera is the folder named by the environment variable TRAVERSAL_CAMERA_DIR (see
// FrameFolder.cs): its image files, in name order, are the frames, cycled at the camera's frame
// rate. A frame file whose name starts with "still" also stands for a press of the camera's
// snapshot button: after its live frame the same frame is raised as the still frame. With the
// variable unset or empty there is no camera. Its resolutions are written with the program's own
// (hidden) width-height separator, as the program parses them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Stubs;

namespace Touchless.Vision.Contracts
{
    public interface IFrameSource
    {
    }

    public class Frame
    {
        public Frame(Bitmap image)
        {
            Image = image;
        }

        public Bitmap Image { get; private set; }
    }
}

namespace Touchless.Vision.Camera
{
    using Touchless.Vision.Contracts;

    public static class CameraService
    {
        /// <summary>
        /// Lists the cameras afresh on every call.
        /// </summary>
        public static IList<Camera> AvailableCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                string folder = FrameFolder.GetFolder();
                if (folder != null)
                {
                    cameras.Add(new Camera(folder));
                }
                return cameras;
            }
        }
    }

    public class Camera : IDisposable
    {
        private readonly string folder;
        private List<string> resolutions;

        internal Camera(string folder)
        {
            this.folder = folder;
            Name = FrameFolder.GetCameraName(folder);
            Fps = 30;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The distinct frame sizes of the folder, written with the separator the program splits
        /// them on (a hidden string, so its placeholder).
        /// </summary>
        public List<string> SupportedCapturePinResolutions
        {
            get
            {
                return GetResolutions();
            }
        }

        public List<string> SupportedStillPinResolutions
        {
            get
            {
                return GetResolutions();
            }
        }

        /// <summary>
        /// Live frames are scaled to this size; 0 keeps each file's size.
        /// </summary>
        public int CapturePinWidth { get; set; }

        public int CapturePinHeight { get; set; }

        /// <summary>
        /// Still frames are scaled to this size; 0 keeps each file's size.
        /// </summary>
        public int StillPinWidth { get; set; }

        public int StillPinHeight { get; set; }

        public int Fps { get; set; }

        internal string Folder
        {
            get
            {
                return folder;
            }
        }

        /// <summary>
        /// The folder camera has no driver property page; the call does nothing.
        /// </summary>
        public void ShowPropertiesDialog()
        {
        }

        public void Dispose()
        {
            resolutions = null;
        }

        private List<string> GetResolutions()
        {
            if (resolutions == null)
            {
                resolutions = Directory.Exists(folder) ? FrameFolder.GetResolutions(folder, w.ResourceStrings.bfv(38604)) : new List<string>();
            }
            return new List<string>(resolutions);
        }
    }

    public class CameraFrameSource : IFrameSource
    {
        private FrameCycler cycler;

        public CameraFrameSource(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }
            Camera = camera;
        }

        public Camera Camera { get; private set; }

        /// <summary>
        /// Raised on the capture thread for every frame, with the frame rate.
        /// </summary>
        public event Action<IFrameSource, Frame, double> NewFrame;

        /// <summary>
        /// Raised on the capture thread when a "still" frame file is reached.
        /// </summary>
        public event Action<IFrameSource, Frame, double> StillFrame;

        public void StartFrameCapture()
        {
            if (cycler != null)
            {
                return;
            }
            cycler = new FrameCycler(Camera.Folder);
            cycler.FrameChanged += OnFrameChanged;
            cycler.Start(Camera.Fps);
        }

        public void StopFrameCapture()
        {
            if (cycler == null)
            {
                return;
            }
            cycler.Stop();
            cycler.FrameChanged -= OnFrameChanged;
            cycler = null;
        }

        private void OnFrameChanged(string file)
        {
            double fps = Math.Max(1, Camera.Fps);
            Bitmap image;
            try
            {
                image = FrameFolder.LoadFrame(file);
            }
            catch (Exception)
            {
                // A file that is not a readable image is skipped, as a dropped frame.
                return;
            }

            Action<IFrameSource, Frame, double> newFrame = NewFrame;
            Action<IFrameSource, Frame, double> stillFrame = StillFrame;
            bool isStill = Path.GetFileName(file).StartsWith("still", StringComparison.OrdinalIgnoreCase);
            Bitmap still = isStill && stillFrame != null ? new Bitmap(image) : null;

            if (newFrame != null)
            {
                newFrame(this, new Frame(FrameFolder.Resize(image, Camera.CapturePinWidth, Camera.CapturePinHeight)), fps);
            }
            else
            {
                image.Dispose();
            }

            if (still != null)
            {
                stillFrame(this, new Frame(FrameFolder.Resize(still, Camera.StillPinWidth, Camera.StillPinHeight)), fps);
            }
        }
    }
}
