using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExamComponents.CustomControl;
using ImageTransformViews;
using MivaToNS;
using MivaToMain.Tabs.XRayExam;
using Xunit;

namespace Traversal.Tests
{
    public class XRayTests
    {
        /// <summary>Fills the sensor stand-in's folder with the given number of pictures; returns the folder.</summary>
        internal static string Sensor(int pictures)
        {
            string sensor = Path.Combine(Path.GetTempPath(), "sensor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sensor);
            for (int i = 0; i < pictures; i++)
                new Bitmap(60, 40).Save(Path.Combine(sensor, i + ".png"), ImageFormat.Png);
            Environment.SetEnvironmentVariable("TRAVERSAL_SENSOR_DIR", sensor);
            return sensor;
        }

        /// <summary>Runs the action, closing the ruler windows it opens; returns how many opened.</summary>
        private static int Rulers(Action action)
        {
            int opened = 0;
            DialogDriver.Answering(f => f is RulerView && ++opened > 0, action);
            return opened;
        }

        [Fact]
        public void ExistingExamListsTheSensorImagesOpensTheRulerAndClears()
        {
            Ui.UseTempAppData();
            Sensor(2);
            using (var form = new Form { Size = new Size(600, 500) })
            {
                var exam = new XRayControl { Dock = DockStyle.Fill, Visible = false };
                form.Controls.Add(exam);
                form.Show();
                exam.Visible = true;
                Assert.True(Ui.Pump(() => exam.GetCapturedImages().Count == 2));
                exam.CancelSensor();

                var view = Ui.Get<ImageTransformPageView>(exam, "pageView");
                var box = DialogDriver.All(view).OfType<PictureBox>().First(b => b.Name.StartsWith(BelreTo.Utils.Pdf.ImageFilePrefix));
                Assert.Equal(1, Rulers(() => Ui.Call(view, "ImageBox_DoubleClick", box, EventArgs.Empty)));
                // What a right-click sets before the (blocking) menu opens; its first item opens the ruler.
                typeof(ContextMenu).GetField("src_control", Ui.Any).SetValue(box.ContextMenu, box);
                Assert.Equal(1, Rulers(() => box.ContextMenu.MenuItems[0].PerformClick()));

                // Import All, as the main window calls it with the X-ray NoPrompt setting.
                Assert.Equal(2, Import(exam.GetCapturedImages()));
                exam.ClearCapturedImages();
                Assert.Empty(exam.GetCapturedImages());
            }
        }

        /// <summary>Right-clicks the control (WM_CONTEXTMENU): its menu strip opens with it as the source.</summary>
        private static ContextMenuStrip RightClick(Control c)
        {
            Point p = c.PointToScreen(new Point(5, 5));
            Ui.Call(c, "WndProc", Message.Create(c.Handle, 0x7B, c.Handle, (IntPtr)((p.Y << 16) | p.X)));
            return c.ContextMenuStrip;
        }

        /// <summary>Imports as Import All does without a prompt; returns how many files were written.</summary>
        private static int Import(List<BelreTo.Data.StorageItem> items)
        {
            var files = Storage.StorageImporter.GetInstance().Import(items, MivaTo.Helper.GetSettingsFilePath(), true);
            return files.Count(File.Exists);
        }

        /// <summary>The Exam Template tab, shown with the shipped Bitewings template, the composite on.</summary>
        private static XRayMountControl ShowBitewingsWithComposite(Form form)
        {
            Ui.UseTempAppData();
            Sensor(0); // the sensor the shown tab arms delivers nothing here
            var store = MivaToNS.Persistence.SettingsXmlStore.Create();
            store.XRaySection.GenerateCompositeImage = true;
            store.SaveSettings();
            var mount = new XRayMountControl { Dock = DockStyle.Fill };
            form.Controls.Add(mount);
            form.Show();
            mount.templateBox.SelectedItem = "Bitewings.xml";
            return mount;
        }

        [Fact]
        public void TemplateSlotsTurnSkipClearOpenTheRulerAndImportWithTheComposite()
        {
            using (var form = new Form { Size = new Size(400, 400) })
            {
                var mount = ShowBitewingsWithComposite(form);
                var slots = mount.preview.Controls.OfType<ExamPictureBox>().ToList();
                Assert.Equal(new[] { "Left", "Right" }, slots.Select(b => b.Name));
                Assert.All(slots, b => Assert.NotNull(b.BackgroundImage));

                // A landscape capture fills the plain slot as is and the rotated one turned.
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
                Assert.True(slots[0].Image.Width > slots[0].Image.Height);
                Assert.True(slots[1].Image.Width < slots[1].Image.Height);

                // Menu: the second item clears the first slot, the first item opens the ruler.
                RightClick(slots[0]).Items[1].PerformClick();
                Assert.Null(slots[0].OriginalImage);
                var menu = RightClick(slots[1]);
                Assert.Equal(1, Rulers(() => menu.Items[0].PerformClick()));
                menu.Close();

                // A click marks the emptied slot to skip: no slot is free for the next capture.
                Ui.Call(mount.preview, "PictureBox_Click", slots[0], EventArgs.Empty);
                Assert.True(slots[0].IsSkipped);
                Assert.False(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));

                // One file per slot, then the composite.
                Assert.Equal(3, Import(mount.GetImagesToImport()));
            }
        }

