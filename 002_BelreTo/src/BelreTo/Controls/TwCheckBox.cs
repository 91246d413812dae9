/*
 * A custom-drawn checkbox on a TwPanel, showing a square box or a checked image at the left and
 * the label text after it. Mouse enter, leave, down and up set flags that pick the colours and
 * image, and each change invalidates the control so OnPaint redraws it. A left click toggles the
 * state and raises the value-changed event through an EventHandlerList keyed by a static object.
 * Whenever bounds are set, the height is forced to a DPI-scaled 32 and the width to the measured
 * text plus the label offset, and setting Text triggers that recalculation.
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
	public class TwCheckBox : TwPanel
	{
		/// <summary>
		/// Side length of the drawn box in pixels, DPI-scaled from 16.
		/// </summary>
		private readonly int CheckBoxSize;

		/// <summary>
		/// X position where the label starts, DPI-scaled from 30, which leaves room for the box.
		/// </summary>
		private readonly int LabelOffset;

		private ToolTip toolTip;

		public ITwStyle TwStyle;

		private bool valueChecked;

		private string _text;

		private bool _isMouseOver;

		private bool _isMouseDown;

		/// <summary>
		/// One key shared by all instances, used to store and look up value-changed handlers in the
		/// list.
		/// </summary>
		private static readonly object EventValueChanged;

		protected EventHandlerList valueChangedEventDelegates;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Bindable(true)]
		public override string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				// The zero sizes passed here do not matter, because SetBoundsCore replaces width
				// and height with values computed from the text.
				SetBoundsCore(base.Location.X, base.Location.Y, 0, 0, BoundsSpecified.Width);
				OnResize(EventArgs.Empty);
				toolTip.SetToolTip(this, _text);
			}
		}

		[Category("Behavior")]
		[Description("")]
		public bool Value
		{
			get
			{
				return valueChecked;
			}
			set
			{
				// The event is raised and the control repainted on every set, even when the value
				// does not change.
				valueChecked = value;
				RaiseValueChanged(valueChecked);
				base.Invalidate();
			}
		}

		public event EventHandler OnValueChanged
		{
			add
			{
				valueChangedEventDelegates.AddHandler(EventValueChanged, value);
			}
			remove
			{
				valueChangedEventDelegates.RemoveHandler(EventValueChanged, value);
			}
		}

		public TwCheckBox()
		{
			CheckBoxSize = TwUtil.GetDPIScaledValue(16);
			LabelOffset = TwUtil.GetDPIScaledValue(30);
			toolTip = new ToolTip();
			valueChangedEventDelegates = new EventHandlerList();
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			Name = "TwCheckBox";
			Size = new Size(142, TwUtil.GetDPIScaledValue(32));
			base.Click += TwCheckBoxClick;
			ResumeLayout(false);
		}

		private void RaiseValueChanged(bool value)
		{
			if (this.DesignMode)
			{
				return;
			}
			// The indexer gives the combined delegate for the key, or null when no handler is
			// registered.
			EventHandler handler = (EventHandler)valueChangedEventDelegates[EventValueChanged];
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The caller's width and height are discarded, so the control cannot be resized to any
			// other size.
			height = TwUtil.GetDPIScaledValue(32);
			width = CalculateWidth();
			base.SetBoundsCore(x, y, width, height, specified);
		}

		private int CalculateWidth()
		{
			// A 1x1 bitmap provides a Graphics for measuring outside a paint event. For example,
			// text 70 pixels wide with an offset of 30 gives a width of 100.
			Image image = new Bitmap(1, 1);
			Graphics graphics = Graphics.FromImage(image);
			SizeF textSize = graphics.MeasureString(_text, Font);
			int result = LabelOffset + (int)textSize.Width;
			graphics.Dispose();
			image.Dispose();
			return result;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			_isMouseDown = true;
			base.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_isMouseDown = false;
			base.Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			{
				_isMouseOver = true;
			}
			base.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			{
				_isMouseOver = false;
			}
			base.Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			base.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			PaintBox(e);
			PaintLabel(e);
			base.OnPaint(e);
		}

		private void PaintLabel(PaintEventArgs paint)
		{
			Graphics graphics = paint.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			SizeF textSize = graphics.MeasureString(_text, Font);
			SolidBrush solidBrush = new SolidBrush(Color.Black);
			if (!Enabled)
			{
				solidBrush = new SolidBrush(Color.Gray);
			}
			// Centres the text vertically and moves it one pixel down. With a height of 32 and a
			// text height of 14: 16 - 7 + 1 = 10.
			float y = base.Height / 2 - textSize.Height / 2f + 1f;
			StringFormat format = new StringFormat();
			graphics.DrawString(_text, Font, solidBrush, LabelOffset, y, format);
			solidBrush.Dispose();
		}

		private Color GetMouseOverColor()
		{
			// Solid black is used only while hovering without pressing; otherwise black at alpha
			// 204.
			if (_isMouseOver && !_isMouseDown)
			{
				return Color.Black;
			}
			return Color.FromArgb(204, Color.Black);
		}

		private void PaintBox(PaintEventArgs paint)
		{
			// Takes the parent's background colour, so the control must have a parent when it
			// paints.
			BackColor = base.Parent.BackColor;
			if (!valueChecked)
			{
				PaintRectBackground(paint);
			}
			else
			{
				PaintCheckMark(paint);
			}
		}

		private void PaintRectBackground(PaintEventArgs paint)
		{
			Graphics graphics = paint.Graphics;
			Brush brush = new SolidBrush(GetMouseOverColor());
			Pen pen = new Pen(brush, 2f);
			try
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				// The same value is used for x and y, so the box sits as far from the left edge as
				// from the top. A height of 32 and a size of 16 give 8.
				int x = base.Height / 2 - CheckBoxSize / 2;
				graphics.DrawRectangle(pen, x, x, CheckBoxSize, CheckBoxSize);
				if (_isMouseDown)
				{
					// While the mouse is pressed, the box is filled solid.
					graphics.FillRectangle(brush, x, x, CheckBoxSize, CheckBoxSize);
				}
			}
			finally
			{
				if (pen != null)
				{
					pen.Dispose();
				}
			}
			brush.Dispose();
		}

		private void PaintCheckMark(PaintEventArgs paint)
		{
			Graphics graphics = paint.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			int x = base.Height / 2 - CheckBoxSize / 2;
			// The image is drawn at the same offset as the empty box, at its pixel size scaled for
			// DPI.
			graphics.DrawImage(GetCheckBoxImage(), x, x, TwUtil.GetDPIScaledValue(GetCheckBoxImage().Width), TwUtil.GetDPIScaledValue(GetCheckBoxImage().Height));
			// While hovering, the square outline is drawn over the check image.
			if (_isMouseOver && !_isMouseDown)
			{
				PaintRectBackground(paint);
			}
		}

		private Image GetCheckBoxImage()
		{
			// The disabled state uses the same image as the pressed state.
			if (_isMouseDown || !Enabled)
			{
				return TALBEVANResources.CheckBoxCheckedPressed;
			}
			return TALBEVANResources.CheckBoxChecked;
		}

		private void TwCheckBoxOnValueChanged(object sender, EventArgs e)
		{
			base.Invalidate();
		}

		private void TwCheckBoxClick(object sender, EventArgs e)
		{
			// The cast expects Click to carry MouseEventArgs, and only the left button toggles the
			// state.
			if (((MouseEventArgs)e).Button == MouseButtons.Left)
			{
				valueChecked = !valueChecked;
				RaiseValueChanged(valueChecked);
				base.Invalidate();
			}
		}

		static TwCheckBox()
		{
			EventValueChanged = new object();
		}
	}
}
