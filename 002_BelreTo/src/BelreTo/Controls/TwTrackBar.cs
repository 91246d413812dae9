/*
 * A horizontal slider control that maps an integer value between MinValue and MaxValue to a thumb
 * image drawn over a two-color track line. A left click captures the mouse, and each move while
 * captured turns the pointer's x into a value through the Value setter; the setter clamps the
 * value, raises OnValueChanged and invalidates. The mouse wheel steps the value by a tenth of the
 * range. Painting reads Value back through GetIndicatorLocation, so the track fill, thumb position
 * and hover hit-testing all come from Value, Width and DPI scaling. The hovered flag and mouse
 * capture together choose which thumb image is drawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwTrackBar : TwPanel
    {
        /// <summary>
        /// Design height in pixels before DPI scaling; SetBoundsCore forces the control to this
        /// height after scaling.
        /// </summary>
        private const int DefaultHeight = 32;

        /// <summary>
        /// Unscaled horizontal margin at each end of the track; both value-to-pixel mappings
        /// subtract twice its DPI-scaled value from Width.
        /// </summary>
        private const int TrackInset = 5;

        private readonly Size defaultSize;

        private int minValue;

        private int maxValue;

        private int currentValue;

        /// <summary>
        /// True while the pointer is inside the thumb image's bounds; GetIndicatorImage uses it to
        /// pick the hover image.
        /// </summary>
        private bool hovered;

        /// <summary>
        /// Supplies the color of the filled part of the track while the control is enabled;
        /// GetWidgetColor calls it without a null check, so it must be assigned before an enabled
        /// control paints.
        /// </summary>
        public ITwStyle Style;

        /// <summary>
        /// Key under which OnValueChanged handlers are stored in valueChangedEventDelegates; it is
        /// created once in the static constructor and shared by all instances.
        /// </summary>
        private static readonly object EventValueChanged;

        protected EventHandlerList valueChangedEventDelegates;

        private IContainer components;

        public TwTrackBar()
        {
            defaultSize = new Size(166, DefaultHeight);
            maxValue = 100;
            valueChangedEventDelegates = new EventHandlerList();
            InitializeComponent();
        }

        /// <summary>
        /// Setting MinValue or MaxValue neither clamps the current value nor repaints; the new
        /// bounds take effect on the next Value assignment or paint.
        /// </summary>
        [Description("")]
        [Category("Behavior")]
        public int MinValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return minValue; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { minValue = value; }
        }

        [Category("Behavior")]
        [Description("")]
        public int MaxValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return maxValue; }
            [MethodImpl(MethodImplOptions.NoInlining)] set { maxValue = value; }
        }

        /// <summary>
        /// Stores the value as given, with no clamping and no OnValueChanged, then repaints at once
        /// through Refresh instead of waiting for the next paint message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentValueNoEvent(int value)
        {
            currentValue = value;
            Invalidate();
            Refresh();
        }

        [Description("")]
        [Category("Behavior")]
        public int Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return currentValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // MaxValue is checked before MinValue, and the event below fires on every set,
                // even when the value is unchanged.
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                else if (value < MinValue)
                {
                    value = MinValue;
                }
                int oldValue = currentValue;
                currentValue = value;
                RaiseValueChanged(oldValue, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Handlers are kept in the EventHandlerList under the EventValueChanged key, not in a
        /// field-backed delegate.
        /// </summary>
        public event EventHandler<TALBEVANTrackBarEventArgs> OnValueChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                valueChangedEventDelegates.AddHandler(EventValueChanged, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                valueChangedEventDelegates.RemoveHandler(EventValueChanged, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseValueChanged(int oldValue, int newValue)
        {
            // The list returns the combined delegate for the key, or null when no handler is
            // attached, and in that case nothing is raised.
            EventHandler<TALBEVANTrackBarEventArgs> eventHandler = (EventHandler<TALBEVANTrackBarEventArgs>)valueChangedEventDelegates[EventValueChanged];
            if (eventHandler != null)
            {
                eventHandler.Invoke(this, new TALBEVANTrackBarEventArgs(oldValue, newValue));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetRange()
        {
            return Math.Abs(maxValue - minValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetUnit()
        {
            return (Width - 20) / GetRange();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel notch (Delta 120) moves a tenth of the range. With Min 0 and Max 100,
            // Delta 120 gives 1 * 100 / 10 = 10 and Delta -120 gives -10. Because of integer
            // division, a partial Delta of 60 gives 0.
            int step = e.Delta / 120 * (maxValue - minValue) / 10;
            int newValue = Value + step;
            if (newValue < minValue)
            {
                Value = minValue;
            }
            else if (newValue > maxValue)
            {
                Value = maxValue;
            }
            else
            {
                Value = newValue;
            }
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Invalidate();
            base.OnMouseUp(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Invalidating before the base handler and then taking capture lets GetIndicatorImage
            // switch to the pressed image on the next paint.
            if (e.Button == MouseButtons.Left)
            {
                Invalidate();
            }
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Capture keeps move events arriving while the drag goes outside the control, and
                // the direct OnMouseMove call jumps the thumb to the click point without waiting
                // for the pointer to move.
                Capture = true;
                OnMouseMove(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Returns early, skipping the base handler, dragging and hover updates, when
            // d.ay.avt(524) is false.
            if (!d.ay.avt(524))
            {
                return;
            }
            base.OnMouseMove(e);
            if (Capture && e.Button == MouseButtons.Left)
            {
                int x = e.Location.X;
                // Maps pixels to values over the width less the scaled 5 px inset on each side, as
                // the thumb is drawn. With Min 0, Max 100 and Width 110 at 100 %, each pixel is
                // worth 1, so x = 55 gives 55.
                float unit = (float)(maxValue - minValue) / (Width - TwUtil.GetDPIScaledValue(TrackInset) * 2);
                // Each assignment goes through the Value setter, so OnValueChanged can fire more
                // than once in a single move when the result lands on a bound.
                Value = (int)(x * unit + minValue);
                if (Value <= minValue)
                {
                    Value = minValue;
                }
                else if (Value >= maxValue)
                {
                    Value = maxValue;
                }
            }
            // Hover is tested against the DPI-scaled image size that painting uses.
            Rectangle bounds = GetIndicatorBounds();
            if (bounds.Contains(e.Location))
            {
                hovered = true;
            }
            else
            {
                hovered = false;
            }
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Any requested height is replaced with the DPI-scaled DefaultHeight, so the designer
            // and layout can change only the width and position.
            height = TwUtil.GetDPIScaledValue(DefaultHeight);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLeave(EventArgs e)
        {
            // Clearing hovered on leave, on capture change and on focus loss stops the hover image
            // from sticking when no further move event arrives.
            hovered = false;
            base.OnLeave(e);
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            hovered = false;
            base.OnMouseCaptureChanged(e);
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLostFocus(EventArgs e)
        {
            hovered = false;
            base.OnLostFocus(e);
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // The track is painted first so the thumb image is drawn on top of it.
            PaintWidget(e);
            PaintIndicator(e);
            base.OnPaint(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PaintIndicator(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Image indicator = GetIndicatorImage();
            Point point = GetIndicatorLocation();
            // The image is stretched to its DPI-scaled size, the same size GetIndicatorBounds uses
            // for hit-testing.
            graphics.DrawImage(indicator, point.X, point.Y, TwUtil.GetDPIScaledValue(indicator.Width), TwUtil.GetDPIScaledValue(indicator.Height));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rectangle GetIndicatorBounds()
        {
            Image indicator = GetIndicatorImage();
            return new Rectangle(GetIndicatorLocation(), new Size(TwUtil.GetDPIScaledValue(indicator.Width), TwUtil.GetDPIScaledValue(indicator.Height)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Point GetIndicatorLocation()
        {
            // Inverse of the mapping in OnMouseMove, done in integer arithmetic and measured from
            // 0, not from the inset. Value 50 with Min 0, Max 100 and Width 110 at 100 % gives 50
            // * 100 / 100 = 50.
            int x = (Value - minValue) * (Width - TwUtil.GetDPIScaledValue(TrackInset) * 2) / (maxValue - minValue);
            // Centres the scaled thumb vertically: Height 32 with a 16 px high image at 100 %
            // gives 16 - 8 = 8.
            int y = Height / 2 - TwUtil.GetDPIScaledValue(GetIndicatorImage().Height) / 2;
            return new Point(x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Image GetIndicatorImage()
        {
            // The disabled and captured states both show the pressed image, and capture takes
            // precedence over hover.
            if (!Enabled)
            {
                return TALBEVANResources.TrackBarIndicatorPressed;
            }
            if (Capture)
            {
                return TALBEVANResources.TrackBarIndicatorPressed;
            }
            if (hovered)
            {
                return TALBEVANResources.TrackBarIndicatorHover;
            }
            return TALBEVANResources.TrackBarIndicator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PaintWidget(PaintEventArgs e)
        {
            // Skips drawing the track when d.ay.avt(528) is true, leaving only the thumb.
            if (d.ay.avt(528))
            {
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Point indicatorLocation = GetIndicatorLocation();
            // The segment up to the thumb uses the style color, or gray when disabled, and the
            // segment after it is always gray; both use a DPI-scaled 2 px pen, and each brush is
            // disposed once its pen is done.
            Brush brush = new SolidBrush(GetWidgetColor());
            using (Pen pen = new Pen(brush, TwUtil.GetDPIScaledValue(2)))
            {
                e.Graphics.DrawLine(pen, TrackInset, Height / 2, indicatorLocation.X, Height / 2);
            }
            brush.Dispose();
            brush = new SolidBrush(Color.Gray);
            using (Pen pen = new Pen(brush, TwUtil.GetDPIScaledValue(2)))
            {
                e.Graphics.DrawLine(pen, indicatorLocation.X, Height / 2, Width - TrackInset, Height / 2);
            }
            brush.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Color GetWidgetColor()
        {
            if (Enabled)
            {
                return Style.GetControlHighlightColor();
            }
            return Color.Gray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnParentBackColorChanged(object sender, EventArgs e)
        {
            // Copies the parent's back color so the control blends in; nothing changes while there
            // is no parent.
            if (Parent != null)
            {
                BackColor = Parent.BackColor;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not when called from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            SuspendLayout();
            Name = d.ay.avu(6430);
            Size = new Size(166, 32);
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs once before the type is first used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TwTrackBar()
        {
            f.bc.SLV0fFIsptsZtjvFft17();
            // EventValueChanged is created before any instance exists, so every subscription and
            // lookup uses the same key.
            EventValueChanged = new object();
        }

        /// <summary>
        /// Constant helpers that return fixed results and have no side effects.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
