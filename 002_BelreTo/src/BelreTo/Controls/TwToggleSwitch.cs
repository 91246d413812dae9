/*
 * A toggle switch control drawn as one of two resource images, chosen by the current value. A
 * left-button click flips the value, raises the value-changed event outside design mode and
 * repaints. Setting Value does the same without the click. The bounds are forced to a fixed scaled
 * height and a width taken from the current image. The mouse hover and press flags only trigger
 * repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwToggleSwitch : TwPanel
    {
        /// <summary>
        /// The outer width is used in Draw to compute the image offset from the control's height.
        /// </summary>
        private readonly int _outerCircleWidth = TwUtil.GetDPIScaledValue(30);
        private readonly int _innerCircleWidth = TwUtil.GetDPIScaledValue(20);
        private ToolTip toolTip;
        private ITwStyle themeManager;

        private bool _value;
        private bool _hover;
        private bool _down;

        [Category("Behavior")]
        [Description("")]
        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Every assignment raises the event and repaints, even when the new value equals
                // the old one.
                _value = value;

                OnValueChange(_value);
                Invalidate();
            }
        }

        public TwToggleSwitch()
        {
            // Handlers are stored in this list, so it must exist before anyone subscribes to
            // OnValueChanged.
            valueChangedEventDelegates = new EventHandlerList();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // TwToggleSwitch
            // 
            Name = "TwToggleSwitch";
            Size = new Size(142, TwUtil.GetDPIScaledValue(32));
            Click += OnClicked;
            ResumeLayout(false);

        }
        //event for toggling the switch
        private static readonly object EventValueChanged = new object();

        public event EventHandler OnValueChanged
        {
            // All subscribers are combined under the one static key, so a single delegate lookup
            // reaches every handler.
            add { valueChangedEventDelegates.AddHandler(EventValueChanged, value); }
            remove { valueChangedEventDelegates.RemoveHandler(EventValueChanged, value); }
        }

        private void OnValueChange(bool value)
        {
            if (!this.DesignMode)
            {
                // The lookup yields null when no handler is subscribed, which the check below
                // handles.
                var handler = valueChangedEventDelegates[EventValueChanged] as EventHandler;

                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        protected System.ComponentModel.EventHandlerList valueChangedEventDelegates;

        protected override void SetBoundsCore(
            int x, int y, int width, int height,
            BoundsSpecified specified)
        {
            //
            // force the size to match the toggle image
            //
            height = TwUtil.GetDPIScaledValue(32);
            // Width follows the image for the value at the time bounds are set, so a toggle that
            // only invalidates keeps the previous width.
            width = ControlWidth();

            base.SetBoundsCore(x, y, width, height, specified);
        }

        private int ControlWidth()
        {
            // The width is the scaled image width plus a scaled 10-pixel margin.
            return TwUtil.GetDPIScaledValue(ToggleImage().Width) + TwUtil.GetDPIScaledValue(10);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _down = true;
            this.Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _down = false;
            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Draw(pe);
            base.OnPaint(pe);
        }

        private Color GetMouseOverColor()
        {
            if (_hover && !_down)
            {
                return Color.Black;
            }
            return Color.FromArgb(204, 0, 0, 0);
        }

        private void Draw(PaintEventArgs pe)
        {
            // Copying the parent's color on each paint requires the control to have a parent.
            BackColor = Parent.BackColor;
            var g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The outer circle is centered vertically. For example, a height of 32 and an outer
            // width of 30 give 16 - 15 = 1. The same offset is used for x, so the left margin
            // matches the top.
            int yPos = Height / 2 - _outerCircleWidth / 2;
            g.DrawImage(ToggleImage(), yPos, yPos, TwUtil.GetDPIScaledValue(ToggleImage().Width), TwUtil.GetDPIScaledValue(ToggleImage().Height));
        }

        private Image ToggleImage()
        {
            if (_value)
            {
                return TALBEVANResources.Toggle_On;
            }
            return TALBEVANResources.Toggle_Off;
        }


        private void OnThemeChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            this.BackColor = themeManager.GetControlForeColor();
        }
        /// <summary>
        /// Composite Click event for the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClicked(object sender, EventArgs e)
        {
            // The cast assumes the Click arrives with mouse event arguments. Only the left button
            // flips the switch.
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                // The field is flipped directly, and the event and repaint below repeat what the
                // Value setter does.
                _value = !_value;

                OnValueChange(_value);
                this.Invalidate();
            }

        }
    }
}
