using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using ExamComponents.CustomControl;
using IntraOralCapture;
using MivaToMain.Dialogs;
using MivaToNS;
using MivaToNS.Persistence;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>The main window as Program creates it: new TwainCapture(preShow), then shown.</summary>
    public class MainWindowTests
    {
        private static void Settings(Action<SettingsXmlStore> change)
        {
            Ui.UseTempAppData();
            Environment.SetEnvironmentVariable("TRAVERSAL_SENSOR_DIR", null);
            Environment.SetEnvironmentVariable("TRAVERSAL_CAMERA_DIR", null);
            var store = SettingsXmlStore.Create();
            change(store);
            store.SaveSettings();
        }

        private static MivaToNS.TwainCapture Open(DialogSwitch preShow = DialogSwitch.None)
        {
            var form = new MivaToNS.TwainCapture(preShow);
            form.Show();
            Ui.Pump(() => false, 300);
            return form;
        }

        private static TwFlatButton SideButton(Form form, string key)
        {
            return DialogDriver.All(form).OfType<TwFlatButton>().Single(b => key.Equals(b.Tag));
        }

        [Fact]
        public void OpensOnTheDefaultTabRestoresTheSideBarSwitchesTabsAndSavesTheLastTab()
        {
            Settings(s => { s.TabSection.DefaultTab = "Existing Exam"; s.TabSection.SideBarCollapsed = true; });
            using (var form = Open())
            {
                Assert.Equal(new[] { "CameraTab", "ExamTab", "MountTab" }, form.FlatTabControl.TabPages.Cast<TabPage>().Select(p => p.Name));
                Assert.Equal("ExamTab", form.FlatTabControl.SelectedTab.Name);
                Assert.Equal("Image Capture", form.Title);
                Assert.True(form.IsSideBarCollapsed);
                Assert.Equal(4, DialogDriver.All(form).OfType<TwFlatButton>().Count(b => b.Text == "" && b.Tag is string && ((string)b.Tag).EndsWith("Button")));

                form.CollapseSideBar(false);
                Assert.False(SettingsXmlStore.Create().TabSection.SideBarCollapsed);

                SideButton(form, "MountTab").PerformClick();
                Assert.Equal("MountTab", form.FlatTabControl.SelectedTab.Name);
                form.Close();
                // The closed window leaves no handler on the shared joystick monitor or the capture source.
                Assert.Null(Ui.Get<Delegate>(Ui.Get<TwainSource>(form, "twainSource"), "MessageReceived"));
                Assert.DoesNotContain(form, Ui.Get<Delegate>(JoystickInput.JoystickMonitor.GetInstance(), "StateChanged")?.GetInvocationList().Select(d => d.Target) ?? new object[0]);
            }
            Assert.Equal("Exam Template", SettingsXmlStore.Create().TabSection.LastUsed);
        }

        [Fact]
        public void TheCallersTabWinsAndEachXRayTabShownTakesTheNextExposure()
        {
            Settings(s => { s.TabSection.DefaultTab = "Camera"; s.XRaySection.NoPrompt = true; });
            string sensor = XRayTests.Sensor(1);
            using (var form = Open(DialogSwitch.XRay))
            {
                Assert.Equal("ExamTab", form.FlatTabControl.SelectedTab.Name);
                var exam = Ui.Get<MivaToMain.Tabs.XRayExam.XRayControl>(form, "Template");
                var mount = Ui.Get<MivaToMain.Tabs.XRayExam.XRayMountControl>(form, "mountPosition");
                Assert.True(Ui.Pump(() => exam.GetCapturedImages().Count == 1));
                new Bitmap(60, 40).Save(Path.Combine(sensor, "1.png"), ImageFormat.Png);
                form.FlatTabControl.SelectTab("MountTab");
                Assert.True(Ui.Pump(() => mount.GetImagesToImport().Count > 0));
                new Bitmap(60, 40).Save(Path.Combine(sensor, "2.png"), ImageFormat.Png);
                form.FlatTabControl.SelectTab("ExamTab");
                Assert.True(Ui.Pump(() => exam.GetCapturedImages().Count == 2));
                form.Close();
            }
            Assert.Equal(SensorBridge.StateIdle, SensorBridge.GetState());
        }

        [Fact]
        public void AnXRayImageEnablesImportAll()
        {
            Settings(s => s.XRaySection.NoPrompt = true);
            XRayTests.Sensor(1);
            using (var form = Open(DialogSwitch.XRayTemplate))
            {
                Assert.True(Ui.Pump(() => Ui.Get<TwFlatButton>(form, "btnImportAll").Enabled));
                form.Close();
            }
        }

        [Fact]
        public void SideButtonsOpenTheDialogsAndReportWhatCannotBeOpened()
        {
            Settings(s => { s.TabSection.DefaultTab = "Existing Exam"; s.CameraSection.UseHardwareAcceleration = true; });
            using (var form = Open())
            {
                var opened = new List<Type>();
                var boxes = new List<string>();
                var box = DialogDriver.Boxes(boxes);
                foreach (string key in new[] { "SettingsButton", "AboutButton", "RegisterButton", "WebsiteButton" })
                    DialogDriver.Answering(f => { opened.Add(f.GetType()); return box(f) || f is TwForm; },
                        () => SideButton(form, key).PerformClick());
                Assert.Equal(new[] { typeof(SettingDialog), typeof(AboutDialog), typeof(RegistrationDialog), typeof(TwMessageBox) }, opened.Distinct());
                Assert.Contains(ExamResources.ExamStrings.UiText09, Assert.Single(boxes));
                Assert.True(form.Visible);
                form.Close();
            }
        }

        [Fact]
        public void TranslatesFromTheLanguageFileAndAppliesTransparency()
        {
            Settings(s => { s.GeneralSection.Language = "MainWindowTest"; s.TabSection.EnableTransparency = true; s.TabSection.TransparencyAlpha = 204; s.TabSection.DefaultTab = "Existing Exam"; });
            string dir = Path.GetDirectoryName(new Uri(typeof(MivaToNS.TwainCapture).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(dir, "MainWindowTest.lang"),
                "<Resource><langString key=\"Image Capture\" value=\"Bildaufnahme\" /><langString key=\"Exam Template\" value=\"Vorlage\" /></Resource>");
            using (var form = Open())
            {
                Assert.Equal("Bildaufnahme", form.Title);
                Assert.Equal("Vorlage", form.FlatTabControl.TabPages["MountTab"].Text);
                Assert.Equal(0.8, form.Opacity, 2);
                form.Close();
            }
        }

        private static void UseCamera(bool autoImport)
        {
            Settings(s => { s.CameraSection.UseHardwareAcceleration = true; s.CameraSection.UseCaptureAutoImport = autoImport; s.TabSection.DefaultTab = "Camera"; });
            string camera = Path.Combine(Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(camera);
            CameraTests.SaveFrame(Path.Combine(camera, "frame.png"), 64, 48, Color.Red);
            Environment.SetEnvironmentVariable("TRAVERSAL_CAMERA_DIR", camera);
        }

        private static string[] Imported()
        {
            string folder = Storage.ImportService.GetInstance().GetSessionFolder(Path.GetDirectoryName(MivaTo.Helper.GetSettingsFilePath()));
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void MessageCode67CapturesIntoTheThumbnailsAndClosingImportsThem()
        {
            UseCamera(false);
            var boxes = new List<string>();
            using (var form = Open())
            {
                var thumbnails = Ui.Get<TwImageListView>(form, "thumbnailList");
                Assert.True(Ui.Pump(() => Ui.Get<VideoExamDialog>(form, "livingWindow")?.Visible == true));
                Ui.Call(form, "TwainSource_MessageReceived", 66);
                Ui.Call(form, "TwainSource_MessageReceived", 67);
                Assert.True(Ui.Pump(() => thumbnails.Items.Count > 0));
                Assert.Single(thumbnails.Items);
                Assert.Equal(Color.Red.ToArgb(), thumbnails.Items[0].GetOrginalBitmap().GetPixel(10, 10).ToArgb());

                // Closing imports the thumbnails, after asking.
                DialogDriver.Answering(DialogDriver.AnswerOk(boxes), form.Close);
            }
            Assert.Single(boxes);
            Assert.Single(Imported());
        }

        [Fact]
        public void WithAutoImportACaptureIsImportedAtOnceAndTheWindowCloses()
        {
            UseCamera(true);
            var boxes = new List<string>();
            bool offTheUiThread = false;
            using (var form = Open())
            {
                Assert.True(Ui.Pump(() => Ui.Get<VideoExamDialog>(form, "livingWindow")?.Visible == true));
                DialogDriver.Answering(f => { offTheUiThread |= f.InvokeRequired; return DialogDriver.AnswerOk(boxes)(f); }, () =>
                {
                    Ui.Call(form, "TwainSource_MessageReceived", 67);
                    Assert.True(Ui.Pump(() => !form.Visible));
                });
                Assert.Empty(Ui.Get<TwImageListView>(form, "thumbnailList").Items);
            }
            Assert.Single(boxes);
            // The photo arrives on a camera thread; the import asks on the UI thread.
            Assert.False(offTheUiThread);
            using (var image = new Bitmap(Assert.Single(Imported())))
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(10, 10).ToArgb());
        }

        [Fact]
        public void EditingAThumbnailPutsTheEditedImageBackAndCancelLeavesIt()
        {
            Settings(s => s.TabSection.DefaultTab = "Existing Exam");
            using (var form = Open())
            {
                var thumbnails = Ui.Get<TwImageListView>(form, "thumbnailList");
                thumbnails.AddImage(new Bitmap(80, 40));
                var item = new TwImageEventArgs(0, thumbnails.Items[0].StorageKey, null);
                foreach (string button in new[] { "_cancelButton", "_okButton" })
                    DialogDriver.Answering(f =>
                    {
                        if (!(f is ImageEditor)) return false;
                        Ui.Call(f, "ImageEditor_KeyDown", f, new KeyEventArgs(Keys.R));
                        Ui.Get<TwButton>(f, button).PerformClick();
                        return false;
                    }, () => Ui.Call(form, "thumbnailList_OnItemEditClick", thumbnails, item));
                // Had Cancel kept the turn, OK would have turned it back.
                Assert.Equal(new Size(40, 80), thumbnails.Items[0].GetOrginalBitmap().Size);
                form.Close();
            }
        }

        [Fact]
        public void InContinuousModeAnImportClearsBothXRayTabsAndHidesTheWindow()
        {
            Settings(s => { s.TabSection.DefaultTab = "Exam Template"; s.XRaySection.NoPrompt = true; });
            using (var form = Open())
            {
                form.IsContinousMode = true;
                var mount = Ui.Get<MivaToMain.Tabs.XRayExam.XRayMountControl>(form, "mountPosition");
                mount.templateBox.SelectedItem = "Bitewings.xml";
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
                Ui.Call(form, "btnImportAll_Click", null, null);
                Assert.False(form.Visible);
                Assert.All(mount.preview.Controls.OfType<ExamPictureBox>(), b => Assert.Null(b.OriginalImage));
                // The import went into the session that has just ended.
                Assert.NotEmpty(Directory.GetFiles(Path.GetDirectoryName(MivaTo.Helper.GetSettingsFilePath()), "*.png", SearchOption.AllDirectories));
            }
        }
    }
}
