/*
 * A composite control that wraps an inner list view and draws its own header strip around it:
 * column titles, divider lines, background and border, plus a bottom strip of icon buttons when
 * any are registered. Most public members forward straight to the inner list view. Each paint
 * rebuilds a list of thin hit rectangles at the column edges, and the mouse handlers use that list
 * to resize columns by dragging. WndProc follows the inner list's horizontal scroll position so
 * the painted titles stay lined up with the columns. Clicking an icon button raises
 * OnMenuButtonClick with the key the icon was registered under.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
   public class TwListViewEx : Control
   {
      #region Private variable      

      /// <summary>
      /// Height of the painted title strip and of the bottom button strip, scaled for DPI once in
      /// the constructor.
      /// </summary>
      private readonly int headerHeight;

      private TwonlyColorListView listView;
      private ITwStyle style;

      private Pen borderPen;
      private Brush backgroundBrush;
      private Dictionary<string, Bitmap> buttonIcons;
      /// <summary>
      /// Rebuilt on every paint; entry i is the drag area at the right edge of column i, so
      /// OnMouseMove can use the same index into listView.Columns.
      /// </summary>
      private List<Rectangle> columnSplitterRect;

      /// <summary>
      /// Drag anchor: the mouse position at the last applied width change, so each move applies
      /// only the new delta.
      /// </summary>
      private Point originalPoint;
      /// <summary>
      /// Index of the column whose edge is under the cursor, or -1 when the cursor is over no edge.
      /// </summary>
      private int shiftSplitterRectIndex;

      /// <summary>
      /// Shared key under which menu-button handlers are stored in buttonClickEventDelegates;
      /// created in the static constructor.
      /// </summary>
      private static readonly object buttonClickEvent;      

      protected System.ComponentModel.EventHandlerList buttonClickEventDelegates;

      /// <summary>
      /// Left edge of item 0's bounds in the inner list, which shifts as the list scrolls sideways;
      /// column titles are painted starting from this x.
      /// </summary>
      private int horizontalScrollOffset;
      
      #endregion

      #region Public API

      public TwListViewEx()
      {
         headerHeight = TwUtil.GetDPIScaledValue(30);
         style = new TwDefaultStyle();
         borderPen = new Pen(style.GetControlBorderColor());
         backgroundBrush = new SolidBrush(style.GetControlForeColor());
         buttonIcons = new Dictionary<string, Bitmap>();
         columnSplitterRect = new List<Rectangle>();
         buttonClickEventDelegates = new System.ComponentModel.EventHandlerList();
         listView = new TwonlyColorListView();
         // Assigned through the property, not the field, so the inner list's OwnerDraw is switched
         // on for Details view.
         View = View.Details;
      }

      public void AddMenuButton(string keyName, Bitmap icon)
      {         
         // Dictionary.Add throws on a duplicate key; after each add, every button is repositioned.
         buttonIcons.Add(keyName, icon);         
         RefreshHeaderButton();
      }

      [System.ComponentModel.Editor("System.Windows.Forms.Design.ColumnHeaderCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
      [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
      [System.ComponentModel.MergableProperty(false)]
      [System.ComponentModel.Localizable(true)]
      [System.IO.IODescription("ListViewColumnsDescr")]
      public ListView.ColumnHeaderCollection Columns
      {
         get { return listView.Columns; }
      }

      [System.ComponentModel.Editor("System.Windows.Forms.Design.ListViewItemCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
      [System.ComponentModel.Localizable(true)]
      [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
      [System.ComponentModel.MergableProperty(false)]
      [System.ComponentModel.Description("ListViewItemsDescr")]
      public ListView.ListViewItemCollection Items
      {
         get { return listView.Items; }
         set
         {
            // The inner collection is emptied first, so the list ends up holding exactly the items
            // of value.
            listView.Items.Clear();
            foreach (ListViewItem item in value)
            {
               listView.Items.Add(item);
            }
         }
      }

      public ListView.SelectedListViewItemCollection SelectedItems
      {
         get { return listView.SelectedItems; }
      }

      public event EventHandler<TwListEventArgs> OnMenuButtonClick
      {
         // Handlers live in the EventHandlerList rather than a field; pic_MouseClick reads them
         // back with the same key.
         add { buttonClickEventDelegates.AddHandler(buttonClickEvent, value); }
         remove { buttonClickEventDelegates.RemoveHandler(buttonClickEvent, value); }
      }

      public event EventHandler DoubleClick
      {
         add { listView.DoubleClick += value; }
         remove { listView.DoubleClick -= value; }
      }

      [System.ComponentModel.DefaultValue((string)null)]
      public ImageList LargeImageList
      {
         get { return listView.LargeImageList; }
         set { listView.LargeImageList = value; }
      }

      [System.ComponentModel.DefaultValue((string)null)]
      public ImageList SmallImageList
      {
         get { return listView.SmallImageList; }
         set { listView.SmallImageList = value; }
      }
      
      [System.ComponentModel.DefaultValue(View.Details)]
      [System.ComponentModel.Description("ListViewViewDescr")]
      public View View
      {
         get { return listView.View; }
         set
         {
            listView.View = value;
            // Only Details view is owner-drawn; other views fall back to the list's default
            // drawing.
            switch (value)
            {
               case View.Details:
                  listView.OwnerDraw = true;
                  break;
               default:
                  listView.OwnerDraw = false;
                  break;
            }
         }
      }

      public event EventHandler SelectionIndexChanged
      {
         add { listView.SelectedIndexChanged += value; }
         remove { listView.SelectedIndexChanged -= value; }
      }

      #endregion

      #region Private UI helper

      private void RefreshHeaderButton()
      {
         // Positions follow the dictionary's key order; each index shifts a button 35 px to the
         // right.
         var index = 0;
         foreach (var key in buttonIcons.Keys)
         {
            AddNewHeaderMenuButton(key, buttonIcons[key], index);
            index++;
         }
      }

      private PictureBox CreateHeaderMenuButton(string keyName)
      {
         // Reuses a box already added under this name, so adding the buttons again does not wire
         // the mouse handlers a second time; a new box is added to Controls later by
         // AddNewHeaderMenuButton.
         if (Controls.ContainsKey(keyName)) return (PictureBox)Controls[keyName];

         var pic = new PictureBox();
         pic.MouseEnter += pic_MouseEnter;
         pic.MouseLeave += pic_MouseLeave;
         pic.MouseClick += pic_MouseClick;
         return pic;
      }

      private void AddNewHeaderMenuButton(string keyName, Image icon, int index)
      {         
         // pic_MouseClick strips this prefix to recover the key.
         var name = "icon_header" + keyName;
         var pic = CreateHeaderMenuButton(name);
         pic.Name = name;
         pic.Text = keyName;

         pic.Size = new Size(TwUtil.GetDPIScaledValue(16), 16);
         pic.BackgroundImageLayout = ImageLayout.Center;         
         pic.BackColor = Color.Transparent;

         // For index 2, x is GetDPIScaledValue(15) + 70; the 35 px step is not DPI-scaled. The y
         // value uses the current Height, so buttons are placed for the size the control has when
         // they are added.
         var x = TwUtil.GetDPIScaledValue(15) + (35 * index);
         var y = Height - TwUtil.GetDPIScaledValue(21);

         pic.Location = new Point(x, y);
         pic.BackgroundImage = icon;
         // A reused box is already a child, so only its properties are refreshed.
         if (Controls.Contains(pic)) return;
         Controls.Add(pic);
      }

      private void pic_MouseClick(object sender, MouseEventArgs e)
      {
         // No subscribers leave the stored entry null, which the null-conditional invoke below
         // skips.
         var handler = (EventHandler<TwListEventArgs>)buttonClickEventDelegates[buttonClickEvent];

         var pic = sender as PictureBox;

         string keyName = null;
         if (pic != null) keyName = pic.Name.Replace("icon_header", "");
         handler?.Invoke(this, new TwListEventArgs(keyName));
      }

      /// <summary>
      /// Hover shows the border color; leaving restores the fore color.
      /// </summary>
      private void pic_MouseEnter(object sender, EventArgs e)
      {
         ((PictureBox)sender).BackColor = style.GetControlBorderColor();
      }

      private void pic_MouseLeave(object sender, EventArgs e)
      {
         ((PictureBox)sender).BackColor = style.GetControlForeColor();
      }

      protected override void WndProc(ref Message m)
      {
         const int lvmGetColumnWidth = 0x101D;
         const int lvmGetItemRect = 0x100E;

         // The base handler runs first; after that, only column-width messages for column 0
         // trigger the scroll check.
         base.WndProc(ref m);

         if (m.Msg != lvmGetColumnWidth) return;
         if (m.WParam.ToInt32() != 0) return;

         var rectangle = new NativeMethods.RECT();
         // The RECT goes through unmanaged memory so SendMessage can fill it, then is copied back
         // and the buffer freed.
         IntPtr buf = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.RECT)));
         Marshal.StructureToPtr(rectangle, buf, false);
         NativeMethods.SendMessage(listView.Handle, lvmGetItemRect, 0, buf);
         rectangle = (NativeMethods.RECT)Marshal.PtrToStructure(buf, typeof(NativeMethods.RECT));
         Marshal.FreeHGlobal(buf);

         // Repaints only when the offset actually changed, not on every column-width message.
         if (horizontalScrollOffset == rectangle.Left) return;

         horizontalScrollOffset = rectangle.Left;
         Invalidate();
      }

      /// <summary>
      /// Example with headerHeight 30 in Details view with buttons: the list sits at y 30 and is
      /// Height - 60 - 2 tall, leaving room for both strips and the 1 px border. In this file it
      /// runs only from OnCreateControl.
      /// </summary>
      private void RefreshUILayout()
      {
         var reservedHeight = 0;

         if (View == View.Details)
         {
            listView.Location = new Point(1, headerHeight);
            reservedHeight = buttonIcons.Count > 0 ? headerHeight * 2 : headerHeight;
         }
         else
         {
            listView.Location = new Point(1, 1);
            if (buttonIcons.Count > 0) reservedHeight = headerHeight;
         }

         listView.Size = new Size(Width - 2, Height - reservedHeight - 2);
      }

      protected override void OnCreateControl()
      {
         base.OnCreateControl();
         RefreshUILayout();
         // The inner list is added after it has been given its position and size.
         Controls.Add(listView);
      }

      protected override void OnResize(EventArgs e)
      {
         base.OnResize(e);
      }

      /// <summary>
      /// Returns a new StringFormat on each call; the caller disposes it.
      /// </summary>
      private StringFormat TitleFormat()
      {
         return new StringFormat
         {
            FormatFlags = StringFormatFlags.NoWrap,
            Trimming = StringTrimming.None,
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Near
         };
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         // Height of the bottom fill; raised to two header heights in Details view when buttons
         // exist.
         var height = headerHeight;

         void drawTitleDividingLine()
         {
            var x = horizontalScrollOffset;
            foreach (ColumnHeader column in listView.Columns)
            {
               // Titles start 6 px right of the column's left edge; the rect is narrowed by 4 px
               // inside the column.
               var rect = new Rectangle(1 + x + 5, TwUtil.GetDPIScaledValue(10), column.Width - 4, headerHeight);
               using (var format = TitleFormat())
                  e.Graphics.DrawString(column.Text, Font, Brushes.Black, rect, format);
               // Example with offset 0 and widths 100 and 80: x becomes 101, a divider is drawn at
               // 102 with a drag area over 101 to 103, then x becomes 182 and the next divider is
               // at 183.
               x += column.Width + 1;

               using (var pen = new Pen(Color.LightGray, 2))
                  e.Graphics.DrawLine(pen, 1 + x, 1, 1 + x, headerHeight);

               var trapRect = new Rectangle(x, 1, 3, headerHeight);
               columnSplitterRect.Add(trapRect);
            }
         }

         void drawTitleBackGround()
         {
            e.Graphics.FillRectangle(backgroundBrush, 1, 1, Width - 2, headerHeight);
         }

         void drawBottomBackGround()
         {
            e.Graphics.FillRectangle(backgroundBrush, 1, Height - headerHeight - 1, Width - 2, height);
         }

         void drawOutLine()
         {
            e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
         }

         // Cleared so the drag areas match the current column widths and scroll offset.
         columnSplitterRect.Clear();

         e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

         if (View == View.Details)
         {
            drawTitleBackGround();
         }

         drawOutLine();
         // Titles and dividers are drawn in every view, not only in Details.
         drawTitleDividingLine();

         if (buttonIcons.Count > 0)
         {
            if (View == View.Details) height = headerHeight * 2;
            drawBottomBackGround();
         }

         base.OnPaint(e);
      }

      #endregion

      #region Private Use

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);

         // A VSplit cursor with the left button down means a drag is under way; the cursor was set
         // when hovering a drag area.
         if (Cursor == Cursors.VSplit && e.Button == MouseButtons.Left)
         {
            int shiftPixel = e.Location.X - originalPoint.X;

            // Keeps each column at least 2 px wide; a move that would go below this is ignored and
            // the anchor stays put.
            if (listView.Columns[shiftSplitterRectIndex].Width + shiftPixel <= 1) return;

            listView.Columns[shiftSplitterRectIndex].Width += shiftPixel;
            originalPoint = e.Location;

            Invalidate();
            return;
         }
         // Not dragging: find out whether the cursor is over any column edge.
         for (var i = 0; i < columnSplitterRect.Count; i++)
         {
            if (columnSplitterRect[i].Contains(e.Location))
            {
               shiftSplitterRectIndex = i;
               Cursor = Cursors.VSplit;
               Invalidate();
               return;
            }
         }
         shiftSplitterRectIndex = -1;
         Cursor = DefaultCursor;
      }

      protected override void OnMouseLeave(EventArgs e)
      {
         // While the left button is held the cursor is left as VSplit, so a drag stays active.
         if (Control.MouseButtons != MouseButtons.Left)
         {
            Cursor = DefaultCursor;
         }
         base.OnMouseLeave(e);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);
         // The anchor is set only when the press starts over a column edge.
         if (Cursor == Cursors.VSplit) originalPoint = e.Location;
      }

      #endregion

      #region Constructor

      /// <summary>
      /// Creates the single shared key used for every instance's menu-button handlers.
      /// </summary>
      static TwListViewEx()
      {
         buttonClickEvent = new object();
      }

      #endregion
   }
}
