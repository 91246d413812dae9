/*
 * An owner-drawn ListView that paints each Details row into an off-screen bitmap and hides its
 * column header. When the handle is created, it fetches the native header and wraps it in
 * ColorHeaderListViewHeaderControl, which subclasses it and answers HDM_LAYOUT with a zero-height
 * header. It also sets a default 24-pixel row height through a small image list one pixel wide.
 * Setting View turns OwnerDraw on only for Details, so OnDrawItem does the painting only in that
 * view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Styles;

namespace BelreTo
{
    internal class TwonlyColorListView : ListView
    {
        private const int IconMargin = 10;
        /// <summary>
        /// Native list-view and header message IDs sent through NativeMethods.SendMessage or
        /// matched in WndProc.
        /// </summary>
        private const int LVM_GETHEADER = 0x101F;
        private const int LVM_GETCOLUMNWIDTH = 0x101D;
        private const int HDM_SETIMAGELIST = 0x1208;
        private TextFormatFlags formatFlags = TextFormatFlags.HidePrefix | TextFormatFlags.EndEllipsis;
        /// <summary>
        /// Supplies the selection fill colour; the constructor always sets it to TwDefaultStyle.
        /// </summary>
        private ITwStyle Theme;
        private Brush fillBrush;
        private Pen outlinePen;

        private ColorHeaderListViewHeaderControl headerControl;

        public TwonlyColorListView()
        {
            Theme = new TwDefaultStyle();
        }

        /// <summary>
        /// The base list view handles the message first; then a column-width query for column 0 is
        /// re-sent to the parent window with the same wParam and lParam.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == LVM_GETCOLUMNWIDTH && (int)m.WParam == 0)
                NativeMethods.SendMessage(Parent.Handle, m.Msg, (int)m.WParam, m.LParam);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            NativeMethods.RECT headerRect = default(NativeMethods.RECT);
            // LVM_GETHEADER returns the handle of the list view's native header child, or zero if
            // there is none.
            IntPtr headerHandle = NativeMethods.SendMessage(Handle, LVM_GETHEADER, 0, IntPtr.Zero);

            if (headerHandle != IntPtr.Zero)
            {
                // Wrapping the handle subclasses the header, so its messages, including
                // HDM_LAYOUT, pass through the wrapper's WndProc.
                headerControl = new ColorHeaderListViewHeaderControl(headerHandle, this);

                // The header's on-screen height is recorded only if the window rectangle can be
                // read; otherwise it stays 0.
                if (NativeMethods.GetWindowRect(new HandleRef(null, headerHandle), out headerRect))
                    headerControl.headerHeight(headerRect.bottom - headerRect.top);
            }

            // Passing a null image list to HDM_SETIMAGELIST removes any image list from the
            // header.
            if (headerControl != null && headerControl.Handle != IntPtr.Zero)
                NativeMethods.SendMessage(headerControl.Handle, HDM_SETIMAGELIST, 0, IntPtr.Zero);

            // This takes effect only if no SmallImageList has been assigned yet.
            SetDefaultRowHeight(24);

            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Unlike SetDefaultRowHeight, this always replaces SmallImageList. The row height follows
        /// the image height, so newHeight 30 yields 30-pixel rows.
        /// </summary>
        private void SetRowHeight(ListView listView, int newHeight)
        {
            SmallImageList = new ImageList()
            {
                ImageSize = new System.Drawing.Size(1, newHeight)
            };
        }

        private void SetDefaultRowHeight(int newHeight)
        {
            if (SmallImageList == null)
            {
                SmallImageList = new ImageList()
                {
                    ImageSize = new System.Drawing.Size(1, newHeight)
                };
            }
        }

        /// <summary>
        /// The row is composed on a bitmap the size of the item bounds and then copied to the
        /// control in one draw.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            int IconWidth = 0;
            int ImagePadding = 2;

            Bitmap rowBitmap = new Bitmap(e.Item.Bounds.Width, e.Item.Bounds.Height);
            Graphics g = Graphics.FromImage(rowBitmap);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The background is filled in bitmap coordinates: y is 0, and x keeps e.Bounds.X.
            using (Brush back = new SolidBrush(this.BackColor))
                g.FillRectangle(back, new Rectangle(new Point(e.Bounds.X, 0), e.Bounds.Size));

            if (e.Item.ImageList != null && e.Item.ImageIndex > -1)
            {
                // The icon is drawn as a square as tall as the row, unless column 0 is narrower.
                // For example, a 24-pixel row with a 20-pixel column 0 gives a drawn width of 20.
                int drawnIconWidth = e.Bounds.Height;
                if (Columns[0].Width < drawnIconWidth)
                    drawnIconWidth = Columns[0].Width;

                g.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex], new System.Drawing.Rectangle(e.Bounds.X + ImagePadding, 2, drawnIconWidth, e.Bounds.Height - 2), new System.Drawing.Rectangle(e.Bounds.X, 0, drawnIconWidth, e.Bounds.Height), GraphicsUnit.Pixel);

                // The icon's own width plus the padding shifts column 0's text. A 16-pixel image
                // gives IconWidth 18.
                IconWidth = e.Item.ImageList.Images[e.Item.ImageIndex].Width + ImagePadding;
            }

            // The selection fill covers the whole bitmap width, across every column.
            if (e.Item.Selected)
                using (Brush selection = new SolidBrush(Theme.GetListItemSelectionColor()))
                    g.FillRectangle(selection, new Rectangle(0, 0, rowBitmap.Width, rowBitmap.Height));

            int columnIndex = 0;
            Rectangle DrawBounds;

            foreach (ListViewItem.ListViewSubItem subItem in e.Item.SubItems)
            {
                // Each cell is inset 2 pixels on each side and sits 3 pixels from the top. With
                // column width 100 and IconWidth 18, column 0 starts at subItem.X + 20 and is 78
                // pixels wide.
                DrawBounds = new Rectangle(subItem.Bounds.X + 2, 3, Columns[columnIndex].Width - 4, e.Bounds.Height - 4);

                if (columnIndex == 0)
                {
                    DrawBounds.X += IconWidth;
                    DrawBounds.Width -= IconWidth;
                }

                System.Drawing.Size textSize = new System.Drawing.Size(DrawBounds.Width, DrawBounds.Height);
                textSize = TextRenderer.MeasureText(g, subItem.Text, this.Font, textSize, formatFlags);

                // The StringFormat keeps text on one line, trims it with an ellipsis and centres
                // it vertically in DrawBounds.
                using (StringFormat format = GetStringFormatFlags())
                    g.DrawString(subItem.Text, this.Font, System.Drawing.Brushes.Black, DrawBounds, format);

                columnIndex++;
            }

            // The bitmap is placed at x 0 and at the item's y, so row content uses the bitmap's
            // own x coordinates.
            e.Graphics.DrawImage(rowBitmap, new System.Drawing.Point(0, e.Item.Bounds.Location.Y));

            g.Dispose();
            rowBitmap.Dispose();
        }

        private StringFormat GetStringFormatFlags()
        {
            return new StringFormat()
            {
                FormatFlags = StringFormatFlags.NoWrap,
                Trimming = StringTrimming.EllipsisCharacter,
                Alignment = System.Drawing.StringAlignment.Near,
                LineAlignment = System.Drawing.StringAlignment.Center
            };
        }
        /// <summary>
        /// Hides the base View so that changing the view also switches owner drawing.
        /// </summary>
        [DefaultValue(View.Details)]
        [Description("ListViewViewDescr")]
        public new View View
        {
            get
            {
                return base.View;
            }
            set
            {
                base.View = value;

                if (value == View.Details)
                {
                    OwnerDraw = true;
                    return;
                }

                OwnerDraw = false;
            }
        }
    }

    /// <summary>
    /// Subclasses the list view's native header window to control the header's layout and to
    /// repaint the list afterwards.
    /// </summary>
    internal class ColorHeaderListViewHeaderControl : NativeWindow
    {
        private const int HDM_LAYOUT = 0x1205;
        private const int SWP_FRAMECHANGED = 0x0020;
        private IntPtr hWnd;
        private ListView listView;
        /// <summary>
        /// The header's height in pixels as read when the list's handle was created; it is 0 if the
        /// window rectangle could not be read.
        /// </summary>
        private int headerSize;
        public ListView control()
        {
            return listView;
        }
        private void control(ListView listView)
        {
            this.listView = listView;
        }
        public int headerHeight()
        {
            return headerSize;
        }
        internal void headerHeight(int height)
        {
            headerSize = height;
        }
        /// <summary>
        /// Header messages are intercepted here. On HDM_LAYOUT the header is given zero height and
        /// the list's client rectangle starts right below it, at the top, so the rows take the
        /// header's space.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The layout is changed only when a list view is attached. HDLAYOUT carries pointers
            // to the available rectangle and to the WINDOWPOS the header will be given.
            if (m.Msg == HDM_LAYOUT && control() != null)
            {
                NativeMethods.HDLAYOUT layout = (NativeMethods.HDLAYOUT)m.GetLParam(typeof(NativeMethods.HDLAYOUT));
                NativeMethods.RECT rect = (NativeMethods.RECT)Marshal.PtrToStructure(layout.prc, typeof(NativeMethods.RECT));
                NativeMethods.WINDOWPOS wndpos = (NativeMethods.WINDOWPOS)Marshal.PtrToStructure(layout.pwpos, typeof(NativeMethods.WINDOWPOS));
                int windowHeight = 0;

                using (Graphics graphics = control().CreateGraphics())
                {
                    // The header keeps the rectangle's left, top and full width, but its height is
                    // windowHeight, which is 0.
                    wndpos.hwnd = Handle;
                    wndpos.hwndInsertAfter = IntPtr.Zero;
                    wndpos.flags = SWP_FRAMECHANGED;
                    wndpos.x = rect.left;
                    wndpos.y = rect.top;
                    wndpos.cx = rect.right - rect.left;
                    wndpos.cy = windowHeight;

                    // The list area starts right below the zero-height header, so the first row
                    // is shown whole at the top.
                    rect.top = wndpos.y + wndpos.cy;

                    // The changed structures are written back through the original pointers, so
                    // the sender of HDM_LAYOUT sees the new values.
                    Marshal.StructureToPtr(rect, layout.prc, false);
                    Marshal.StructureToPtr(wndpos, layout.pwpos, false);
                }

                // The repaint is queued with BeginInvoke, so it runs after the current message has
                // been handled instead of while the layout is being computed.
                control().BeginInvoke(new MethodInvoker(() =>
                {
                    control().Invalidate();
                }));
            }

            base.WndProc(ref m);
        }
        /// <summary>
        /// AssignHandle starts the subclassing: from here on, messages for hWnd reach WndProc until
        /// the handle is released.
        /// </summary>
        public ColorHeaderListViewHeaderControl(IntPtr hWnd, ListView listView)
        {
            this.hWnd = hWnd;
            this.listView = listView;
            AssignHandle(hWnd);
        }
    }
}
