/*
 * Draws a Windows Forms button by hand: an optional image centered near the top, the caption along
 * the bottom edge, and a border while the mouse is over it. Mouse enter and leave set a flag and
 * request a repaint, and OnPaint reads that flag. Colors and the font family come from a style
 * object created in the constructor. The font is rebuilt from that style once a window handle
 * exists.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using BelreTo.Utils;
using BelreTo.Styles;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace BelreTo.Controls
{
    public class TwFlatButton : Button
    {
        public TwFlatButton()
        {
            // The style is created before anything else because OnHandleCreated and OnPaint both
            // read it.
            mITwStyle = new TwDefaultStyle();
            InitializeComponent();
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override System.String Text
        {
            // The caption is kept in a private field. The base Button gets it first, as its setter
            // skips a value equal to what the getter returns; then the button repaints.
            get { return mButtonText; }
            set { base.Text = value; mButtonText = value; Invalidate(); }
        }

        [Category("Style"), Description("Button style settings")]
        public System.Drawing.Image ButtonImage
        {
            get { return mButtonImage; }
            // Setting the image does not invalidate, so a new image appears at the next repaint.
            set { mButtonImage = value; }
        }

        [Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Image BackgroundImage
        {
            get { return mBackGroundImage; }
            set { mBackGroundImage = value; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Keeps the current size and style and swaps only the family, which comes from the
            // style object.
            this.Font = new System.Drawing.Font(mITwStyle.GetFontFamily(), this.Font.Size, this.Font.Style);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int ImageWidth, ImageHeight, captionTop;
            int LocX;
            TextFormatFlags tf;

            base.OnPaint(e);

            Graphics g = e.Graphics;
            // Clearing to BackColor wipes what the base Button painted, so only the drawing below
            // shows.
            g.Clear(BackColor);

            g.SmoothingMode = SmoothingMode.AntiAlias;

            g.CompositingQuality = CompositingQuality.HighQuality;

            if (ButtonImage != null)
            {
                ImageWidth = TwUtil.GetDPIScaledValue(ButtonImage.Width);
                ImageHeight = TwUtil.GetDPIScaledValue(ButtonImage.Height);

                // The image is centered horizontally. With a width of 76 and a scaled image width
                // of 32, this gives 38 - 16 = 22.
                LocX = (int)((this.Width / 2.0f) - (ImageWidth / 2)); // Just center image.

                int y = TwUtil.GetDPIScaledValue(5);

                if (Enabled)
                    g.DrawImage(ButtonImage, LocX, y, ImageWidth, ImageHeight);
                else
                    using (Image scaledImage = new Bitmap(ButtonImage, ImageWidth, ImageHeight))
                        ControlPaint.DrawImageDisabled(e.Graphics, scaledImage, LocX, y, BackColor);
            }

            if (Text != "")
            {
                tf = TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis;

                Size strSz = new Size(200, 50);

                strSz = TextRenderer.MeasureText(g, Text, Font, strSz, tf);
                // The caption sits on the bottom edge less a scaled margin. With a height of 65, a
                // text height of 15 and a margin of 1, the top is 65 - 15 - 1 = 49.
                captionTop = this.Height - strSz.Height - TwUtil.GetDPIScaledValue(1);

                // The rectangle spans the full width so HorizontalCenter can center the text, and
                // EndEllipsis trims text that is too wide.
                Rectangle rec = new Rectangle(0, captionTop, this.Width, strSz.Height);

                Color textColor = mITwStyle.GetButtonTextNormalColor();

                if (!Enabled)
                    textColor = Color.Gray;


                TextRenderer.DrawText(g, Text, Font, rec, textColor, BackColor, tf);
            }

            if (bMouseOver)
            {
                // The border is drawn last so it lies over the image and the text.
                DrawBorderWhenMouseOver(g);
            }
        }
        private void DrawBorderWhenMouseOver(Graphics gr)
        {
            Brush brush = new SolidBrush(mITwStyle.GetControlBorderColor());
            Pen pen = new Pen(brush, 2.0f);

            using (pen)
            {
                // A 2-pixel pen straddles its path, so insetting the path by 1 keeps the stroke
                // inside the control.
                gr.DrawRectangle(pen, 1, 1, this.Width - 2.5f, this.Height - 2.5f);
            }

            brush.Dispose();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            bMouseOver = true;

            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            bMouseOver = false;
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // FlatButton
            //
            this.Name = "FlatButton";
            this.Size = new System.Drawing.Size(76, 65);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private string mButtonText;
        private Image mButtonImage;
        private ITwStyle mITwStyle;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; OnPaint reads it to decide whether to
        /// draw the border.
        /// </summary>
        private bool bMouseOver = false;

        Image mBackGroundImage = null;

        private System.ComponentModel.IContainer components = null;
    }
}
