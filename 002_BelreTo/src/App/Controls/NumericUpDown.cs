/*
 * A custom spin box that holds an integer as text in an embedded borderless text box, with a
 * hand-drawn border and up/down arrow images. Keys, the mouse wheel and clicks all end by writing
 * textBox.Text. The text box's TextChanged handler then parses the text and raises ValueChanged,
 * or resets text that does not parse, so the text box is the only store of the value. Value reads
 * the text back through TryParse. Hover flags set in OnMouseMove choose which button rectangle
 * OnPaint highlights, and several leave, focus and capture hooks clear them.
 */
using d;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BelreTo.Properties;
using BelreTo.Styles;

namespace App.Controls
{
	internal class NumericUpDown : Control
	{
		private const int TextLeft = 6;

		private const int ButtonWidth = 12;

		private const int ButtonHeight = 12;

		private const int ButtonMargin = 4;

		private ITwStyle style;

		/// <summary>
		/// Key for ValueChanged in eventHandlers; the static constructor creates it, and every
		/// instance shares it.
		/// </summary>
		private static readonly object ValueChangedKey;

		protected EventHandlerList eventHandlers;

		/// <summary>
		/// Read by OnValueChanged; SetValue clears it only while it writes the text.
		/// </summary>
		private bool raiseValueChanged;

		/// <summary>
		/// Hit-test and highlight area, set in OnHandleCreated from the size at that moment.
		/// </summary>
		private Rectangle upButtonBounds;

		private Rectangle downButtonBounds;

		private bool upButtonHovered;

		private bool downButtonHovered;

		private IContainer components;

		private UIFramework.HelperTextBox textBox;

		public NumericUpDown()
		{
			style = new TwDefaultStyle();
			eventHandlers = new EventHandlerList();
			raiseValueChanged = true;
			InitializeComponent();
			textBox.TextChanged += TextBoxTextChanged;
			textBox.MouseWheel += TextBoxMouseWheel;
		}

		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		public int Value
		{
			get
			{
				// Any text that is not an int, including empty text, reads as 0.
				return GetTextValue();
			}
			set
			{
				SetValue(value);
			}
		}

		[Browsable(false)]
		public override bool Focused
		{
			get
			{
				// Input focus lives in the inner text box, so the control reports that box's
				// focus.
				return textBox.Focused;
			}
		}

