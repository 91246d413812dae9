using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTo.Controls;
using ExamResources;
using IntraOralCapture;
using MivaToMain.Dialogs;
using MivaToNS.Persistence;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>The settings dialog as the main window's Settings button opens it, over a settings file written first.</summary>
    public class SettingsDialogTests
    {
        /// <summary>A camera folder "SetCam" with frames of two sizes, 64x48 and 32x24.</summary>
        public SettingsDialogTests()
        {
            Ui.UseTempAppData();
            string cam = Path.Combine(Path.GetTempPath(), "setcam-" + Guid.NewGuid().ToString("N"), "SetCam");
            Directory.CreateDirectory(cam);
            new Bitmap(64, 48).Save(Path.Combine(cam, "a.png"), ImageFormat.Png);
            new Bitmap(32, 24).Save(Path.Combine(cam, "b.png"), ImageFormat.Png);
            Environment.SetEnvironmentVariable("TRAVERSAL_CAMERA_DIR", cam);
        }

        /// <summary>
        /// Writes the settings file through the program's store, hardware acceleration on (with
        /// no supported-camera list, DirectShow lists no camera).
        /// </summary>
        private static void Write(Action<SettingsXmlStore> change)
        {
            var file = SettingsXmlStore.Create();
            file.CameraSection.UseHardwareAcceleration = true;
            change(file);
            file.SaveSettings();
        }

        private static SettingDialog Open()
        {
            var form = new SettingDialog { StartPosition = FormStartPosition.CenterParent };
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static T F<T>(SettingDialog form, string name) => Ui.Get<T>(form, name);

        private static bool Ticked(SettingDialog form, string name) => F<TwCheckBox>(form, name).Value;

        private static object Selected(SettingDialog form, string name) => F<TwComboBox>(form, name).SelectedItem;

        /// <summary>Clicks a check box as the user does: it toggles, then the dialog's Click handler runs.</summary>
        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        private static List<string> Save(SettingDialog form)
        {
            var boxes = new List<string>();
            DialogDriver.Answering(DialogDriver.Boxes(boxes), () => F<TwButton>(form, "btnSave").PerformClick());
            return boxes;
        }

        [Fact]
        public void EveryPageIsFilledFromTheSettingsFile()
        {
            Write(file =>
            {
                file.CameraSection.DefaultCamera = "SetCam";
                file.CameraSection.DefaultResolution = "32x24";
                file.CameraSection.RememberLastUsedCamera = true;
                file.CameraSection.RememberLastUsedResolution = true;
                file.CameraSection.UseCaptureAutoImport = true;
                file.TabSection.DefaultTab = "Exam Template";
                file.TabSection.EnableTransparency = true;
                file.TabSection.RememberLastUsed = true;
                file.GeneralSection.HiddenMode = true;
                file.GeneralSection.ContinousMode = true;
                file.GeneralSection.SingleCaptureMode = true;
                file.XRaySection.ContrastFilterStrength = "Level 2";
                file.XRaySection.EnableColorInversion = true;
                file.XRaySection.EnableConvolutionMask = true;
            });

            using (var form = Open())
            {
                Assert.Equal("SetCam", Selected(form, "comboCams"));
                Assert.Equal("32x24", Selected(form, "comboResList"));
                foreach (string box in new[] { "checkHardware", "cbRememberLast", "cbRememberResolution", "cbScanCaptureAutoImport",
                                               "cbTransparency", "cbLastUsedMemory", "cbHiddenMode", "cbContinuousMode",
                                               "cbSingleCapture", "cbInvertColor", "cbUseConvolutionMask" })
                    Assert.True(Ticked(form, box), box);
                Assert.Equal("Exam Template", Selected(form, "comboDefaultTab"));
                Assert.Equal("Level 2", Selected(form, "comboContrastFilter"));
                form.Close();
            }
        }

        [Fact]
        public void CapturePageListsTheCameraAndResolutionsOfTheManagerHardwareAccelerationPicks()
        {
            Write(file => { });
            using (var form = Open())
            {
                // Hardware acceleration: the DirectX control's camera and its resolutions.
                Assert.True(Ticked(form, "checkHardware"));
                Assert.Equal(new object[] { "SetCam" }, F<TwComboBox>(form, "comboCams").Items.Cast<object>());
                Assert.Equal(new object[] { "64x48", "32x24" }, F<TwComboBox>(form, "comboResList").Items.Cast<object>());
                F<TwComboBox>(form, "comboResList").SelectedItem = "32x24";
                Click(F<TwCheckBox>(form, "cbRememberResolution"));
                Assert.Empty(Save(form));
            }
            var read = SettingsXmlStore.Create();
            Assert.True(read.CameraSection.RememberLastUsedResolution);
            Assert.Equal("SetCam", read.CameraSection.DefaultCamera);
            Assert.Equal("32x24", read.CameraSection.DefaultResolution);

            // Switching the camera manager reloads the page and takes effect after a restart.
            using (var form = Open())
            {
                Click(F<TwCheckBox>(form, "checkHardware"));
                Assert.Empty(F<TwComboBox>(form, "comboCams").Items);
                Assert.Contains(ExamStrings.UiText05, Assert.Single(Save(form)));
            }
            Assert.False(SettingsXmlStore.Create().CameraSection.UseHardwareAcceleration);
        }

        [Fact]
        public void AFileWithoutTheStoredCameraOpensOnTheFirstCamera()
        {
            Write(file => { });
            string path = GlobalAccess.SettingsSavePath;
            File.WriteAllText(path, File.ReadAllText(path).Replace("<defaultCamera />", "").Replace("<defaultResolution />", ""));
            using (var form = Open())
            {
                Assert.Equal("SetCam", Selected(form, "comboCams"));
                Assert.Equal("64x48", Selected(form, "comboResList"));
                // The pages after the capture page are filled as well.
                Assert.Equal("Camera", Selected(form, "comboDefaultTab"));
            }
        }

        [Fact]
        public void SaveIsAConfirmButtonInTheProgramsColourScheme()
        {
            Write(file => { });
            using (var form = Open())
                Assert.Equal(Color.FromArgb(0, 120, 215).ToArgb(), F<TwButton>(form, "btnSave").BackColor.ToArgb());
        }

        [Fact]
        public void SaveWritesEveryPageAndCancelWritesNothing()
        {
            Write(file => { });
            using (var form = Open())
            {
                F<TwComboBox>(form, "comboDefaultTab").SelectedItem = "Existing Exam";
                Click(F<TwCheckBox>(form, "cbScanCaptureAutoImport"));
                Click(F<TwCheckBox>(form, "cbContinuousMode"));
                Click(F<TwCheckBox>(form, "cbInvertColor"));
                Click(F<TwCheckBox>(form, "cbTransparency"));
                F<TwComboBox>(form, "comboContrastFilter").SelectedItem = "Level 3";
                // No camera-manager change: no restart message.
                Assert.Empty(Save(form));
            }
            var read = SettingsXmlStore.Create();
            Assert.Equal("Existing Exam", read.TabSection.DefaultTab);
            Assert.True(read.CameraSection.UseCaptureAutoImport);
            Assert.True(read.GeneralSection.ContinousMode);
            Assert.False(read.GeneralSection.HiddenMode);
            Assert.True(read.XRaySection.EnableColorInversion);
            Assert.Equal("Level 3", read.XRaySection.ContrastFilterStrength);
            // Transparency keeps the windows visible.
            Assert.True(read.TabSection.EnableTransparency);
            Assert.InRange(read.TabSection.TransparencyAlpha, 1, 254);

            string path = GlobalAccess.SettingsSavePath;
            string before = File.ReadAllText(path);
            using (var form = Open())
            {
                F<TwComboBox>(form, "comboDefaultTab").SelectedItem = "Camera";
                Click(F<TwCheckBox>(form, "cbHiddenMode"));
                Click(F<TwCheckBox>(form, "cbUseConvolutionMask"));
                F<TwButton>(form, "btnCancel").PerformClick();
                Assert.True(form.IsDisposed);
            }
            Assert.Equal(before, File.ReadAllText(path));
        }

        [Fact]
        public void CheckSensorReachesTheSensor()
        {
            Write(file => { });
            string sensor = XRayTests.Sensor(0);
            using (var form = Open())
            {
                // An empty sensor folder is no sensor; with an exposure in it the sensor is ready.
                Ui.Call(form, "refreshBtn_Click", null, null);
                Assert.Equal(SensorBridge.StateError, SensorBridge.GetState());
                new Bitmap(60, 40).Save(Path.Combine(sensor, "a.png"), ImageFormat.Png);
                Ui.Call(form, "refreshBtn_Click", null, null);
                Assert.Equal(SensorBridge.StateReady, SensorBridge.GetState());
                form.Close();
            }
        }
    }
}
