using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelreTo.Controls
{
    /// <summary>
    /// Paints its own fill only when visual styles are off; with visual styles on, painting is left
    /// to the system.
    /// </summary>
    public class TwProgressBar : ProgressBar
    {
        private BelreTo.Styles.ITwStyle style = null;
        private Brush progressBrush = null;

        private const int marqueeWidthFraction = 5;
        private const int marqueeMovementPerTick = 3;
        private int marqueeDrawPosition = 0;
        private Timer timer = null;

        public TwProgressBar()
        {
            style = new BelreTo.Styles.TwDefaultStyle();
            progressBrush = new SolidBrush(style.GetControlHighlightDarkColor());
            // Only without visual styles is the bar painted here.
            if (!Application.RenderWithVisualStyles)
                SetStyle(ControlStyles.UserPaint, true);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            //Force redraw so the marquee keeps moving.
            if (!DesignMode && Style == ProgressBarStyle.Marquee)
            {
                // The timer lives for the life of the handle and only invalidates, so each tick
                // moves the marquee by one paint.
                timer = new Timer { Interval = (25), Enabled = true };
                timer.Tick += OnProgressDraw;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // A recreated handle starts a new timer, so this one goes with the old handle.
            if (timer != null)
                timer.Dispose();
            base.OnHandleDestroyed(e);
        }

        private void OnProgressDraw(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Application.RenderWithVisualStyles)
            {
                return;
            }
            else
            {
                if (Style == ProgressBarStyle.Marquee)
                {
                    Rectangle rect = e.ClipRectangle;

                    // The sliding block is one fifth of the clip width, e.g. a 200 pixel clip
                    // gives a 40 pixel block.
                    rect.Width = rect.Width / marqueeWidthFraction;

                    // The block starts one block width left of the clip so it slides in from off
                    // the edge.
                    int startPosition = rect.X - rect.Width;
                    int endPosition = rect.X + rect.Width + e.ClipRectangle.Width;

                    e.Graphics.FillRectangle(Brushes.Silver, 0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height);
                    e.Graphics.FillRectangle(progressBrush, startPosition + marqueeDrawPosition,
                                                        0, rect.Width, rect.Height);

                    // The position advances once per paint, so any extra repaint also moves the
                    // block.
                    marqueeDrawPosition += marqueeMovementPerTick;

                    // Wraps once the block has passed the right edge; with a 200 wide clip at X 0
                    // that is 240.
                    if (marqueeDrawPosition >= endPosition)
                    {
                        marqueeDrawPosition = 0;
                    }

                    return;
                }
                else
                {
                    Rectangle rect = e.ClipRectangle;

                    // Fill width is proportional to Value over the range from Minimum to Maximum,
                    // e.g. 50 of 0..100 on 200 pixels gives 100; an empty range is not guarded.
                    rect.Width = (int)(rect.Width * ((double)(Value - Minimum) / (Maximum - Minimum)));

                    e.Graphics.FillRectangle(Brushes.Silver, 0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height);
                    e.Graphics.FillRectangle(progressBrush, 0,
                                                        0, rect.Width, rect.Height);
                }
            }
        }
    }
}