		public event EventHandler ValueChanged
		{
			add
			{
				eventHandlers.AddHandler(ValueChangedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ValueChangedKey, value);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Parent must already be set here; moving the cursor from this control onto the parent
			// clears the button highlight.
			Parent.MouseEnter += ParentMouseEnter;
			LayoutTextBox();
			ApplyLayout();
			textBox.Font = Font;
			textBox.MouseEnter += TextBoxMouseEnter;
			// At the default 113×32 size, the up area starts at x 113-4-12-3 = 94, y 1, and the
			// down area at y 32-12-4-1 = 15, so the two meet without overlapping.
			upButtonBounds = new Rectangle(base.Width - ButtonMargin - ButtonWidth - 3, 1, 17, 14);
			downButtonBounds = new Rectangle(base.Width - ButtonMargin - ButtonWidth - 3, base.Height - ButtonHeight - ButtonMargin - 1, 17, 15);
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
		}

		private void TextBoxTextChanged(object sender, EventArgs e)
		{
			int parsed;
			if (int.TryParse(textBox.Text, out parsed))
			{
				// Value = parsed runs SetValue, whose flag is restored before OnValueChanged runs, so
				// listeners are notified once here.
				Value = parsed;
				OnValueChanged(e);
			}
			else
			{
				// Value reads the same unparsable text and yields 0, so a lone "-" or an emptied
				// box becomes "0", which re-enters this handler and parses.
				textBox.Text = Value.ToString();
			}
		}

		private void OnValueChanged(EventArgs e)
		{
			if (!raiseValueChanged)
			{
				return;
			}
			EventHandler eventHandler = (EventHandler)eventHandlers[ValueChangedKey];
			if (eventHandler != null)
			{
				// Handlers receive an empty string as the sender, not this control.
				eventHandler("", e);
			}
		}

		private void ApplyLayout()
		{
		}

		private void LayoutTextBox()
		{
			textBox.BorderStyle = BorderStyle.None;
			// At 113×32 this gives an 88×28 box and leaves room on the right for the arrows; top
			// is then 2, so the box sits at y 4.
			textBox.Size = new Size(base.Width - 12 - 13, base.Height - 4);
			int top = (base.Height - textBox.Size.Height) / 2;
			textBox.Location = new Point(TextLeft, top + 2);
		}

		protected override void OnResize(EventArgs e)
		{
			LayoutTextBox();
			ApplyLayout();
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			base.OnPaint(e);
			DrawBorder(e);
			// Buttons are drawn after the border so their highlights and arrows sit on top of it.
			DrawButtons(e);
		}

		private void TextBoxMouseWheel(object sender, MouseEventArgs e)
		{
			// 120 is one standard wheel notch; smaller deltas are ignored, and larger ones still
			// step by only one.
			if (e.Delta >= 120)
			{
				Increment();
			}
			else if (e.Delta <= -120)
			{
				Decrement();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (e.Delta >= 120)
			{
				Increment();
			}
			else if (e.Delta <= -120)
			{
				Decrement();
			}
		}

		private void Decrement()
		{
			int value;
			// A failed parse leaves 0, so the step starts from 0; the write goes through
			// TextChanged, which raises ValueChanged.
			int.TryParse(textBox.Text, out value);
			textBox.Text = (value - 1).ToString();
		}

		private void Increment()
		{
			int value;
			int.TryParse(textBox.Text, out value);
			textBox.Text = (value + 1).ToString();
		}

		private void DrawBorder(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			Brush brush = new SolidBrush(style.GetControlBorderColor());
			using (Pen pen = new Pen(brush, 1.5f))
			{
				// The rectangle is inset by 1 and shrunk by 3 so the 1.5-wide stroke stays inside
				// the client area.
				graphics.DrawRectangle(pen, 1f, 1f, base.Width - 3f, base.Height - 3f);
			}
			brush.Dispose();
		}

		private void DrawButtons(PaintEventArgs e)
		{
			Brush brush = new SolidBrush(style.GetControlBorderColor());
			if (upButtonHovered)
			{
				e.Graphics.FillRectangle(brush, upButtonBounds);
			}
			if (downButtonHovered)
			{
				e.Graphics.FillRectangle(brush, downButtonBounds);
			}
			brush.Dispose();
			// The 12×12 arrows sit 4 pixels in from the right edge and from the top or bottom
			// edge.
			e.Graphics.DrawImage(TALBEVANResources.NumInputUp, base.Width - ButtonMargin - ButtonWidth, ButtonMargin, ButtonWidth, ButtonHeight);
			e.Graphics.DrawImage(TALBEVANResources.NumInputDown, base.Width - ButtonMargin - ButtonWidth, base.Height - ButtonHeight - ButtonMargin, ButtonWidth, ButtonHeight);
		}

		private void TextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			// Digits, '-' and control characters such as Backspace pass through; every other key
			// is dropped before it reaches the text, and text that still fails to parse is caught
			// by TextBoxTextChanged.
			if (char.IsDigit(e.KeyChar) || e.KeyChar == '-' || char.IsControl(e.KeyChar))
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;
			}
		}

		private void UpButtonClick(object sender, EventArgs e)
		{
			if (IsEmpty(textBox.Text))
			{
				textBox.Text = IntegrityGuard.avu(4746);
			}
			else if (IsInteger(textBox.Text))
			{
				Increment();
			}
			else
			{
				textBox.Text = IntegrityGuard.avu(4746);
			}
		}

		public void SetValue(int value)
		{
			// Writing Text raises TextChanged synchronously, so TextBoxTextChanged runs while this
			// flag is false.
			raiseValueChanged = false;
			textBox.Text = value.ToString();
			raiseValueChanged = true;
			textBox.Invalidate();
			Invalidate();
		}

		public void UpdateValue(int value)
		{
			SetValue(value);
		}

