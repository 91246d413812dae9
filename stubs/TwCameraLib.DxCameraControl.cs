// Stand-in for TwCameraLib.DxCameraControl, the DirectX camera control. It works over the same
// folder camera as the Touchless stand-in (see FrameFolder.cs, environment variable
// TRAVERSAL_CAMERA_DIR): the preview shows the folder's image files in name order, cycled on a
// timer, and TakePhotoAsync delivers the encoded bytes (the file content) of the frame on show.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Stubs;

namespace TwCameraLib
{
    public class DxCameraControl : Control
    {
        private const int PreviewFramesPerSecond = 30;

        private readonly object sync = new object();
        private FrameCycler cycler;
        private Bitmap currentFrame;

        public DxCameraControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Raised, on a worker thread, with the encoded bytes of the photo taken by TakePhotoAsync.
        /// </summary>
        public event Action<byte[]> PhotoCaptured;

        /// <summary>
        /// The names of the attached cameras: the folder camera, when there is one.
        /// </summary>
        public List<string> GetAvailableCameras()
        {
            List<string> cameras = new List<string>();
            string folder = FrameFolder.GetFolder();
            if (folder != null)
            {
                cameras.Add(FrameFolder.GetCameraName(folder));
            }
            return cameras;
        }

        /// <summary>
        /// The media types of a camera, one per distinct frame size ("WIDTHxHEIGHT"); an unknown
        /// camera has none.
        /// </summary>
        public List<string> GetMediaTypeList(string cameraId)
        {
            string folder = FindFolder(cameraId);
            return folder == null ? new List<string>() : FrameFolder.GetResolutions(folder, "x");
        }

        /// <summary>
        /// Stops any running preview and starts showing the camera's frames. An unknown camera
        /// leaves the control without a preview; the media type index only selects a format and
        /// the frames keep their own size on screen (scaled to fit).
        /// </summary>
        public void StartPreview(string cameraId, int mediaTypeIndex)
        {
            StopPreview();
            string folder = FindFolder(cameraId);
            if (folder == null)
            {
                return;
            }
            FrameCycler started = new FrameCycler(folder);
            started.FrameChanged += OnFrameChanged;
            lock (sync)
            {
                cycler = started;
            }
            started.Start(PreviewFramesPerSecond);
        }

        public void StopPreview()
        {
            FrameCycler stopped;
            lock (sync)
            {
                stopped = cycler;
                cycler = null;
            }
            if (stopped != null)
            {
                stopped.Stop();
                stopped.FrameChanged -= OnFrameChanged;
            }
        }

        /// <summary>
        /// Takes the frame on show as a photo and returns at once; PhotoCaptured follows on a
        /// worker thread. Without a running preview there is no frame and no photo.
        /// </summary>
        public void TakePhotoAsync()
        {
            string file;
            lock (sync)
            {
                file = cycler == null ? null : cycler.CurrentFile;
            }
            if (file == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                byte[] bytes;
                try
                {
                    bytes = File.ReadAllBytes(file);
                }
                catch (IOException)
                {
                    return;
                }
                Action<byte[]> handler = PhotoCaptured;
                if (handler != null)
                {
                    handler(bytes);
                }
            });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (sync)
            {
                if (currentFrame == null || currentFrame.Width == 0 || currentFrame.Height == 0)
                {
                    return;
                }
                float scale = Math.Min((float)ClientSize.Width / currentFrame.Width, (float)ClientSize.Height / currentFrame.Height);
                float width = currentFrame.Width * scale;
                float height = currentFrame.Height * scale;
                e.Graphics.DrawImage(currentFrame, (ClientSize.Width - width) / 2, (ClientSize.Height - height) / 2, width, height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopPreview();
                lock (sync)
                {
                    if (currentFrame != null)
                    {
                        currentFrame.Dispose();
                        currentFrame = null;
                    }
                }
            }
            base.Dispose(disposing);
        }

        private static string FindFolder(string cameraId)
        {
            string folder = FrameFolder.GetFolder();
            if (folder == null || cameraId != FrameFolder.GetCameraName(folder))
            {
                return null;
            }
            return folder;
        }

        private void OnFrameChanged(string file)
        {
            Bitmap frame;
            try
            {
                frame = FrameFolder.LoadFrame(file);
            }
            catch (Exception)
            {
                return;
            }
            lock (sync)
            {
                if (currentFrame != null)
                {
                    currentFrame.Dispose();
                }
                currentFrame = frame;
            }
            if (IsHandleCreated && !IsDisposed)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(Invalidate));
                }
                catch (InvalidOperationException)
                {
                    // The handle went away between the check and the call.
                }
            }
        }
    }
}
