using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Styles;
using BelreTo.Utils;

namespace BelreTo.Controls
{
    public class TwDevider : UserControl
    {
        private int m_Length;
        private int m_Thickness;
        private TALBEVANOrientation m_Orientation;
        private IContainer components;

        #region Properties

        /// <summary>
        /// Indicates the divider's layout pattern
        /// </summary>
        [Description("Style settings"), Category("Style")]
        public TALBEVANOrientation Orientation
        {
            get
            {
                return m_Orientation;
            }
            set
            {
                m_Orientation = value;
                UpdateSize(m_Orientation);

                // Only the designer gets an explicit layout pass to show the new shape at once.
                if (DesignMode)
                    PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets the distance of the divider from one end of the divider to the other in pixels.
        /// </summary>
        [Category("Style"), Description("Style settings")]
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                // The value is kept unscaled, so reading Length and writing it back keeps it; the
                // size is scaled when it is set.
                m_Length = value;

                if (DesignMode)
                    PerformLayout();

                // The resize this causes runs OnResize, which calls UpdateSize again with the same
                // values, so the recursion stops after one pass.
                UpdateSize(Orientation);
            }
        }

        /// <summary>
        /// Thickness of the divider in pixels
        /// </summary>
        [Description("Style settings"), Category("Style")]
        public int Thickness
        {
            get
            {
                return m_Thickness;
            }
            set
            {
                m_Thickness = value;

                if (DesignMode)
                    PerformLayout();

                UpdateSize(Orientation);
            }
        }

        #endregion// Properties

        #region Methods

        private void UpdateSize(TALBEVANOrientation orientation)
        {
            if (orientation == TALBEVANOrientation.Horizontal)
            {
                // Length runs along the orientation axis and Thickness across it; any other
                // orientation is treated as vertical.
                Size = new Size(TwUtil.GetDPIScaledValue(Length), Thickness);
                return;
            }

            Size = new Size(Thickness, TwUtil.GetDPIScaledValue(Length));
        }

        #endregion// Methods

        #region Overriden events

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Forces the size back to Length and Thickness, so a resize from the designer, docking
            // or anchoring is undone.
            UpdateSize(Orientation);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(1, 150);
            this.ResumeLayout(false);
        }
        #endregion// Overriden events
    }
}
