using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Interface;
using BelreTo.Styles;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>The slips of issue 3 that gave a wrong result.</summary>
    public class LibrarySlipsTests
    {
        private class BlueStyle : TwDefaultStyle
        {
            public override Color GetControlHighlightColor() { return Color.Blue; }
        }

        private class StatusPageView : TwImagePageView
        {
            public string Status { get { return StatusText; } }
        }

        [Fact]
        public void StylesReachTheirControlsAndTheFormBorder()
        {
            var style = new TwDefaultStyle();
            Assert.Equal(Color.FromArgb(255, 0x94, 0x94, 0x94), style.GetControlBorderDarkColor());
            Assert.NotNull(style.GetFontFamily());

            using (var form = new TwForm { Size = new Size(400, 300) })
            {
                var page = new TwPageView { Size = new Size(200, 150) };
                var text = new TwTextBox { ReadOnly = true, Top = 160 };
                LibraryControlsTests.AddToContent(form, page);
                LibraryControlsTests.AddToContent(form, text);
                form.SetTwStyle(new BlueStyle());

                using (Bitmap painted = Mouse.ShowAndPaint(form))
                using (var header = new Bitmap(page.Width, page.Height))
                {
                    // The form's frame is drawn in its style's colour, with no red fill under it.
                    Assert.Equal(Color.Blue.ToArgb(), painted.GetPixel(0, form.Height / 2).ToArgb());
                    page.DrawToBitmap(header, new Rectangle(Point.Empty, page.Size));
                    Assert.Equal(Color.Blue.ToArgb(), header.GetPixel(5, 5).ToArgb());
                }
                // A read-only text box without a given style paints in the default style.
                Assert.Equal(style.GetControlDisabledColor(), text.BackColor);
                Assert.Equal(style.GetControlDisabledColor(), text.Controls[0].BackColor);
            }
        }

        [Fact]
        public void ImagePageViewReadsPageKeysAndClosesItsStatus()
        {
            using (var form = new TwForm { Size = new Size(600, 400) })
            using (var image = new Bitmap(40, 30))
            {
                var view = new StatusPageView { Dock = DockStyle.Fill, DocumentManager = new MemoryDocuments(), SelectedTextKeyword = "Selected" };
                LibraryControlsTests.AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                view.AddImage(image);
                Application.DoEvents();
                Control box = form.Controls.Find("_0", true).Single();
                Mouse.Click(box, 5, 5);
                Assert.Equal("Selected (1/1)", view.Status);
                // Shift-clicking the same box again keeps the range to that box.
                view.AddImage(image);
                Shift(true);
                Mouse.Click(box, 5, 5);
                Shift(false);
                Assert.Equal("Selected (1/2)", view.Status);

                var infos = new List<IImageInfo>();
                MethodInfo read = typeof(TwImagePageView).GetMethod("SetImageDocument", BindingFlags.Instance | BindingFlags.NonPublic);
                read.Invoke(view, new object[] { infos, "/scans/doc.pdf_2", "_0" });
                read.Invoke(view, new object[] { infos, "/scans/img.tif_000000003", "_1" });
                var pdf = Assert.IsType<PdfImageInfo>(infos[0]);
                Assert.Equal("/scans/doc.pdf", pdf.FilePath);
                Assert.Equal(2, pdf.PageNum);
                Assert.Equal(4, Assert.IsType<TiffImageInfo>(infos[1]).PageNum);
            }
        }

        /// <summary>Holds or releases Shift in the X11 keyboard state that Control.ModifierKeys reads.</summary>
        private static void Shift(bool down)
        {
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            ((byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard))[0x10] = (byte)(down ? 0x80 : 0);
        }

        [Fact]
        public void ImagePageViewLoadsItsFilesWhileImagesAreAdded()
        {
            using (var form = new TwForm { Size = new Size(600, 400) })
            using (var image = new Bitmap(40, 30))
            {
                var documents = new MemoryDocuments();
                var view = new TwImagePageView { Dock = DockStyle.Fill, DocumentManager = documents };
                LibraryControlsTests.AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                string[] files = { Path.Combine(Path.GetTempPath(), "library-page-a.png"), Path.Combine(Path.GetTempPath(), "library-page-b.png") };
                foreach (string file in files)
                    image.Save(file);

                view.AddFiles(files);
                // A picture is added while the loader thread is still at the first file.
                Thread.Sleep(500);
                view.AddImage(image);
                Assert.True(Ui.Pump(() => files.All(documents.ContainsKey)));
            }
        }

        [Fact]
        public void ImagePageViewPaintsItsAddItemsTile()
        {
            using (var form = new TwForm { Size = new Size(600, 400) })
            {
                var view = new TwImagePageView { Dock = DockStyle.Fill, DocumentManager = new MemoryDocuments(), ImageButtonVisible = true };
                LibraryControlsTests.AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                Control tile = form.Controls.Find("pictureBoxAddImage", true)[0];
                using (var painted = new Bitmap(tile.Width, tile.Height))
                    tile.DrawToBitmap(painted, new Rectangle(Point.Empty, tile.Size));
            }
        }

        [Fact]
        public void ListBoxClearAllDropsTheCheckMarks()
        {
            using (var list = new TwListBox())
            {
                list.Items = new[] { "a", "b" };
                list.SetItemsChecked(new[] { 1 }, true);
                list.ClearAll();
                list.AddItem("c");
                list.AddItem("d");
                Assert.Empty(list.CheckedItems());
            }
        }

        [Fact]
        public void ListsKeepPerItemDataOnTheirItems()
        {
            using (var form = new TwForm())
            using (var image = new Bitmap(40, 30))
            {
                var view = new TwImageListView { Size = new Size(600, 130), DocumentManager = new MemoryDocuments() };
                LibraryControlsTests.AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                string file = Path.Combine(Path.GetTempPath(), "library-slip.png");
                image.Save(file);
                view.AddImage(file);
                Assert.Equal(file, Assert.Single(view.Items).StorageKey);
                view.AddImage(image);
                view.AddImage(image);
                view.AddImage(image);
                view.AddImageCustomData(2, "third");
                view.AddImageCustomData(3, "fourth");

                view.Discard(0);
                Assert.Equal("third", view.GetImageCustomData(1));
                Mouse.Click(view.Controls["imageControl_0"], 5, 5);
                view.DiscardSelected();
                Assert.Equal("fourth", view.GetImageCustomData(1));
            }

            using (var list = new TwListBox())
            {
                list.Items = new[] { "a", "b", "c" };
                list.SetItemsChecked(new[] { 2 }, true);
                list.RemoveItem(0);
                Assert.Equal(new[] { "c" }, list.CheckedItems());
            }
        }
    }
}
