using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelreTo;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Interface;
using BelreTo.Styles;
using BelreTo.Utils;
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
            Ui.Get<byte[]>(keyboard, "key_state_table")[0x10] = (byte)(down ? 0x80 : 0);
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

        [Fact]
        public void ListBoxRangesItsScrollBarForAddedItems()
        {
            using (var form = new TwForm())
            {
                var list = new TwListBox { Size = new Size(150, 100) };
                LibraryControlsTests.AddToContent(form, list);
                Mouse.ShowAndPaint(form).Dispose();
                list.Items = new[] { "a", "b", "c" };
                list.AddItem("d");
                list.AddItem("e");
                VScrollBar bar = list.Controls.OfType<VScrollBar>().Single();
                Assert.True(bar.Visible);
                Assert.Equal(2, bar.Maximum);

                // Once the items fit again, the list shows from its first item.
                list.SelectedIndex = 4;
                list.RemoveItem(4);
                list.RemoveItem(3);
                Assert.Equal(0, bar.Value);
            }
        }

        [Fact]
        public void TransparentControlPaintsTheSiblingBehindIt()
        {
            using (var form = new Form { ClientSize = new Size(200, 200) })
            using (var painted = new Bitmap(40, 40))
            {
                var front = new Panel { Bounds = new Rectangle(40, 40, 40, 40) };
                form.Controls.Add(front);
                form.Controls.Add(new Panel { BackColor = Color.Red, Bounds = new Rectangle(50, 50, 50, 50) });
                form.Show();
                Application.DoEvents();
                using (Graphics g = Graphics.FromImage(painted))
                    TwUtil.MakeTransparentControl(front, g);
                Assert.Equal(0, painted.GetPixel(5, 5).A);
                Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(15, 15).ToArgb());
            }
            // The wide service-pack string takes 128 characters of 2 bytes.
            Assert.Equal(284, Marshal.SizeOf(typeof(TwUtil.OSVERSIONINFOEX)));
        }

        [Fact]
        public void ListViewPaintsSelectedRowsBelowItsHiddenHeaderAndNamesItsButtons()
        {
            using (var form = new TwForm())
            {
                var view = new TwListViewEx { Size = new Size(200, 120) };
                LibraryControlsTests.AddToContent(form, view);
                string clicked = null;
                view.OnMenuButtonClick += (s, e) => clicked = e.ButtonName;
                view.AddMenuButton("add", new Bitmap(16, 16));
                Mouse.ShowAndPaint(form).Dispose();
                Mouse.Click(view.Controls["icon_headeradd"], 2, 2);
                Assert.Equal("add", clicked);
            }

            using (var list = new TwonlyColorListView { View = View.Details, Size = new Size(200, 100) })
            using (var host = new Control())
            using (var rows = new Bitmap(200, 100))
            {
                // A selected row paints in the style's selection colour.
                list.Columns.Add("name", 80);
                ListViewItem item = list.Items.Add("item");
                item.Selected = true;
                list.CreateControl();
                using (Graphics g = Graphics.FromImage(rows))
                    Ui.Call(list, "OnDrawItem", new DrawListViewItemEventArgs(g, item, item.Bounds, 0, ListViewItemStates.Selected));
                Assert.NotEqual(Color.White.ToArgb(), rows.GetPixel(item.Bounds.Width - 2, item.Bounds.Y + 2).ToArgb());

                var header = new ColorHeaderListViewHeaderControl(host.Handle, list);
                header.headerHeight(20);
                var layout = new NativeMethods.HDLAYOUT { prc = Marshal.AllocHGlobal(16), pwpos = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.WINDOWPOS))) };
                Marshal.StructureToPtr(new NativeMethods.RECT { right = 200, bottom = 100 }, layout.prc, false);
                IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(layout));
                Marshal.StructureToPtr(layout, lParam, false);
                Message m = Message.Create(host.Handle, 0x1205, IntPtr.Zero, lParam);
                Ui.Call(header, "WndProc", m);
                header.ReleaseHandle();
                Assert.Equal(0, ((NativeMethods.RECT)Marshal.PtrToStructure(layout.prc, typeof(NativeMethods.RECT))).top);
                Marshal.FreeHGlobal(layout.prc);
                Marshal.FreeHGlobal(layout.pwpos);
                Marshal.FreeHGlobal(lParam);
            }
        }
    }
}
