using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTo.Controls;
using MivaToNS;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>The image editor as the main window opens it: new ImageEditor(image), GetPreviewImage() on OK.</summary>
    public class EditorTests
    {
        // The editor reads the settings when it loads, as in the program, where the app data is set.
        public EditorTests() { Ui.UseTempAppData(); }

        // Left half olive (blue+green+red 330, but green+red+alpha 555), right half light blue, a black dot at (5,5).
        private static Bitmap Picture()
        {
            var b = new Bitmap(80, 40, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(b))
            {
                g.FillRectangle(new SolidBrush(Color.FromArgb(150, 150, 30)), 0, 0, 40, 40);
                g.FillRectangle(new SolidBrush(Color.FromArgb(150, 190, 230)), 40, 0, 40, 40);
            }
            b.SetPixel(5, 5, Color.Black);
            return b;
        }

        private static void Key(ImageEditor e, Keys k) => Ui.Call(e, "ImageEditor_KeyDown", e, new KeyEventArgs(k));
        private static void Click(ImageEditor e, string button) => typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.Get<TwButton>(e, button), new object[] { EventArgs.Empty });
        private static Bitmap Preview(ImageEditor e) => new Bitmap(e.GetPreviewImage());

        private static double Mean(Bitmap b)
        {
            double sum = 0;
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++) { var c = b.GetPixel(x, y); sum += c.R + c.G + c.B; }
            return sum / (3.0 * b.Width * b.Height);
        }

        [Fact]
        public void OpensOnTheImageWithItsOutputFormat()
        {
            using (var colour = new ImageEditor(Picture()))
            using (var gray = new ImageEditor(new Bitmap(30, 20, PixelFormat.Format8bppIndexed)))
            {
                Assert.Equal(new Size(80, 40), colour.GetPreviewImage().Size);
                Assert.Equal("Color", Ui.Get<TwComboBox>(colour, "_outputFormatComboBox").SelectedItem);
                Assert.Equal("Gray", Ui.Get<TwComboBox>(gray, "_outputFormatComboBox").SelectedItem);
                Assert.True(Ui.Get<TwImageView>(colour, "imageViewer1").FitToPanel);
            }
        }

        [Fact]
        public void BrightnessContrastAndGammaChangeThePreview_UndoTakesThemBack()
        {
            using (var e = new ImageEditor(Picture()))
            {
                double before = Mean(Preview(e));
                Ui.Get<TwTrackBar>(e, "_brightnessTrackBar").Value = 40;
                double brighter = Mean(Preview(e));
                Assert.True(brighter > before + 20);
                Ui.Get<TwTrackBar>(e, "_contrastTrackBar").Value = 50;
                Ui.Get<TwTrackBar>(e, "_gammaTrackBar").Value = 0;
                var p = Preview(e).GetPixel(60, 20);
                Assert.True(p.R == p.G && p.G == p.B);
                Click(e, "_undoButton");
                Click(e, "_undoButton");
                Click(e, "_undoButton");
                Assert.Equal(0, Ui.Get<TwTrackBar>(e, "_brightnessTrackBar").Value);
                Assert.Equal(before, Mean(Preview(e)), 0);
            }
        }

        [Fact]
        public void OutputFormatsBlackWhiteAndGray()
        {
            using (var e = new ImageEditor(Picture()))
            {
                var format = Ui.Get<TwComboBox>(e, "_outputFormatComboBox");
                format.SelectedIndex = 0;
                var bw = Preview(e);
                var colours = new HashSet<int>();
                for (int x = 0; x < 80; x += 3) colours.Add(bw.GetPixel(x, 20).ToArgb());
                Assert.Equal(2, colours.Count);
                // Threshold: blue+green+red of the light half (570) is above 500, the dark half is not.
                Assert.Equal(Color.White.ToArgb(), bw.GetPixel(60, 20).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bw.GetPixel(20, 20).ToArgb());
                format.SelectedIndex = 1;
                var g = Preview(e).GetPixel(60, 20);
                Assert.True(g.R == g.G && g.G == g.B && g.R > 150);
            }
        }

        [Fact]
        public void DeskewRotatesThePreview_UndoRestoresThePreviousAngle()
        {
            using (var e = new ImageEditor(Picture()))
            {
                var deskew = Ui.Get<TwNumInputBoxNew>(e, "deskewNumericUpDown");
                deskew.Value = 5;
                Ui.Get<TwTrackBar>(e, "_brightnessTrackBar").Value = 10;
                deskew.Value = 20;
                // Turned by 20 degrees, the top-left corner is the white background.
                Assert.Equal(Color.White.ToArgb(), Preview(e).GetPixel(0, 0).ToArgb());
                Click(e, "_undoButton");
                Assert.Equal(5m, deskew.Value);
            }
        }

        [Fact]
        public void CropAndResizeGiveTheAskedSize_KeepRatioTiesThem()
        {
            using (var e = new ImageEditor(Picture()))
            {
                Ui.Call(e, "imageViewer1_OnImageCrop", null, new TALBEVANCropEventArgs(new RectangleF(40, 0, 40, 20)));
                Assert.Equal(new Size(40, 20), e.GetPreviewImage().Size);
                Assert.True(Preview(e).GetPixel(5, 5).B > 200);
                var width = Ui.Get<TwNumInputBoxNew>(e, "_ukRectangleFrameSizeWidth");
                var height = Ui.Get<TwNumInputBoxNew>(e, "_ukRectangleFrameSizeHeight");
                Ui.Get<TwCheckBox>(e, "_keepRatioCheckBox").Value = true;
                width.Value = 100;
                Assert.Equal(50m, height.Value);
                Click(e, "_resizeButton");
                Assert.Equal(new Size(100, 50), e.GetPreviewImage().Size);
            }
        }

        [Fact]
        public void RightDragSelectsInFitMode_CropImageCropsIt_NotWithTheCensorBrush()
        {
            using (var e = new ImageEditor(Picture()))
            {
                var viewer = Ui.Get<TwImageView>(e, "imageViewer1");
                // The crop is asked for below, so no context menu waits on a release over the box.
                viewer.ContextMenuEnabled = false;
                Control box = viewer.Controls.OfType<TwSelectablePictureBox>().Single();
                RightDragOverHalf(box);
                viewer.PerformCrop();
                Assert.Equal(new Size(40, 20), e.GetPreviewImage().Size);
                Ui.Get<TwToggleSwitch>(e, "_censorToggle").Value = true;
                RightDragOverHalf(box);
                Assert.Equal(Rectangle.Empty, viewer.GetSelection());
            }
        }

        /// <summary>A right-drag from the corner past the far corner and back over half the fitted picture, rounded up.</summary>
        private static void RightDragOverHalf(Control box)
        {
            int x = (box.Width + 1) / 2, y = (box.Height + 1) / 2;
            Mouse.Send(box, 0x204, 0, 0, 2);
            Mouse.Send(box, 0x200, box.Width - 1, box.Height - 1, 2);
            Mouse.Send(box, 0x200, x, y, 2);
            Mouse.Send(box, 0x205, x, y, 0);
        }

        [Fact]
        public void RotateSwapsWidthAndHeight_ZoomWorks()
        {
            using (var e = new ImageEditor(Picture()))
            {
                Key(e, Keys.R);
                Assert.Equal(new Size(40, 80), e.GetPreviewImage().Size);
                // Turned right, the dot at (5,5) moves to (34,5).
                Assert.Equal(Color.Black.ToArgb(), Preview(e).GetPixel(34, 5).ToArgb());
                Key(e, Keys.L);
                Key(e, Keys.L);
                Assert.Equal(new Size(40, 80), e.GetPreviewImage().Size);
                Assert.Equal(Color.Black.ToArgb(), Preview(e).GetPixel(5, 74).ToArgb());
                Ui.Call(e, "_zoomIn_Click", null, null);
                Ui.Call(e, "_zoomOut_Click", null, null);
            }
        }

        [Fact]
        public void CensorBlacksTheRectangle_UndoBringsItBack()
        {
            using (var e = new ImageEditor(Picture()))
            {
                Ui.Get<TwToggleSwitch>(e, "_censorToggle").Value = true;
                Assert.True(Ui.Get<TwImageView>(e, "imageViewer1").UseCensorTool);
                Ui.Call(e, "imageViewer1_OnCensor", null, new TALBEVANBrushEventArgs(new KeyValuePair<Point, Point>(new Point(50, 10), new Point(70, 30))));
                Ui.Call(e, "UpdatePreviewImage");
                Assert.Equal(Color.Black.ToArgb(), Preview(e).GetPixel(60, 20).ToArgb());
                // Ctrl+Z presses the Undo button, which answers once the window is shown.
                e.Show();
                Key(e, Keys.Control | Keys.Z);
                Assert.Equal(Color.FromArgb(150, 190, 230).ToArgb(), Preview(e).GetPixel(60, 20).ToArgb());
            }
        }

        [Fact]
        public void UndoAfterRotateAndCropKeepsTheRotation()
        {
            using (var e = new ImageEditor(Picture()))
            {
                Key(e, Keys.R);
                Ui.Call(e, "imageViewer1_OnImageCrop", null, new TALBEVANCropEventArgs(new RectangleF(0, 0, 20, 30)));
                Assert.Equal(new Size(20, 30), e.GetPreviewImage().Size);
                Click(e, "_undoButton");
                Assert.Equal(new Size(40, 80), e.GetPreviewImage().Size);
                Assert.Equal(Color.Black.ToArgb(), Preview(e).GetPixel(34, 5).ToArgb());
                Click(e, "_undoButton");
                Assert.Equal(new Size(80, 40), e.GetPreviewImage().Size);
                Assert.False(Ui.Get<TwButton>(e, "_undoButton").Enabled);
            }
        }
    }
}
