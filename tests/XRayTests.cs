using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExamComponents.CustomControl;
using MivaToMain.Tabs.XRayExam;
using Xunit;

namespace Traversal.Tests
{
    public class XRayTests
    {
        [Fact]
        public void CompositeOfNarrowCapturesAndBlankSlotsKeepTheCaptureOrientation()
        {
            Ui.UseTempAppData();
            var store = MivaToNS.Persistence.SettingsXmlStore.Create();
            store.XRaySection.GenerateCompositeImage = true;
            store.SaveSettings();
            using (var form = new Form { Size = new Size(400, 400) })
            {
                var mount = new XRayMountControl { Dock = DockStyle.Fill };
                form.Controls.Add(mount);
                form.Show();
                mount.templateBox.SelectedItem = "Bitewings.xml";
                // A click marks the first slot to skip, so the capture fills the rotated one.
                Ui.Call(mount.preview, "New_ForEditContainer_Click", mount.preview.Controls[0], EventArgs.Empty);
                Assert.True(mount.preview.ApplyImageToPages(new Bitmap(60, 40)));
                Assert.Equal(new Size(60, 40), Ui.Get<Size>(mount.preview, "lastImageSize"));
                // 60 px at 60% is narrower than the 120-wide slot: the composite is still built.
                Assert.NotNull(mount.preview.RenderCompositeImage());
                Assert.Equal(3, mount.GetImagesToImport().Count);
            }
        }

        [Fact]
        public void TemplateSlotsFillFromTheSensorInOrder()
        {
            Ui.UseTempAppData();
            string sensor = Path.Combine(Path.GetTempPath(), "sensor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sensor);
            new Bitmap(60, 40).Save(Path.Combine(sensor, "a.png"), ImageFormat.Png);
            new Bitmap(60, 40).Save(Path.Combine(sensor, "b.png"), ImageFormat.Png);
            Environment.SetEnvironmentVariable("TRAVERSAL_SENSOR_DIR", sensor);

            using (var form = new Form { Size = new Size(400, 400) })
            {
                var mount = new XRayMountControl { Dock = DockStyle.Fill, Visible = false };
                form.Controls.Add(mount);
                form.Show();
                mount.templateBox.SelectedItem = "Bitewings.xml";
                mount.Visible = true;
                for (int i = 0; i < 50 && mount.preview.Controls.OfType<ExamPictureBox>().Count(b => b.Image != null) < 2; i++)
                {
                    System.Threading.Thread.Sleep(20);
                    Application.DoEvents();
                }
                var boxes = mount.preview.Controls.OfType<ExamPictureBox>().ToList();
                Assert.Equal(2, boxes.Count(b => b.OriginalImage != null));
                Assert.Equal(2, mount.GetImagesToImport().Count);
                mount.CancelSensor();
            }
        }
    }
}
