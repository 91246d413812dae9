/*
 * A flat WinForms button whose fill and text colors come from an ITwStyle and a confirmation flag,
 * and which adds a 2-pixel outer border while the pointer is over it. The constructor forces flat
 * style, installs the default style, then builds the border brush and colors. Setting
 * ConfirmButtonStyle or Enabled recomputes colors and repaints. Mouse moves set a hover flag,
 * leaving clears it, and OnPaint reads it to decide whether to draw the border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{

    /// <summary>
    /// Represents a TALBEVAN framework button control
    /// </summary>
    public class TwButton : Button
    {
        private bool m_Hover;
        private SolidBrush outerBorderBrush;
        protected ITwStyle TwStyle;
        private bool m_Confirmation;

        public TwButton()
        {
            // Set through base because the local FlatStyle property is obsolete; flat style is
            // what lets FlatAppearance colors and border size take effect.
            base.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            TwStyle = new TwDefaultStyle();
            UpdateBorderBrush();
            UpdateColors();
            // From here on each BackColor change, including those made by UpdateColors, is copied
            // into MouseOverBackColor so hovering does not change the fill.
            BackColorChanged += TwButton_BackColorChanged;
        }

        #region Properties

        /// <summary>
        /// Deprecated
        /// </summary>
        [Browsable(false)]
        [Obsolete("This property has been deprecated and should no longer be used.")]
        public new FlatStyle FlatStyle
        {
            get
            {
                return base.FlatStyle;
            }
            set
            {
                base.FlatStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button is a 'confirmation' style button
        /// </summary>
        [Category("Style"), Description("Button style settings")]
        public bool ConfirmButtonStyle
        {
            get
            {
                return m_Confirmation;
            }
            set
            {
                m_Confirmation = value;

                // Colors are refreshed before the brush and repaint so the next paint uses the new
                // confirmation look.
                UpdateColors();
                UpdateBorderBrush();
                Invalidate();
            }
        }
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Set before UpdateColors because UpdateColors reads Enabled to choose between the
                // active fill and Gainsboro.
                base.Enabled = value;
                UpdateColors();
                Invalidate();
            }
        }

        #endregion// Properties

        #region Methods

        /// <summary>
        /// Updates the outer border brush
        /// </summary>
        private void UpdateBorderBrush()
        {
            // Confirmation buttons use a fixed border color; others take the style's dark border
            // color.
            if (m_Confirmation)
                outerBorderBrush = new SolidBrush(Color.DarkSlateBlue);

            else
                outerBorderBrush = new SolidBrush(TwStyle.GetControlBorderDarkColor());
        }

        /// <summary>
        /// Sets the internal <see cref="ITwStyle"/> instance
        /// </summary>
        /// <param name="twStyle"></param>
        internal void SetTwStyle(ITwStyle twStyle)
        {
            TwStyle = twStyle;

            UpdateColors();
        }

        /// <summary>
        /// Updates the client colors
        /// </summary>
        private void UpdateColors()
        {
            // For example, an enabled confirmation button gets white text on the style's highlight
            // color, an enabled normal one gets Silver, and any disabled one gets Gainsboro.
            if (m_Confirmation)
            {
                ForeColor = Color.White;

                if (Enabled)
                    BackColor = TwStyle.GetControlHighlightColor();

                else
                    BackColor = Color.Gainsboro;
            }
            else
            {
                ForeColor = TwStyle.GetButtonTextNormalColor();

                if (Enabled)
                    BackColor = Color.Silver;

                else
                    BackColor = Color.Gainsboro;
            }

            // Matching the border to the fill hides the flat border, leaving DrawHighlightBorder
            // as the only visible outline.
            FlatAppearance.BorderColor = BackColor;
        }

        private void DrawHighlightBorder(PaintEventArgs e)
        {
            Graphics graphic = e.Graphics;
            graphic.SmoothingMode = SmoothingMode.AntiAlias;
            graphic.CompositingQuality = CompositingQuality.HighQuality;

            // The 2-pixel pen is centered on the rectangle, so for a width of 100 the stroke runs
            // from 0 to 2 and from 97.5 to 99.5, staying inside the control.
            using (Pen highlightBorder = new Pen(outerBorderBrush, 2))
                graphic.DrawRectangle(highlightBorder, 1, 1, Width - 2.5f, Height - 2.5f);
        }

        #endregion// Methods

        #region Overriden events

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.CompositingQuality = CompositingQuality.HighQuality;

            if (m_Hover)
                DrawHighlightBorder(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            FlatAppearance.BorderSize = 0;

            m_Hover = false;
        }

        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            base.OnMouseMove(mevent);
            // Set on every move, not only on enter.
            m_Hover = true;
        }

        private void TwButton_BackColorChanged(object sender, EventArgs e)
        {
            FlatAppearance.MouseOverBackColor = BackColor;
        }

        #endregion// Overriden events
    }
}