		public int GetTextValue()
		{
			int result;
			int.TryParse(textBox.Text, out result);
			return result;
		}

		private bool IsInteger(string text)
		{
			int parsed;
			return int.TryParse(text, out parsed);
		}

		private bool IsEmpty(string text)
		{
			return text == null || text == string.Empty;
		}

		private void DownButtonClick(object sender, EventArgs e)
		{
			if (IsEmpty(textBox.Text))
			{
				textBox.Text = IntegrityGuard.avu(4746);
			}
			else if (IsInteger(textBox.Text))
			{
				Decrement();
			}
			else
			{
				textBox.Text = IntegrityGuard.avu(4746);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// The hit test maps the current cursor position to client coordinates rather than
			// using e.Location; empty or unparsable text is replaced by a fixed string instead of
			// being stepped.
			if (upButtonBounds.Contains(PointToClient(Cursor.Position)))
			{
				if (IsEmpty(textBox.Text))
				{
					textBox.Text = IntegrityGuard.avu(4746);
				}
				else if (IsInteger(textBox.Text))
				{
					Increment();
				}
				else
				{
					textBox.Text = IntegrityGuard.avu(4746);
				}
			}
			if (downButtonBounds.Contains(PointToClient(Cursor.Position)))
			{
				if (IsEmpty(textBox.Text))
				{
					textBox.Text = IntegrityGuard.avu(4746);
				}
				else if (IsInteger(textBox.Text))
				{
					Decrement();
				}
				else
				{
					textBox.Text = IntegrityGuard.avu(4746);
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Each move sets at most one hover flag and repaints, so the highlight follows the
			// cursor between the two areas.
			if (upButtonBounds.Contains(PointToClient(Cursor.Position)))
			{
				downButtonHovered = false;
				upButtonHovered = true;
			}
			else
			{
				upButtonHovered = false;
			}
			if (downButtonBounds.Contains(PointToClient(Cursor.Position)))
			{
				upButtonHovered = false;
				downButtonHovered = true;
			}
			else
			{
				downButtonHovered = false;
			}
			Invalidate();
		}

		private void ResetButtonHover()
		{
			// Clearing both flags and repainting removes any highlight.
			upButtonHovered = false;
			downButtonHovered = false;
			Invalidate();
		}

		private void ParentMouseEnter(object sender, EventArgs e)
		{
			ResetButtonHover();
			base.OnLeave(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			ResetButtonHover();
			base.OnLeave(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			ResetButtonHover();
			base.OnMouseCaptureChanged(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			ResetButtonHover();
			base.OnLostFocus(e);
		}

		private void TextBoxMouseEnter(object sender, EventArgs e)
		{
			ResetButtonHover();
			base.OnLostFocus(e);
		}

		private void NoOpMouseHandler(object sender, MouseEventArgs e)
		{
		}

		private void NoOpHandler(object sender, EventArgs e)
		{
		}

		private void NoOpMouseHandler2(object sender, MouseEventArgs e)
		{
		}

		private void NoOpHandler2(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// LayoutTextBox replaces the text box position and size set here once the handle exists;
		/// KeyPress filtering is attached here, while TextChanged and MouseWheel are attached in
		/// the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			textBox = new UIFramework.HelperTextBox();
			SuspendLayout();
			textBox.AutoSize = false;
			textBox.BorderStyle = BorderStyle.None;
			textBox.Font = new Font(IntegrityGuard.avu(964), 11f, FontStyle.Regular, GraphicsUnit.Point, 238);
			textBox.Location = new Point(6, 8);
			textBox.Margin = new Padding(3, 10, 3, 3);
			textBox.Name = IntegrityGuard.avu(4752);
			textBox.Size = new Size(88, 17);
			textBox.TabIndex = 1;
			textBox.KeyPress += TextBoxKeyPress;
			Controls.Add(textBox);
			Name = IntegrityGuard.avu(4770);
			Size = new Size(113, 32);
			ResumeLayout(false);
			PerformLayout();
		}

		static NumericUpDown()
		{
			ValueChangedKey = new object();
		}
	}
}
