/*
 * Two helpers for custom-framed WinForms windows. DwmDropShadow asks the Desktop Window Manager to
 * render a window's non-client area and extends the frame by zero margins. SizableForm resizes by
 * answering WM_NCHITTEST from 10-pixel strips along its edges, and paints its own 3-pixel outline
 * in the style's highlight colour. When Aero is enabled, on the first Shown it creates a slightly
 * larger TwSizableAeroForm, re-shows itself owned by that window, and keeps it in step on move,
 * visibility changes, Hide and handle destruction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using BelreTo.Styles;
using BelreTo.Utils;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace BelreTo.Forms
{
    public static class DwmDropShadow
    {
        /// <summary>
        /// Attribute index for the non-client rendering policy; the value 2 written with it selects
        /// the enabled policy.
        /// </summary>
        private const int CONST_DWMWA_NCRENDERING_POLICY = 2;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins pMarInset);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DropShadowToWindow(Form window)
        {
            // The success flag from the internal call is dropped here, so callers cannot tell
            // whether DWM accepted either request.
            InternalDropShadowToWindow(window);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleActivated(object sender, EventArgs e)
        {
            // The sender must be a Form, or the cast throws.
            InternalDropShadowToWindow((Form)sender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InternalDropShadowToWindow(Form window)
        {

            // Reading window.Handle creates the native window if it does not exist yet. Any
            // exception, including a failed dwmapi load, becomes a false result.
            try
            {
                var attrShadow = 2;
                // The last argument is the byte size of the int attribute value. A zero return
                // means success, and only then is the frame extended.
                if (DwmSetWindowAttribute(window.Handle, CONST_DWMWA_NCRENDERING_POLICY, ref attrShadow, 4) == 0)
                {
                    // All four margins are zero.
                    Margins m = new Margins
                    {
                        Bottom = 0,
                        Left = 0,
                        Right = 0,
                        Top = 0
                    };

                    // True only when both DWM calls returned zero.
                    return DwmExtendFrameIntoClientArea(window.Handle, ref m) == 0;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class SizableForm : Form
    {
        /// <summary>
        /// Padding applied while not maximized, set to 1 in the constructor.
        /// </summary>
        private readonly int _border;
        /// <summary>
        /// Stays null until OnShown creates it, and is never created in design mode or without
        /// Aero.
        /// </summary>
        private TwSizableAeroForm _shadowForm;

        /// <summary>
        /// Field order left, right, top, bottom is the order DWM reads for frame margins.
        /// </summary>
        public struct MARGINS
        {
            public int leftWidth;
            // width of left border that retains its size
            public int rightWidth;
            // width of right border that retains its size
            public int topHeight;
            // height of top border that retains its size
            public int bottomHeight; // height of bottom border that retains its size
        };

        protected UserControl ContainterForm = null;
        protected ITwStyle styleHelper;

        private const int CS_DROPSHADOW = 0x00020000;
        private const int WM_NCPAINT = 0x0085;
        private const int WM_PAINT = 0x000F;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int CONST_BORDER_SIZE = 6;
        /// <summary>
        /// Hit-test codes returned from WM_NCHITTEST tell Windows which edge or corner is under the
        /// cursor, so it runs its own resize loop.
        /// </summary>
        private const uint WM_NCHITTEST = 0x0084;
        private const uint WM_MOUSEMOVE = 0x0200;
        private const uint HTLEFT = 10;
        private const uint HTRIGHT = 11;
        private const uint HTBOTTOMRIGHT = 17;
        private const uint HTBOTTOM = 15;
        private const uint HTBOTTOMLEFT = 16;
        private const uint HTTOP = 12;
        private const uint HTTOPLEFT = 13;
        private const uint HTTOPRIGHT = 14;
        /// <summary>
        /// Thickness of the resize strips tested in WndProc.
        /// </summary>
        private const int BORDER_WIDTH = 10;

        /// <summary>
        /// A field left unset holds FormBorderStyle.None (value 0), so sizing stays disabled until
        /// a subclass sets a sizable style.
        /// </summary>
        protected FormBorderStyle FormBorderStyleExt;
        private IContainer components;

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        public SizableForm()
        {
            // styleHelper must be set before any paint, since OnPaint reads it unconditionally.
            _border = 1;
            styleHelper = new TwDefaultStyle();
            InitializeComponent();
            ContainterForm = new UserControl();
            Controls.Add(ContainterForm);
        }

        public Form ShadowForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Callers get the shadow window once it exists, and this form before that.
                if (_shadowForm != null)
                {
                    return _shadowForm;
                }

                return this;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #region Overrides

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            bool handled = false;

            if (m.Msg == WM_NCHITTEST)
            {
                Size size = Size;
                // The Point(int) constructor splits the packed lParam: the low 16 bits become x
                // and the high 16 bits become y, in screen coordinates.
                Point screenPoint = new Point(m.LParam.ToInt32());
                Point clientPoint = PointToClient(screenPoint);
                // Corners are 10x10 squares, and edges run between them with length size minus 20,
                // so no two rectangles overlap and at most one can match. For an 800x450 form the
                // bottom strip covers x 10–789 and y 440–449.
                var hitTests = new Dictionary<uint, Rectangle>
                {
                    {
                        HTBOTTOMLEFT,
                        new Rectangle(0, size.Height - BORDER_WIDTH, BORDER_WIDTH, BORDER_WIDTH)
                    },
                    {
                        HTBOTTOM,
                        new Rectangle(BORDER_WIDTH, size.Height - BORDER_WIDTH, size.Width - 20, BORDER_WIDTH)
                    },
                    {
                        HTBOTTOMRIGHT,
                        new Rectangle(size.Width - BORDER_WIDTH, size.Height - BORDER_WIDTH, BORDER_WIDTH, BORDER_WIDTH)
                    },
                    {
                        HTRIGHT,
                        new Rectangle(size.Width - BORDER_WIDTH, BORDER_WIDTH, BORDER_WIDTH, size.Height - 20)
                    },
                    {
                        HTTOPRIGHT,
                        new Rectangle(size.Width - BORDER_WIDTH, 0, BORDER_WIDTH, BORDER_WIDTH)
                    },
                    {
                        HTTOP,
                        new Rectangle(BORDER_WIDTH, 0, size.Width - 20, BORDER_WIDTH)
                    },
                    {
                        HTTOPLEFT,
                        new Rectangle(0, 0, BORDER_WIDTH, BORDER_WIDTH)
                    },
                    {
                        HTLEFT,
                        new Rectangle(0, BORDER_WIDTH, BORDER_WIDTH, size.Height - 20)
                    }
                };

                foreach (var hit in hitTests)
                {
                    var rect = hit.Value;
                    if (!rect.Contains(clientPoint))
                    {
                        continue;
                    }

                    // While IsSizingDisabled is true, a matching edge is skipped, so the message falls
                    // through to the default handling and no resize code is returned.
                    if (IsSizingDisabled())
                    {
                        continue;
                    }

                    // Returning the code instead of calling base makes Windows treat the point as
                    // that border.
                    m.Result = (IntPtr)hit.Key;
                    handled = true;
                    break;
                }
            }

            // Unmatched points, and all other messages, get default processing.
            if (!handled)
            {
                base.WndProc(ref m);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // The 3-pixel pen at offset 1 with size minus 3 keeps the outline inside the window's
            // bounds.
            e.Graphics.DrawRectangle(new Pen(styleHelper.GetControlHighlightColor(), 3), 1, 1, Width - 3, Height - 3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            if (_shadowForm != null)
            {
                // Called on every move so the shadow window follows this form.
                _shadowForm._PlaceFit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            if (WindowState == FormWindowState.Maximized)
            {
                // A maximized form drops its padding so content reaches the screen edges.
                Padding = new Padding(0);
            }
            else
            {
                Padding = new Padding(_border);
            }

            // Padding is set before base.OnResize so layout raised by the resize already uses the
            // new value.
            base.OnResize(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DestroyHandle()
        {
            // The shadow window is disposed together with this form's handle.
            base.DestroyHandle();
            if (_shadowForm != null)
            {
                _shadowForm.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (DesignMode)
            {
                return;
            }

            if (!TwUtil.IsAeroEnabled())
            {
                return;
            }

            // Shown can fire again after re-showing, and this guard keeps a single shadow window.
            if (_shadowForm != null)
            {
                return;
            }

            InitShadowForm();
            // Hiding first lets the form be shown again with the shadow window as its owner.
            Visible = false;
            Show(_shadowForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSizingDisabled()
        {
            // Only the two sizable styles enable resizing, and every other style disables it.
            if (FormBorderStyleExt == FormBorderStyle.Sizable || FormBorderStyleExt == FormBorderStyle.SizableToolWindow)
                return false;
            else
                return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitShadowForm()
        {
            _shadowForm = new TwSizableAeroForm();
            _shadowForm._ChildForm = this;
            _shadowForm.Text = Text;
            _shadowForm._SizingDisabled = IsSizingDisabled();
            // The shadow window is 16 pixels wider and 9 taller. With the location offset below,
            // an 800x450 form at (100,100) gets an 816x459 shadow at (92,99): 8 extra pixels on
            // the left and right, 1 above and 8 below.
            _shadowForm.Size = new Size(Size.Width + 16, Size.Height + 9);
            _shadowForm.MinimumSize = new Size(MinimumSize.Width + 16, MinimumSize.Height + 9);
            // An empty MaximumSize means no limit, so offsetting it would wrongly create a 16x9
            // cap.
            if (!MaximumSize.IsEmpty)
            {
                _shadowForm.MaximumSize = new Size(MaximumSize.Width + 16, MaximumSize.Height + 9);
            }
            _shadowForm.WindowState = WindowState;
            // Kept off the taskbar so only this form's entry appears there.
            _shadowForm.ShowInTaskbar = false;
            _shadowForm.TopMost = TopMost;
            // Manual start position is needed for the computed Location to be honoured.
            _shadowForm.StartPosition = FormStartPosition.Manual;
            _shadowForm.Location = new Point(Location.X - 8, Location.Y - 1);
            _shadowForm.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (_shadowForm != null)
            {
                // Mirrors every visibility change onto the shadow window.
                _shadowForm.Visible = Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new void Hide()
        {
            base.Hide();
            if (_shadowForm != null)
            {
                _shadowForm.Hide();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing explicitly.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Text = "WinForm";
        }
        #endregion
    }
}
