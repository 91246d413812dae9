using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelreTo.Controls;
using Camera;
using JoystickInput;
using MivaToMain.Camera;
using MivaToNS;
using MivaToNS.Persistence;
using Storage;
using TwCameraLib;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>The camera stand-in's folder holds a red 64x48 frame and a blue 32x24 "still" frame.</summary>
    public class CameraTests
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "camtest-" + Guid.NewGuid().ToString("N"));

        public CameraTests()
        {
            string cam = Path.Combine(root, "FolderCam");
            Directory.CreateDirectory(cam);
            SaveFrame(Path.Combine(cam, "a.png"), 64, 48, Color.Red);
            SaveFrame(Path.Combine(cam, "still.png"), 32, 24, Color.Blue);
            Environment.SetEnvironmentVariable("TRAVERSAL_CAMERA_DIR", cam);
            Environment.SetEnvironmentVariable("s8838", Path.Combine(root, "appdata"));
            Environment.SetEnvironmentVariable("s8778", Path.Combine(root, "install"));
        }

        /// <summary>Saves a PNG picture of the given size in one colour.</summary>
        internal static void SaveFrame(string path, int width, int height, Color color)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(path, ImageFormat.Png);
            }
        }

        private static void AssertIsAFrame(Image image)
        {
            var pixel = ((Bitmap)image).GetPixel(image.Width / 2, image.Height / 2).ToArgb();
            Assert.True(image.Width == 64 && pixel == Color.Red.ToArgb() || image.Width == 32 && pixel == Color.Blue.ToArgb());
        }

        [Fact]
        public void CameraWindowListsOpensCollapsesAndCapturesThroughTheDirectXControl()
        {
            var store = SettingsXmlStore.Create();
            store.CameraSection.DefaultCamera = "NoSuchCamera";
            store.CameraSection.RememberLastUsedCamera = false;
            store.SaveSettings();

            using (var control = new DxCameraControl())
            using (var strip = new TwImageListView { DocumentManager = new MemoryDocuments() })
            using (var window = new VideoExamDialog())
            {
                // As the main window joins them (hardware-accelerated path).
                var manager = CameraRegistry.GetCameraManager(CameraManagerType.DirectX, control);
                Assert.Same(manager, CameraRegistry.GetCameraManager(CameraManagerType.DirectX, control));
                window.SetCamera(manager);
                window.OnCaptureClicked += (s, e) => ((Camera.CameraCapture)manager).TakePhoto();
                window.OnImageCaptured += (s, e) =>
                {
                    SessionStore.GetInstance().SaveImage((Bitmap)e.Data);
                    window.Invoke((MethodInvoker)delegate { strip.AddImage((Bitmap)e.Data); });
                };
                window.Show();

                var cameras = Ui.Get<TwComboBox>(window, "CbCameras");
                var resolutions = Ui.Get<TwComboBox>(window, "Resolution");
                Assert.True(Ui.Pump(() => resolutions.SelectedItem != null, 10000));
                Assert.Equal(new object[] { "FolderCam" }, cameras.Items.Cast<object>());
                Assert.Equal("FolderCam", cameras.SelectedItem);
                Assert.Equal(new object[] { "64x48", "32x24" }, resolutions.Items.Cast<object>());

                // Selecting the camera and the resolution opened it twice; one capture still gives one picture.
                Ui.Get<TwButton>(window, "CaptureImageButton").PerformClick();
                Assert.True(Ui.Pump(() => strip.Items.Count == 1, 10000));
                Assert.False(Ui.Pump(() => strip.Items.Count > 1, 1000));
                AssertIsAFrame(strip.Items[0].GetOrginalBitmap());

                Ui.Get<TwButton>(window, "StopButton").PerformClick();
                Assert.Null(Ui.Get<object>(control, "cycler"));

                Ui.Get<Button>(window, "VideoCollapseButton").PerformClick();
                Assert.True(window.IsCollapsed);
                Assert.True(SettingsXmlStore.Create().TabSection.CameraDialogCollapsed);

                // A throwaway control (settings dialog) gets its own manager.
                using (var other = new DxCameraControl())
                    Assert.NotSame(manager, CameraRegistry.GetCameraManager(CameraManagerType.DirectX, other));
            }
        }

        [Fact]
        public void DirectXManagerRunsFromStartToStopAndFeedsEveryStillListener()
        {
            using (var control = new DxCameraControl())
            {
                var manager = (Camera.CameraCapture)CameraRegistry.GetCameraManager(CameraManagerType.DirectX, control);
                Image first = null, second = null;
                manager.OnStillImageCaptured += (s, e) => first = e.Data;
                manager.OnStillImageCaptured += (s, e) => second = e.Data;
                manager.ApplySettings("FolderCam", "64x48", "");
                manager.StartCapture();
                Assert.NotNull(Ui.Get<object>(control, "cycler"));
                Assert.True(Ui.Pump(() => Ui.Get<object>(control, "currentFrame") != null));
                manager.TakePhoto();
                Assert.True(Ui.Pump(() => first != null && second != null, 10000));
                AssertIsAFrame(first);
                manager.StopCapture();
                Assert.Null(Ui.Get<object>(control, "cycler"));
            }
        }

        [Fact]
        public void DirectShowManagerListsOnlyListedAttachedCamerasAndTheirFrames()
        {
            var manager = (DirectShowCameraManager)CameraRegistry.GetCameraManager(CameraManagerType.DirectShow, null);
            // The supported-camera list: the stand-in camera, one that is not attached, a comment.
            string list = MivaTo.Helper.GetInstallDir() + w.ResourceStrings.bfv(38462);
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllLines(list, new[] { "FolderCam;VID_1234&PID_5678;64x48", "OtherCam;VID_9999&PID_0001;", "s38510 FolderCam;VID_1234" });
            Environment.SetEnvironmentVariable("TRAVERSAL_USB_DEVICES", "USB\\VID_1234&PID_5678\\1;USB\\VID_9999&PID_0002\\1");
            Assert.Equal(new[] { "FolderCam" }, manager.GetDevices());
            Environment.SetEnvironmentVariable("TRAVERSAL_USB_DEVICES", null);
            Assert.Empty(manager.GetDevices());

            Assert.Equal(new[] { "64s3860448", "32s3860424" }, manager.GetSources("FolderCam"));
            Assert.Equal(new[] { "64s3860448", "32s3860424" }, manager.GetFormats("FolderCam"));
            Image live = null, still = null, alsoLive = null;
            manager.OnImageReceived += (s, e) => live = live ?? e.Data;
            manager.OnImageReceived += (s, e) => alsoLive = alsoLive ?? e.Data;
            manager.OnStillImageCaptured += (s, e) => still = still ?? e.Data;
            manager.ApplySettings("FolderCam", "32s3860424", "");
            manager.StartCapture();
            Assert.True(Ui.Pump(() => live != null && alsoLive != null && still != null, 10000));
            manager.StopCapture();
            Assert.Equal(32, live.Width);
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)still).GetPixel(1, 1).ToArgb());
        }

        [Fact]
        public void HiddenModeCapturesOneImageAndImportsIt()
        {
            var store = SettingsXmlStore.Create();
            store.CameraSection.UseHardwareAcceleration = true;
            store.SaveSettings();
            // The import asks first; the test accepts.
            DialogDriver.Answering(DialogDriver.AnswerOk(new List<string>()),
                () => Assert.True(TwainCapture2.CameraCapture.GetInstance().TryCaptureImage()));
            // The camera is stopped after the capture.
            Assert.Null(Ui.Get<object>(Ui.Get<object>(Ui.Get<object>(TwainCapture2.CameraCapture.GetInstance(), "camera"), "cameraControl"), "cycler"));

            string folder = ImportService.GetInstance().GetSessionFolder(Path.GetDirectoryName(MivaTo.Helper.GetSettingsFilePath()));
            string file = Directory.GetFiles(folder).Single();
            using (var image = new Bitmap(file)) AssertIsAFrame(image);
        }

        [Fact]
        public void JoystickRefreshFindsNoDeviceAndKeepsItsPollTimer()
        {
            var monitor = JoystickMonitor.GetInstance();
            monitor.RefreshDevices();
            Assert.NotNull(Ui.Get<System.Windows.Forms.Timer>(monitor, "pollTimer"));
        }
    }
}
