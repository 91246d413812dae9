using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>Mouse input sent to a control's own window procedure, as the window system does.</summary>
    internal static class Mouse
    {
        private const int WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, MK_LBUTTON = 1;

        public static void Send(Control control, int msg, int x, int y, int keys)
        {
            Message m = Message.Create(control.Handle, msg, (IntPtr)keys, (IntPtr)((y << 16) | x));
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
            Application.DoEvents();
        }

        public static void Click(Control control, int x, int y)
        {
            Send(control, WM_LBUTTONDOWN, x, y, MK_LBUTTON);
            Send(control, WM_LBUTTONUP, x, y, 0);
        }

        public static void Drag(Control control, int fromX, int toX, int y)
        {
            Send(control, WM_LBUTTONDOWN, fromX, y, MK_LBUTTON);
            Send(control, WM_MOUSEMOVE, toX, y, MK_LBUTTON);
            Send(control, WM_LBUTTONUP, toX, y, 0);
        }

        /// <summary>Shows the form, lets it paint and draws it into a bitmap.</summary>
        public static Bitmap ShowAndPaint(Form form)
        {
            form.Show();
            Application.DoEvents();
            Bitmap bitmap = new Bitmap(form.Width, form.Height);
            form.DrawToBitmap(bitmap, new Rectangle(Point.Empty, form.Size));
            return bitmap;
        }
    }

    public class LibraryControlsTests
    {
        [Fact]
        public void FormWithTheProgramsControlsPaints()
        {
            using (var form = new TwForm { Size = new Size(800, 600) })
            using (var image = new Bitmap(64, 48))
            {
                var flow = new FlowLayoutPanel { Dock = DockStyle.Fill };
                var imageView = new TwImageView { Size = new Size(120, 90) };
                var tabs = new TwFlatTabControl { Size = new Size(200, 100) };
                tabs.TabPages.Add("one", "One");
                var combo = new TwComboBox();
                combo.Items.Add("a");
                flow.Controls.AddRange(new Control[] {
                    new TwButton { Text = "b" }, new TwFlatButton { Text = "f", ButtonImage = image }, new TwCheckBox { Text = "c" },
                    combo, new TwTrackBar(), new TwToggleSwitch(), new TwTextBox { Text = "t" }, imageView,
                    new TwImageListView { Size = new Size(200, 100), DocumentManager = new MemoryDocuments() },
                    new TwDevider { Thickness = 1, Length = 40 }, tabs, new TwPageView { Size = new Size(200, 150), TitleText = "p" },
                    new TwImagePageView { Size = new Size(420, 200), DocumentManager = new MemoryDocuments() }, new TwNumInputBoxNew(),
                    new TwGroupControl { Size = new Size(100, 100) } });
                AddToContent(form, flow);
                imageView.LoadImage(image);

                Mouse.ShowAndPaint(form).Dispose();
                // Mono passes the wheel as a plain MouseEventArgs.
                Mouse.Send(imageView, 0x20A, 60, 45, 120 << 16);
                imageView.ZoomIn();
            }
        }

        [Fact]
        public void FormWithTheOtherControlsPaints()
        {
            using (var form = new TwForm { Size = new Size(800, 600) })
            using (var blank = new TwBlankForm())
            using (var sizable = new TwSizableForm())
            {
                var list = new TwListBox { Size = new Size(150, 120), CheckboxEnabled = true };
                list.AddItem("a");
                list.AddMenuButton("add", new Bitmap(16, 16));
                var listView = new TwListViewEx { Size = new Size(200, 120) };
                listView.Columns.Add("name", 80);
                listView.Items.Add("item");
                var upDown = new App.Controls.NumericUpDown();
                var flow = new FlowLayoutPanel { Dock = DockStyle.Fill };
                flow.Controls.AddRange(new Control[] { list, listView, upDown,
                    new TwProgressBar { Value = 50 }, new TwTransparentPanel() });
                flow.ContextMenuStrip = new TwContextMenu();
                AddToContent(form, flow);
                Mouse.ShowAndPaint(form).Dispose();
                Mouse.ShowAndPaint(blank).Dispose();
                Mouse.ShowAndPaint(sizable).Dispose();

                int changed = 0;
                upDown.ValueChanged += (s, e) => changed++;
                upDown.Value = 3;
                Assert.Equal(3, upDown.Value);
                Mouse.Click(list, 40, 10);
                Assert.Equal(0, list.SelectedIndex);
            }
        }

        [Fact]
        public void TrackBarDragChangesValueAndRaisesOnValueChanged()
        {
            using (var form = new TwForm())
            {
                var bar = new TwTrackBar { Width = 110, MinValue = 0, MaxValue = 100 };
                AddToContent(form, bar);
                Mouse.ShowAndPaint(form).Dispose();
                int raised = 0;
                bar.OnValueChanged += (s, e) => raised++;

                Mouse.Drag(bar, 5, 55, 16);

                Assert.Equal(55, bar.Value);
                Assert.True(raised > 0);
            }
        }

        [Fact]
        public void CheckBoxAndToggleSwitchClicksFlipValue()
        {
            using (var form = new TwForm())
            {
                var check = new TwCheckBox { Text = "check" };
                var toggle = new TwToggleSwitch { Top = 40 };
                AddToContent(form, check);
                AddToContent(form, toggle);
                Mouse.ShowAndPaint(form).Dispose();
                int raised = 0;
                check.OnValueChanged += (s, e) => raised++;

                Mouse.Click(check, 10, 10);
                Mouse.Click(toggle, 10, 10);

                Assert.True(check.Value);
                Assert.Equal(1, raised);
                Assert.True(toggle.Value);
                Mouse.Click(check, 10, 10);
                Assert.False(check.Value);
            }
        }

        [Fact]
        public void CheckBoxPaintsItsBoxLeftOfItsLabel()
        {
            using (var form = new TwForm())
            {
                var check = new TwCheckBox { Text = "check" };
                AddToContent(form, check);
                Mouse.ShowAndPaint(form).Dispose();
                using (var painted = new Bitmap(check.Width, check.Height))
                {
                    check.DrawToBitmap(painted, new Rectangle(Point.Empty, check.Size));
                    // The unchecked box's left edge runs from y 8 to 24 at x 8; its inside stays clear.
                    Assert.True(painted.GetPixel(8, 16).GetBrightness() < 0.5f);
                    for (int x = 11; x < 22; x++)
                        Assert.Equal(check.Parent.BackColor.ToArgb(), painted.GetPixel(x, 16).ToArgb());
                }
            }
        }

        [Fact]
        public void ControlsFollowChangesMadeAtRunTime()
        {
            using (var form = new TwForm { Size = new Size(500, 300) })
            {
                var combo = new TwComboBox();
                combo.Items.Add(DayOfWeek.Monday);
                combo.SelectedIndex = 0;
                Assert.Equal("Monday", combo.PromptText);

                var tabs = new TwFlatTabControl { Size = new Size(400, 100), ItemSize = new Size(130, 40) };
                tabs.TabPages.Add("one", "One");
                tabs.ShowTabItems = false;
                tabs.ShowTabItems = true;
                Assert.Equal(new Size(130, 40), tabs.ItemSize);

                // A menu button drawn at a new width takes its clicks there.
                tabs.AddTopMenuButton(new Bitmap(40, 40), "menu");
                string clicked = null;
                tabs.OnMenuButtonClick += (s, e) => clicked = e.ItemName;
                using (var bitmap = new Bitmap(400, 100))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    tabs.DrawControl(g);
                    tabs.Width = 300;
                    tabs.DrawControl(g);
                }
                tabs.handleButtonClick(new Point(260, 20));
                Assert.Equal("menu", clicked);

                var button = new TwFlatButton { Text = "old" };
                AddToContent(form, button);
                Mouse.ShowAndPaint(form).Dispose();
                int invalidated = 0, changed = 0;
                button.Invalidated += (s, e) => invalidated++;
                button.TextChanged += (s, e) => changed++;
                button.Text = "new";
                Assert.True(invalidated > 0);
                Assert.Equal(1, changed);

                // A marquee bar whose handle was recreated keeps one timer, as a new one has.
                var fresh = new TwProgressBar { Style = ProgressBarStyle.Marquee, Top = 100 };
                var bar = new TwProgressBar { Style = ProgressBarStyle.Marquee, Top = 130 };
                AddToContent(form, fresh);
                AddToContent(form, bar);
                for (int i = 0; i < 4; i++)
                    Ui.Call(bar, "RecreateHandle");
                int freshTicks = 0, ticks = 0;
                fresh.Invalidated += (s, e) => freshTicks++;
                bar.Invalidated += (s, e) => ticks++;
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 300)
                    Application.DoEvents();
                Assert.InRange(ticks, 1, freshTicks * 3 / 2 + 3);
            }
        }

        [Fact]
        public void ImageListViewShowsItsImagesAndRaisesSelectionAndEdit()
        {
            using (var form = new TwForm())
            using (var red = new Bitmap(40, 30))
            using (var blue = new Bitmap(40, 30))
            {
                var view = new TwImageListView { Size = new Size(600, 130), DocumentManager = new MemoryDocuments() };
                AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                view.AddImage(red);
                view.AddImage(blue);
                Application.DoEvents();
                int selected = 0, doubleClicked = 0;
                string edited = null;
                view.OnItemSelectedChanged += (s, e) => selected++;
                view.OnItemEditClick += (s, e) => edited = (string)s;
                view.OnItemDoubleClick += (s, e) => doubleClicked++;

                Control tile = view.Controls["imageControl_1"];
                Assert.True(tile.Visible);
                Assert.NotNull(tile.BackgroundImage);
                Mouse.Click(tile, 5, 5);
                Assert.Equal(1, selected);
                Assert.Equal(view.Items[1], Assert.Single(view.SelectedItems));

                Control edit = view.Controls["imageControl_0"].Controls["TileEdit"];
                Mouse.Click(edit, 2, 2);
                Assert.Equal("0", edited);
                Assert.Equal(0, doubleClicked);
            }
        }

        [Fact]
        public void ImageListViewDiscardsByItemIndexAndScrollsBackWhenAllFit()
        {
            using (var form = new TwForm())
            using (var image = new Bitmap(40, 30))
            {
                var view = new TwImageListView { Size = new Size(600, 130), DocumentManager = new MemoryDocuments() };
                AddToContent(form, view);
                Mouse.ShowAndPaint(form).Dispose();
                for (int i = 0; i < 6; i++)
                    view.AddImage(image);
                string[] keys = view.Items.Select(item => item.StorageKey).ToArray();
                view.ScrollToEnd();

                // Discard takes the item's index, here of an item scrolled out of sight.
                view.Discard(1);
                view.Discard(4);
                Assert.Equal(new[] { keys[0], keys[2], keys[3], keys[4] }, view.Items.Select(item => item.StorageKey));
                // The four left fit, so the first is drawn at the left again.
                Control first = view.Controls.Cast<Control>().Single(c => c.Name.StartsWith("imageControl_") && view.GetImageId(c.Name) == 0);
                Assert.Equal(2, first.Left);
            }
        }

        [Fact]
        public void ImageViewGivesBackTheLastLoadedImage()
        {
            using (var view = new TwImageView { Size = new Size(120, 90) })
            using (var first = new Bitmap(40, 30))
            using (var second = new Bitmap(20, 10))
            {
                view.LoadImage(first);
                Assert.Equal(new Size(40, 30), view.GetOriginalImage().Size);
                view.LoadImage(second);
                Assert.Equal(new Size(20, 10), view.GetOriginalImage().Size);
                view.ResetToOriginal();
                Assert.Equal(new Size(20, 10), view.PreviewImage.Size);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FlatTabControlRaisesOnMenuButtonClickThroughItsMessageFilter(bool handlerRepaints)
        {
            using (var form = new TwForm { Size = new Size(500, 300) })
            using (var closer = new Timer { Interval = 5000 })
            {
                var tabs = new TwFlatTabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add("one", "One");
                tabs.AddTopMenuButton(new Bitmap(40, 40), "menu");
                AddToContent(form, tabs);
                string clicked = null;
                // A handler's dialog repaints the control in its message loop, as Refresh does here.
                tabs.OnMenuButtonClick += (s, e) => { if (handlerRepaints) tabs.Refresh(); clicked = e.ItemName; form.Close(); };
                closer.Tick += (s, e) => form.Close();
                EventHandler release = null;
                release = (s, e) =>
                {
                    Application.Idle -= release;
                    closer.Start();
                    tabs.Refresh();
                    Cursor.Position = tabs.PointToScreen(new Point(tabs.Width - 30, 20));
                    // The button release goes through the message loop, as the mouse sends it.
                    MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                        .First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4 && m.GetParameters()[0].ParameterType == typeof(IntPtr));
                    post.Invoke(null, new object[] { tabs.Handle, Enum.ToObject(post.GetParameters()[1].ParameterType, 0x202), IntPtr.Zero, IntPtr.Zero });
                };
                Application.Idle += release;

                form.ShowDialog();

                Assert.Equal("menu", clicked);
            }
        }

        [Fact]
        public void TabFormSwitchesPagesFromItsSideButtonsAndCollapses()
        {
            using (var form = new TwTabForm())
            using (var images = new ImageList())
            using (var bottom = new ImageList())
            {
                foreach (string name in new[] { "one", "two", "three" })
                {
                    form.FlatTabControl.TabPages.Add(name, name.ToUpper());
                    images.Images.Add(name, new Bitmap(16, 16));
                }
                bottom.Images.Add("SettingsButton", new Bitmap(16, 16));
                form.SideButtonImageList = images;
                form.SideBottomButtons = bottom;
                form.UseBottomBar = true;
                var keys = new List<string>();
                int collapsed = 0;
                form.OnSideButtonClick += (s, e) => keys.Add((string)s);
                form.OnCollapsed += (s, e) => collapsed++;
                Mouse.ShowAndPaint(form).Dispose();

                Mouse.Click(SideButton(form, "three"), 5, 5);
                Assert.Equal("three", form.FlatTabControl.SelectedTab.Name);
                Mouse.Click(SideButton(form, "SettingsButton"), 5, 5);
                Assert.Equal(new[] { "three", "SettingsButton" }, keys);
                Assert.True(form.BottomPanel.Visible);

                Mouse.Click(form.Controls.Find("CollapseButton", true)[0], 5, 5);
                Assert.True(form.IsSideBarCollapsed);
                Assert.Equal(1, collapsed);
                Assert.True(form.Controls.Find("SideBar", true)[0].Width < 100);
            }
        }

        private static Control SideButton(TwTabForm form, string key)
        {
            return form.Controls.Find(key, true).Single(c => c is TwFlatButton);
        }

        [Fact]
        public void MessageBoxReturnsThePressedButton()
        {
            EventHandler press = null;
            press = (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (!(open is TwMessageBox))
                        continue;
                    Application.Idle -= press;
                    Control no = DialogDriver.All(open).Single(c => c is TwButton && ((TwButton)c).DialogResult == DialogResult.No);
                    Mouse.Click(no, 5, 5);
                    return;
                }
            };
            Application.Idle += press;

            Assert.Equal(DialogResult.No, TwMessageBox.Show("text", "caption", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
        }

        internal static void AddToContent(TwForm form, Control control)
        {
            var content = (Control)typeof(SizableForm).GetField("ContainterForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            content.Controls.Add(control);
        }
    }
}
