using System;
using System.Drawing;
using System.Windows.Forms;
using IntraOralCapture;
using MivaToMain.Measurement;
using MivaToNS;
using MivaToNS.Persistence;
using Xunit;

namespace Traversal.Tests
{
    public class RulerTests
    {
        public RulerTests() { Ui.UseTempAppData(); }

        private static RulerView Open()
        {
            var view = new RulerView(new Bitmap(200, 100));
            view.Show();
            Application.DoEvents();
            return view;
        }

        /// <summary>Presses, drags and releases the left button on the image, in picture-box pixels.</summary>
        private static void Drag(RulerView view, Point from, Point to)
        {
            var box = Ui.Get<PictureBox>(view, "picBox");
            Cursor.Position = box.PointToScreen(from);
            Ui.Call(view, "picBox_MouseDown", box, new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Cursor.Position = box.PointToScreen(to);
            Ui.Call(view, "picBox_MouseMove", box, new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Ui.Call(view, "picBox_MouseUp", box, new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        private static float Reading(RulerView view, double pixels, MeasureUnit unit)
        {
            double calibrated = pixels * Ui.Get<float>(view, "calibrationRatio");
            return (float)Ui.Call(view, "PixelsToUnit", calibrated > 0 ? calibrated : pixels, unit);
        }

        private static void SetPixelSize(RulerView view, int microns)
        {
            Ui.OnDialog<MeasurementUnitDialog>(d =>
            {
                Ui.Get<BelreTo.Controls.TwNumInputBoxNew>(d, "_TextPercentage").Value = microns;
                Ui.Call(d, "BtnOk_Click", d, EventArgs.Empty);
            });
            Ui.Call(view, "btnPixelSize_Click", view, EventArgs.Empty);
        }

        [Fact]
        public void OpensWithRulersImageSizeAndZoom()
        {
            using (var view = Open())
            {
                view.Refresh();
                Assert.Equal(new Size(200, 100), Ui.Get<PictureBox>(view, "picBox").Size);
                Assert.StartsWith("200", Ui.Get<Label>(view, "imageSizeLabel").Text);
                Assert.StartsWith("100", Ui.Get<Label>(view, "zoomLabel").Text);
            }
        }

        [Fact]
        public void WheelZoomsAboutTheCursorAndShiftModePans()
        {
            using (var view = Open())
            {
                var box = Ui.Get<PictureBox>(view, "picBox");
                Cursor.Position = box.PointToScreen(new Point(50, 50));
                Ui.Call(view, "HandleMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 50, 50, 120));
                Assert.StartsWith("150", Ui.Get<Label>(view, "zoomLabel").Text);
                Assert.Equal(new Size(300, 150), box.Size);
                // The image point under the cursor, (50,50), is still there: now at (75,75) of the box.
                Assert.Equal(new Point(75, 75), box.PointToClient(Cursor.Position));

                Point before = box.Location;
                Drag(view, new Point(75, 75), new Point(85, 80));
                Assert.Equal(new Point(before.X + 10, before.Y + 5), box.Location);
            }
        }

        [Fact]
        public void DistanceInPixelsAndMillimetresWithAStoredPixelSize()
        {
            using (var view = Open())
            {
                Ui.Call(view, "btnDistance_Click", view, EventArgs.Empty);
                Drag(view, new Point(10, 10), new Point(110, 10));
                Assert.NotNull(Ui.Get<object>(view, "endpoints"));
                Assert.Equal(100f, Reading(view, 100, MeasureUnit.Pixel));

                SetPixelSize(view, 20);
                Assert.Equal(20, SettingsXmlStore.Create().XRaySection.PixelSize);
                Assert.Equal(2f, Reading(view, 100, MeasureUnit.Milimeter));
                Ui.Call(view, "millimeterItem_Click", view, EventArgs.Empty);
                view.Refresh();
                Assert.StartsWith("4", Ui.Get<Label>(view, "imageSizeLabel").Text);

                // A typed 0 is ignored: the ruler keeps 20 µm and still paints.
                SetPixelSize(view, 0);
                Assert.Equal(20, Ui.Get<int>(view, "pixelSize"));
                view.Refresh();
            }
        }

        [Fact]
        public void CalibrationIsStoredPerSensorAndSurvivesReopening()
        {
            SensorBridge.Instance().BeginCapture(0, 0, IntPtr.Zero);
            var store = SettingsXmlStore.Create();
            store.XRaySection.PixelSize = 10;
            store.SaveSettings();

            using (var view = Open())
            {
                Assert.Equal(10, Ui.Get<int>(view, "pixelSize"));
                Ui.Call(view, "millimeterItem_Click", view, EventArgs.Empty);
                Ui.Call(view, "btnCalibration_Click", view, EventArgs.Empty);

                // A click without a drag opens no dialog and stores nothing.
                Drag(view, new Point(10, 10), new Point(10, 10));
                Assert.Equal(0f, Ui.Get<float>(view, "calibrationRatio"));

                // 100 px at 10 µm is reported as 1 mm; it is 2 mm.
                Ui.OnDialog<CalibrateDialog>(d =>
                {
                    Ui.Get<BelreTo.Controls.TwTextBox>(d, "calibratedTextBox").Text = "2";
                    Ui.Call(d, "armedButton_Click", d, EventArgs.Empty);
                });
                Drag(view, new Point(10, 10), new Point(110, 10));
                Assert.Equal(2f, Ui.Get<float>(view, "calibrationRatio"));
                Assert.Equal(2f, Reading(view, 100, MeasureUnit.Milimeter));
            }

            using (var reopened = Open())
            {
                Assert.Equal(2f, Ui.Get<float>(reopened, "calibrationRatio"));
                Assert.EndsWith("2", Ui.Get<ToolStripLabel>(reopened, "calibrationLabel").Text);
            }
        }

        [Fact]
        public void CalibrateDialogCaptionsDiffer()
        {
            using (var dialog = new CalibrateDialog { Unit = MeasureUnit.Milimeter, ReportedDistance = 1.5f })
            {
                dialog.Show();
                Application.DoEvents();
                Assert.NotEqual(Ui.Get<Label>(dialog, "label1").Text, Ui.Get<Label>(dialog, "calibratedLabel").Text);
                Assert.Equal("1.5", Ui.Get<BelreTo.Controls.TwTextBox>(dialog, "reportedTextBox").Text);
            }
        }

        [Fact]
        public void CalibrateDialogReadsADecimalCommaUnderACommaLocale()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var dialog = new CalibrateDialog { Unit = MeasureUnit.Milimeter, ReportedDistance = 1.5f })
                {
                    dialog.Show();
                    Ui.Get<BelreTo.Controls.TwTextBox>(dialog, "calibratedTextBox").Text = "3,0";
                    Ui.Call(dialog, "armedButton_Click", dialog, EventArgs.Empty);
                    Assert.Equal(2f, dialog.CalibrationRatio);
                }
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
