/*
 * A flow layout panel for scrollable page views that keeps thumb dragging and the scroll position
 * in step. It also adds the 0x02000000 extended window style (WS_EX_COMPOSITED in Win32), so the
 * window and its children are painted together and flicker less while scrolling. Each scroll
 * repaints the panel and lays it out again. A static helper walks every nested child control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace TwainCapture
{
    public class ScrollablePDFPanel : FlowLayoutPanel
    {
        private List<Rectangle> rectangles;
        private BufferedGraphicsContext bufferedGraphicsContext;
        private BufferedGraphics bufferedGraphics;
        public System.Collections.ArrayList rect;
        private bool isScrolling;
        /// <summary>
        /// Updated only while a scroll thumb is being dragged, and then holds the vertical value
        /// after the drag step.
        /// </summary>
        public int positionY;
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
            this.PerformLayout();
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 33554432;
                return createParams;
            }
        }
        private void ScrollablePDFPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            this.PerformLayout();
        }
        private void ScrollablePDFPanel_MouseEnter(object sender, EventArgs e)
        {
            this.Focus();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        private void ScrollablePDFPanel_Scroll(object sender, ScrollEventArgs e)
        {
            // AutoScrollPosition reports negative offsets, so Y starts at, for example, -120 when
            // the view is scrolled 120 pixels down.
            Point point = new Point(this.HorizontalScroll.Value, this.AutoScrollPosition.Y);
            if (e.Type == ScrollEventType.ThumbTrack)
            {
                if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                {
                    point.X = e.NewValue;
                }
                else
                {
                    point.Y = e.NewValue;
                }
                positionY = point.Y;
            }
            this.AutoScrollPosition = point;
            // For a non-drag event Y is still negative, such as -120, so the scroll bar value is
            // set to the positive 120.
            if (point.Y < 0)
            {
                this.VerticalScroll.Value = point.Y * -1;
            }
        }
        /// <summary>
        /// Recurses lazily and returns each control's descendants before the control itself, so a
        /// panel holding a button yields the button first, then the panel.
        /// </summary>
        public static IEnumerable<Control> GetControls(Control form)
        {
            foreach (Control control in form.Controls)
            {
                foreach (Control child in GetControls(control))
                {
                    yield return child;
                }
                yield return control;
            }
        }
    }
}
