// Shared by the webcam stand-ins (Touchless.Camera.cs and TwCameraLib.DxCameraControl.cs): a
// camera is a folder of image files, named by the environment variable TRAVERSAL_CAMERA_DIR,
// whose files (in name order) are the frames, shown one after another on a timer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

namespace Stubs
{
    internal static class FrameFolder
    {
        internal const string EnvironmentVariable = "TRAVERSAL_CAMERA_DIR";

        private static readonly string[] ImageExtensions = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };

        /// <summary>
        /// The camera folder, or null when the variable is unset or empty or names no folder
        /// (then there is no camera).
        /// </summary>
        internal static string GetFolder()
        {
            string folder = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return null;
            }
            return Path.GetFullPath(folder);
        }

        /// <summary>
        /// The camera's name is the folder's own name.
        /// </summary>
        internal static string GetCameraName(string folder)
        {
            return new DirectoryInfo(folder).Name;
        }

        internal static string[] GetFrameFiles(string folder)
        {
            List<string> files = new List<string>();
            foreach (string file in Directory.GetFiles(folder))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (Array.IndexOf(ImageExtensions, extension) >= 0)
                {
                    files.Add(file);
                }
            }
            files.Sort(StringComparer.Ordinal);
            return files.ToArray();
        }

        /// <summary>
        /// Loads a frame into memory, so the file stays free to be replaced.
        /// </summary>
        internal static Bitmap LoadFrame(string path)
        {
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// The distinct sizes of the frames, as width, separator and height, in frame order; files
        /// that are not readable images are left out.
        /// </summary>
        internal static List<string> GetResolutions(string folder, string separator)
        {
            List<string> resolutions = new List<string>();
            foreach (string file in GetFrameFiles(folder))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    using (Image image = Image.FromStream(stream, false, false))
                    {
                        string resolution = image.Width + separator + image.Height;
                        if (!resolutions.Contains(resolution))
                        {
                            resolutions.Add(resolution);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return resolutions;
        }

        /// <summary>
        /// Gives the frame at the wanted size; a zero or negative size keeps the file's size.
        /// </summary>
        internal static Bitmap Resize(Bitmap frame, int width, int height)
        {
            if (width <= 0 || height <= 0 || (frame.Width == width && frame.Height == height))
            {
                return frame;
            }
            Bitmap resized = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(resized))
            {
                graphics.DrawImage(frame, 0, 0, width, height);
            }
            frame.Dispose();
            return resized;
        }
    }

    /// <summary>
    /// Steps through the frame files of a folder on a timer thread, starting with the first file
    /// and wrapping round after the last; the folder is listed again at every step.
    /// </summary>
    internal sealed class FrameCycler
    {
        private readonly object sync = new object();
        private readonly string folder;
        private Timer timer;
        private int intervalMilliseconds;
        private int nextIndex;
        private string currentFile;
        private Thread tickThread;

        internal FrameCycler(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Raised on the timer thread with the file of the new current frame.
        /// </summary>
        internal event Action<string> FrameChanged;

        internal string CurrentFile
        {
            get
            {
                lock (sync)
                {
                    return currentFile;
                }
            }
        }

        internal void Start(int framesPerSecond)
        {
            lock (sync)
            {
                if (timer != null)
                {
                    return;
                }
                intervalMilliseconds = 1000 / Math.Max(1, Math.Min(framesPerSecond, 1000));
                nextIndex = 0;
                timer = new Timer(OnTick, null, 0, Timeout.Infinite);
            }
        }

        internal void Stop()
        {
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                // Waits for a tick that is raising a frame, so none is raised after Stop returns;
                // a handler that stops the cycler from inside that tick does not wait for itself.
                while (tickThread != null && tickThread != Thread.CurrentThread)
                {
                    Monitor.Wait(sync);
                }
            }
        }

        private void OnTick(object state)
        {
            string file = null;
            lock (sync)
            {
                if (timer == null)
                {
                    return;
                }
                string[] files = Directory.Exists(folder) ? FrameFolder.GetFrameFiles(folder) : new string[0];
                if (files.Length > 0)
                {
                    if (nextIndex >= files.Length)
                    {
                        nextIndex = 0;
                    }
                    file = files[nextIndex];
                    nextIndex++;
                    currentFile = file;
                }
                tickThread = Thread.CurrentThread;
            }

            try
            {
                Action<string> handler = FrameChanged;
                if (file != null && handler != null)
                {
                    handler(file);
                }
            }
            finally
            {
                lock (sync)
                {
                    tickThread = null;
                    Monitor.PulseAll(sync);
                    if (timer != null)
                    {
                        timer.Change(intervalMilliseconds, Timeout.Infinite);
                    }
                }
            }
        }
    }
}
