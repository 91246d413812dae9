/*
 * An owner-drawn combo box that paints its own white background, the selected item's text, a
 * drop-down arrow image and a translucent hover border. When the selection changes, hasSelection
 * and promptText are updated from the chosen item. OnPaint then draws the background, then the
 * foreground, then the border. The foreground step also resizes ItemHeight to the measured font,
 * so list rows follow the current font. Mouse handlers only set or clear the hover flag, which is
 * read at paint time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using BelreTo.Styles;
using BelreTo.Utils;
using BelreTo.Properties;
using System.Linq;

namespace BelreTo.Controls
{
	// '
	// ' * Combobox for TALBEVAN 2010 .Net 4.0
	// '



	[ToolboxBitmap(typeof(ComboBox))]
	public class TwComboBox : ComboBox
	{
		#region Variables and Constants

		/// <summary>
		/// Win32 combo box message that empties the list; WndProc checks for it after the base has
		/// handled it.
		/// </summary>
		private const int CB_RESETCONTENT = 0x14B;

		private const int OCM_COMMAND = 0x2111;

		private const int WM_PAINT = 0x000F;

		/// <summary>
		/// Written on each selection change and read by OnPaintForeground to decide whether
		/// promptText is drawn.
		/// </summary>
		private bool hasSelection;

		/// <summary>
		/// Never null: the PromptText setter maps null to an empty string, and OnPaint empties the
		/// field when the list has no items.
		/// </summary>
		private string promptText;

		private readonly Color disabledForeColor;

		/// <summary>
		/// Every get or set of BackColor writes this value back to the base, so the background
		/// stays white.
		/// </summary>
		private readonly Color fixedBackColor;

		private ITwStyle style;

		private bool isMouseOver;

		private System.ComponentModel.IContainer components;

		#endregion

		public TwComboBox()
		{
			// UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint, and double
			// buffering avoids flicker. OwnerDrawFixed makes OnDrawItem draw the list rows at one
			// ItemHeight.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			DrawMode = DrawMode.OwnerDrawFixed;
			promptText = "";
			disabledForeColor = Color.Gray;
			fixedBackColor = Color.White;
			style = new TwDefaultStyle();
			// Runs after the fields are set and assigns the default Font, ForeColor and Size.
			InitializeComponent();
		}

		#region Properties

		[Category("Appearance"), DefaultValue(""), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public string PromptText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return promptText;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Surrounding whitespace is trimmed, so "  Red " is stored as "Red"; Invalidate
				// repaints the edit area with the new text.
				promptText = value == null ? "" : value.Trim();
				Invalidate();
			}
		}

		/// <summary>
		/// Hides the base property; an assigned value is ignored and the fixed colour is written
		/// instead.
		/// </summary>
		public new Color BackColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				base.BackColor = fixedBackColor;
				return base.BackColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.BackColor = fixedBackColor;
			}
		}

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawPromptText(Graphics graphics)
		{
			Color textColor = Color.Black;
			if (!Enabled) {
				textColor = disabledForeColor;
			}

			// Leaves a 2 px margin and keeps the right 20 px clear for the arrow; a 191×32 control
			// gives the rectangle (2, 2, 171, 28).
			Rectangle textBounds = new Rectangle(2, 2, Width - 20, Height - 4);
			TextRenderer.DrawText(graphics, promptText, Font, textBounds, textColor, BackColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawPromptText()
		{
			using (Graphics graphics = CreateGraphics()) {
				DrawPromptText(graphics);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnClick(EventArgs e)
		{
			isMouseOver = false;
			base.OnClick(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// The base has already emptied the list here, so with nothing selected the prompt is
			// cleared as well.
			if (m.Msg == CB_RESETCONTENT) {
				if (SelectedIndex < 0) {
					PromptText = "";
					Invalidate();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// An index of -1 means no item is selected.
			hasSelection = !(SelectedIndex == -1);
			// The item's display text, as the list draws it; null gives an empty prompt.
			PromptText = GetItemText(SelectedItem);
			base.OnSelectedIndexChanged(e);
			Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;

			// A negative index, such as the edit area with no selection, is left to the base
			// drawing.
			if (e.Index < 0) {
				base.OnDrawItem(e);
				return;
			}

			Color foreColor = this.ForeColor;
			Color backColor = BackColor;

			// The silver highlight is used only while the list is open; the closed edit portion
			// keeps the normal background.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && DroppedDown) {
				using (SolidBrush highlightBrush = new SolidBrush(Color.Silver)) {
					e.Graphics.FillRectangle(highlightBrush, e.Bounds);
				}
			} else {
				using (SolidBrush backBrush = new SolidBrush(backColor)) {
					// The fill reaches 1 px above and below the row so no seams show between rows.
					e.Graphics.FillRectangle(backBrush, new Rectangle(e.Bounds.Left, e.Bounds.Top - 1, e.Bounds.Width, e.Bounds.Height + 2));
				}
			}

			if (DropDownStyle == ComboBoxStyle.DropDown) {
				Rectangle editBounds = new Rectangle(2, e.Bounds.Top, Width, e.Bounds.Height);
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, editBounds, foreColor, TextFormatFlags.VerticalCenter);
			} else {
				Rectangle itemBounds = new Rectangle(2, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, itemBounds, foreColor, TextFormatFlags.VerticalCenter);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnPaintForeground(PaintEventArgs e)
		{
			Size preferredSize = GetPreferredSize(Size.Empty);
			// Item height follows the measured font on every paint, so the rows stay sized to the
			// current font.
			// Only a change is assigned: under Mono the setter repaints at once, inside this paint.
			if (ItemHeight != preferredSize.Height)
				ItemHeight = preferredSize.Height;

			// The arrow is drawn at x = Width - 20 and y = Height / 2 - 6; for a height of 32 that
			// puts it at y = 10.
			e.Graphics.DrawImage(TALBEVANResources.DropDownArrow, Width - 20, Height / 2 - 6);

			if (DropDownStyle == ComboBoxStyle.Simple) {
				return;
			}

			if (hasSelection) {
				DrawPromptText(e.Graphics);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			try {
				Color backColor = BackColor;

				// A translucent colour or a background image needs the base painting; an opaque
				// plain colour is just cleared.
				if (backColor.A != 255 || BackgroundImage != null) {
					base.OnPaintBackground(e);
				} else {
					e.Graphics.Clear(backColor);
				}
			} catch {
				Invalidate();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPaint(PaintEventArgs e)
		{
			try {
				if (Items.Count == 0) {
					// The field is set directly, because the setter would call Invalidate from
					// inside this paint.
					promptText = "";
				}

				Graphics g = e.Graphics;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.CompositingQuality = CompositingQuality.HighQuality;

				// The order matters: the border is drawn last so it lies on top of the background
				// and the text.
				OnPaintBackground(e);
				OnPaintForeground(e);

				if (isMouseOver) {
					DrawHoverBorder(e);
				}
			} catch {
				Invalidate();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size preferredSize;
			string measuredText;

			base.GetPreferredSize(proposedSize);
			using (Graphics graphics = this.CreateGraphics()) {
				if (this.Text.Length > 0) {
					measuredText = this.Text;
				} else {
					// With no text, "gW" gives a height that covers both ascenders and descenders.
					measuredText = "gW";
				}

				// An unbounded size lets the text be measured on a single line without wrapping.
				proposedSize = new Size(int.MaxValue, int.MaxValue);
				preferredSize = TextRenderer.MeasureText(graphics, measuredText, this.Font, proposedSize, TextFormatFlags.VerticalCenter | TextFormatFlags.LeftAndRightPadding);
				// Adds 11 px of padding, scaled for DPI, to the measured text height.
				preferredSize.Height += TwUtil.GetDPIScaledValue(11);
			}
			return preferredSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawHoverBorder(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// A 2 px black pen with alpha 0x42; a 1 px inset and a size 2.5 px smaller keep the
			// stroke inside the control.
			using (Brush borderBrush = new SolidBrush(Color.FromArgb(0x42, 0, 0, 0)))
			using (Pen borderPen = new Pen(borderBrush, 2f)) {
				graphics.DrawRectangle(borderPen, 1f, 1f, this.Width - 2.5f, this.Height - 2.5f);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			isMouseOver = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// No Invalidate is called here, so the border appears on the next paint.
			isMouseOver = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvalidateEditArea()
		{
			if (DropDownStyle == ComboBoxStyle.DropDownList)
			{
				return;
			}
			Invalidate(false);
		}

		#endregion

		#region Dispose

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Contained components are disposed only on an explicit Dispose, not during
			// finalization.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Design Time
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.Font = new System.Drawing.Font(d.ay.avu(0x3B0), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Name = d.ay.avu(0x1172);
			this.Size = new System.Drawing.Size(191, 32);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}

}
