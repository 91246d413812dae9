/*
 * Gives the form its own edge resizing and draws a one-pixel highlight frame around a child form.
 * WndProc answers hit tests with resize codes for 10-pixel bands along each edge and corner, so
 * Windows carries out the drag. OnResize then resets the window region to the new full rectangle
 * and invalidates the form and its children. OnPaint draws the frame from ChildForm and
 * ChildOffset, which only code in the same assembly can set, and skips it while ChildForm is null.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using BelreTo.Styles;

namespace BelreTo.Forms
{
    public class TwSizableForm : Form
    {
        #region Declarations
        private const int PureMargin = 1;

        private ITwStyle _style;

        private Form _ChildForm;
        private Point _ChildOffset;

        private bool _ShownFlag;

        private const int CS_DROPSHADOW = 0x20000;
        private const int WM_NCPAINT = 0x85;
        private const int WM_PAINT = 0xF;
        private const int WM_ACTIVATEAPP = 0x1C;

        private IContainer _components = null;

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("dwmapi.dll", EntryPoint = "DwmExtendFrameIntoClientArea")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        /// <summary>
        /// Passed by reference to DwmExtendFrameIntoClientArea, so the fields must keep the Win32
        /// order: left, right, top, bottom.
        /// </summary>
        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }

        /// <summary>
        /// OnPaint reads this, and a null value means no frame is drawn.
        /// </summary>
        public Form ChildForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ChildForm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _ChildForm = value; }
        }

        /// <summary>
        /// Gets the child's offset from top-left corner
        /// </summary>
        public Point ChildOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ChildOffset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _ChildOffset = value; }
        }

        #endregion

        public TwSizableForm()
        {
            // The style is assigned here because OnPaint calls it for the frame color.
            _style = new TwDefaultStyle();
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            bool handled = false;

            // Non-client painting goes straight to default handling and skips the hit-test logic
            // below.
            if (m.Msg == WM_NCPAINT)
            {
                base.WndProc(ref m);
                return;
            }

            // WM_NCHITTEST
            if (m.Msg == 0x84)
            {
                // The bands are sized from the form's outer size but tested against client
                // coordinates.
                Size MySize = Size;

                IntPtr lParam = m.LParam;
                // lParam carries the screen x in its low 16 bits and y in its high 16 bits, and
                // Point(int) splits it the same way, so 0x00C80064 gives (100, 200).
                Point screenPoint = new Point(lParam.ToInt32());
                Point clientPoint = PointToClient(screenPoint);

                // Each corner is a fixed 10x10 square and each edge fills the span between two
                // corners, so no two rectangles overlap. On an 800x450 form, HTBOTTOMRIGHT is
                // (790, 440, 10, 10), and a point at (795, 445) returns 17.
                Dictionary<uint, Rectangle> hitTests = new Dictionary<uint, Rectangle>()
                {
                    {16u, new Rectangle(0, MySize.Height - 10, 10, 10)},                  // HTBOTTOMLEFT
                    {15u, new Rectangle(10, MySize.Height - 10, MySize.Width - 20, 10)},  // HTBOTTOM
                    {17u, new Rectangle(MySize.Width - 10, MySize.Height - 10, 10, 10)},  // HTBOTTOMRIGHT
                    {11u, new Rectangle(MySize.Width - 10, 10, 10, MySize.Height - 20)},  // HTRIGHT
                    {14u, new Rectangle(MySize.Width - 10, 0, 10, 10)},                   // HTTOPRIGHT
                    {12u, new Rectangle(10, 0, MySize.Width - 20, 10)},                   // HTTOP
                    {13u, new Rectangle(0, 0, 10, 10)},                                   // HTTOPLEFT
                    {10u, new Rectangle(0, 10, 10, MySize.Height - 20)},                  // HTLEFT
                };

                // A point in the interior matches no band, so handled stays false and the default
                // hit test runs.
                foreach (KeyValuePair<uint, Rectangle> hitTest in hitTests)
                {
                    Rectangle value = hitTest.Value;

                    if (!value.Contains(clientPoint))
                    {
                        continue;
                    }

                    // The hit-test code is returned as the message result instead of calling base,
                    // which lets Windows treat the spot as a sizing border.
                    m.Result = (IntPtr)(long)hitTest.Key;
                    handled = true;
                    break;
                }
            }

            if (handled)
            {
                return;
            }

            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ChildForm != null)
            {
                using (Pen pen = new Pen(_style.GetControlHighlightColor()))
                {
                    // DrawRectangle covers width+1 pixels, so the frame sits one pixel outside the
                    // child on every side. With offset (8, 1) and a child 100 wide, the frame
                    // spans x 7..108 and the child spans 8..107.
                    e.Graphics.DrawRectangle(pen, ChildOffset.X - 1, ChildOffset.Y - 1, ChildForm.Width + 1, ChildForm.Height + 1);
                }
            }

            base.OnPaint(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The region is rebuilt on every resize so it matches the new Width and Height.
            System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();
            gPath.StartFigure();
            gPath.AddLine(0, 0, Width, 0);
            gPath.AddLine(Width, 0, Width, this.Height);
            gPath.AddLine(Width, Height, 0, Height);
            gPath.AddLine(0, Height, 0, 0);
            gPath.CloseFigure();

            this.Region = new Region(gPath);

            // Passing true also repaints child controls, so the frame and content redraw at the
            // new size.
            this.Invalidate(true);
        }

        /// <summary>
        /// Detects Vista or later and returns true if dwm composition is enabled
        /// </summary>
        /// <returns>true if dwm composition is enabled</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DwmCompositionEnabled()
        {
            // DWM exists only from major version 6, so older systems return false without calling
            // into dwmapi.
            if (Environment.OSVersion.Version.Major < 6)
            {
                return false;
            }

            int enabled = 0;
            // The HRESULT is ignored, and on failure enabled stays 0, so the method reports false.
            DwmIsCompositionEnabled(ref enabled);
            return enabled == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Text = "";
        }
    }
}