        [Fact]
        public void CompositeOfNarrowCapturesAndBlankSlotsKeepTheCaptureOrientation()
        {
            using (var form = new Form { Size = new Size(400, 400) })
            {
                var mount = ShowBitewingsWithComposite(form);
                // A click marks the first slot to skip, so the capture fills the rotated one.
                Ui.Call(mount.preview, "PictureBox_Click", mount.preview.Controls[0], EventArgs.Empty);
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
                Assert.Equal(new Size(60, 40), Ui.Get<Size>(mount.preview, "lastImageSize"));
                // 60 px at 60% is narrower than the 120-wide slot: the composite is still built.
                Assert.NotNull(mount.preview.RenderCompositeImage());
                Assert.Equal(3, mount.GetImagesToImport().Count);
            }
        }

        [Fact]
        public void TemplateTabOpensOnItsFirstTemplateReadyForACapture()
        {
            Ui.UseTempAppData();
            using (var mount = new XRayMountControl())
            {
                Assert.Equal(0, mount.templateBox.SelectedIndex);
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
            }
        }

        [Fact]
        public void TemplateWithACommentAmongItsSlotsLoads()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<Template><s10372 s10386=\"Commented\"/><s10206><!-- one slot -->"
                + "<Left s10262=\"10\" s10284=\"10\" s10234=\"120\" s10248=\"90\" s10306=\"False\" s10322=\"False\" s10334=\"\"/></s10206></Template>");
            Assert.Equal("Left", ExamLayout.ExamDefinition.LoadFromXml(file).GetItems().Single().GetName());
        }

        [Fact]
        public void TemplateSlotsFillFromTheSensorInOrder()
        {
            Ui.UseTempAppData();
            Sensor(2);
            using (var form = new Form { Size = new Size(400, 400) })
            {
                var mount = new XRayMountControl { Dock = DockStyle.Fill, Visible = false };
                form.Controls.Add(mount);
                form.Show();
                mount.templateBox.SelectedItem = "Bitewings.xml";
                mount.Visible = true;
                Ui.Pump(() => mount.preview.Controls.OfType<ExamPictureBox>().Count(b => b.Image != null) >= 2, 1000);
                var boxes = mount.preview.Controls.OfType<ExamPictureBox>().ToList();
                Assert.Equal(2, boxes.Count(b => b.OriginalImage != null));
                Assert.Equal(2, mount.GetImagesToImport().Count);
                mount.CancelSensor();
            }
        }

        [Fact]
        public void SensorPixelSizeReadsADecimalCommaUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(25.0, (double)Ui.Call(IntraOralCapture.SensorBridge.Instance(), "ParsePixelSize", "0,025"), 6);
                Assert.Equal(20.0, (double)Ui.Call(IntraOralCapture.SensorBridge.Instance(), "ParsePixelSize", "0.020\\x"), 6);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
