/*
 * Wraps a borderless WinForms TextBox in a panel that draws its own 2-pixel border and pins its
 * height to a DPI-scaled 32. Text, ReadOnly, TextChanged and KeyPress pass straight through to the
 * inner box. Layout and resize both run AdjustText, which refits the inner box's width and font
 * size and centres it vertically. Mouse movement over either the panel or the inner box sets a
 * hover flag that darkens the border. Leaving the panel or the inner box losing focus clears that
 * flag. In design mode the inner box is never created, and sizing and border drawing are skipped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using BelreTo.Utils;
using BelreTo.Styles;

namespace BelreTo.Controls {
  public class TwTextBox : TwPanel {
    private TextBox mTextBox;
    private ITwStyle mStyle;
    private bool mMouseHover;
    /// <summary>
    /// Left inset of the inner box. It is subtracted twice from its width, and half of it is taken
    /// from the height used to fit the font.
    /// </summary>
    private const int textareaHeightOffset = 8;
    private IContainer components;

    #region Events

    private static readonly object EVENT_TEXTCHANGED = new object();

    protected EventHandlerList textChangedEventDelegates;

    /// <summary>
    /// Arises when TextBox text is changed
    /// </summary>
    [Bindable(true)]
    [Browsable(true)]
    public event EventHandler TextChanged {
      // Handlers are attached to the inner box itself, so they receive the inner TextBox as
      // sender, not this control.
      add {
        mTextBox.TextChanged += value;
      }
      remove {
        mTextBox.TextChanged -= value;
      }
    }

    [Bindable(true)]
    [Browsable(true)]
    public event KeyPressEventHandler KeyPress {
      add {
        mTextBox.KeyPress += value;
      }
      remove {
        mTextBox.KeyPress -= value;
      }
    }

    #endregion Events

    public TwTextBox() {
      InitializeComponent();
      // The field stays null in design mode because InitializeComponent returns before creating
      // it.
      if (mTextBox != null) {
        mTextBox.LostFocus += mTextBox_LostFocus;
        mTextBox.MouseMove += mTextBox_MouseMove;
      }
    }

    public ITwStyle Style {
      get {
        if (mStyle == null) {
          mStyle = new TwDefaultStyle();
        }
        return mStyle;
      }
      set {
        mStyle = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Bindable(true)]
    public override string Text {
      get { return (mTextBox.Text); }
      set { mTextBox.Text = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Browsable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Bindable(true)]
    public override Font Font {
      get {
        return (base.Font);
      }
      set {
        // The size is DPI-scaled and the same Font instance is shared with the inner box, which
        // AdjustText later replaces with a refitted font.
        base.Font = new Font(value.FontFamily, TwUtil.GetDPIScaledValue(value.Size), value.Style);
        this.mTextBox.Font = base.Font;
        this.Refresh();
      }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [Description("")]
    public bool ReadOnly {
      get { return (this.mTextBox.ReadOnly); }
      set { this.mTextBox.ReadOnly = value; }
    }

    protected override void OnLayout(LayoutEventArgs levent) {
      base.OnLayout(levent);
      AdjustText();
    }

    protected override void OnMouseLeave(EventArgs e) {
      base.OnMouseLeave(e);
      mMouseHover = false;
      this.Invalidate();
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      mMouseHover = true;
      this.Invalidate();
    }

    private void mTextBox_LostFocus(object sender, EventArgs e) {
      mMouseHover = false;
      this.Invalidate();
    }

    private void mTextBox_MouseMove(object sender, MouseEventArgs e) {
      mMouseHover = true;
      this.Invalidate();
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
      //force the height for now, because we want to control it just for now
      height = TwUtil.GetDPIScaledValue(32);
      base.SetBoundsCore(x, y, width, height, specified);
    }

    protected override void OnResize(EventArgs e) {
      AdjustText();
      base.OnResize(e);
    }



    private void AdjustText() {
      float fontSize;
      int marginTop;

      if (TwUtil.IsDesignMode()) {
        return;
      }

      this.Height = TwUtil.GetDPIScaledValue(32);
      mTextBox.Width = this.Width - 2 * textareaHeightOffset - TwUtil.GetDPIScaledValue(5);

      // Integer division makes the inset 4 before scaling. With height 32, a 13pt font and a
      // 17-pixel box (unscaled), this gives 28 * 13 / 17 ≈ 21.4.
      fontSize = (this.Height - TwUtil.GetDPIScaledValue(textareaHeightOffset / 2)) * mTextBox.Font.Size;
      fontSize = fontSize / mTextBox.Size.Height;

      // Takes 60% and rounds to the nearest half point: 21.4 * 0.6 * 2 ≈ 25.7, which rounds to 26,
      // giving 13.
      fontSize = (float)(System.Math.Round(fontSize * 0.6f * 2f, MidpointRounding.AwayFromZero) / 2);

      Font oldFont = mTextBox.Font;
      mTextBox.Font = new Font(this.Font.FontFamily, fontSize, this.Font.Style);
      // The replaced font is released unless it is the panel's own, which the Font setter shares.
      if (oldFont != this.Font)
        oldFont.Dispose();
      // Centres the resized box; a 17-pixel box in 32 gives 7, and it is placed one pixel lower.
      marginTop = (this.Height - mTextBox.Height) / 2;

      mTextBox.Location = new Point(textareaHeightOffset, marginTop + 1);
      mTextBox.Refresh();
    }

    protected override void OnPaint(PaintEventArgs e) {
      DrawTextBox(e);
      base.OnPaint(e);

      // BackColor is decided after painting, so a change of Enabled or ReadOnly shows through the
      // colour kept by this paint.
      if (this.Enabled && !mTextBox.ReadOnly) {
        this.BackColor = Color.White;
      } else {
        this.BackColor = Style.GetControlDisabledColor();
      }
      mTextBox.BackColor = this.BackColor;
    }

    private void DrawTextBox(PaintEventArgs e) {
      Graphics graphics;
      SolidBrush brush;

      if (TwUtil.IsDesignMode()) {
        return;
      }

      graphics = e.Graphics;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;
      graphics.CompositingQuality = CompositingQuality.HighQuality;

      if (mMouseHover) {
        brush = new SolidBrush(Style.GetControlBorderDarkColor());
      } else {
        brush = new SolidBrush(Style.GetControlBorderColor());
      }

      using (Pen borderPen = new Pen(brush, 2)) {
        // A 2-pixel pen is centred on the rectangle's edge, so offsetting by half a pixel and
        // shrinking by 2 keeps the stroke inside the control.
        graphics.DrawRectangle(borderPen, 0.5F, 0.5F, this.Width - 2, this.Height - 2);
      }
      brush.Dispose();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      if (TwUtil.IsDesignMode()) {
        return;
      }
      this.SuspendLayout();
      // 
      // mTextBox
      // 
      this.mTextBox = new TextBox();
      this.mTextBox.Location = new Point(textareaHeightOffset, 7);
      this.mTextBox.Margin = new Padding(3, 10, 3, 3);
      this.mTextBox.Name = "mTextBox";
      this.mTextBox.Font = new System.Drawing.Font("PT Sans", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.mTextBox.Size = new Size(100, 17);
      this.mTextBox.TabIndex = 0;
      this.mTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.Controls.Add(this.mTextBox);
      //this
      this.Name = "TwTextBox";
      this.Size = new Size(113, 32);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
