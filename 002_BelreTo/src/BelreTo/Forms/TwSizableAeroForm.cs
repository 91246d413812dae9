using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using BelreTo.Utils;

namespace BelreTo.Forms
{
    /// <summary>
    /// A special form that draws a shadow below its child form
    /// Can be used even if aero is disabled
    /// </summary>
    public class TwSizableAeroForm : Form
    {
        #region Declarations
        internal Form _ChildForm;

        internal bool _SizingDisabled;
        bool _Resizing;
        private IContainer _components = null;

        #endregion Declarations

        public TwSizableAeroForm()
        {
            InitializeComponent();
            Load += TwSizableAeroForm_Load;
            Move += TwSizableAeroForm_Move;
            ResizeEnd += TwSizableAeroForm_ResizeEnd;
        }

        /// <summary>
        /// Makes the current form place-fit with its child
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void _PlaceFit()
        {
            // Without a sizable border there is no offset, and the form shares the child's
            // location.
            if (this.FormBorderStyle != System.Windows.Forms.FormBorderStyle.Sizable)
            {
                Location = new Point(_ChildForm.Location.X, _ChildForm.Location.Y);
                return;
            }

            // In sizable mode this form sits 8 px left of and 1 px above the child.
            // _ChildPlaceFit, the move handler and the resize handler all rely on these same
            // offsets.
            Location = new Point(_ChildForm.Location.X - 8, _ChildForm.Location.Y - 1);
        }

        /// <summary>
        /// Makes the child form place-fit with it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void _ChildPlaceFit()
        {
            // The 8/1 inset, with the size reduced by 16 and 9, applies only when Aero is on and
            // the border is sizable. For a 816x459 form the child becomes 800x450 at (X+8, Y+1).
            if (TwUtil.IsAeroEnabled() && FormBorderStyle == System.Windows.Forms.FormBorderStyle.Sizable)
            {
                _ChildForm.Size = new System.Drawing.Size(this.Size.Width - 16, this.Size.Height - 9);
                _ChildForm.Location = new Point(this.Location.X + 8, this.Location.Y + 1);
            }
            else
            {
                _ChildForm.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height);
                _ChildForm.Location = new Point(this.Location.X, this.Location.Y);
            }

            // Bringing the child to the front keeps it above this shadow form after repositioning.
            _ChildForm.BringToFront();
        }

        #region AeroSharp form resizing hack

        /// <summary>
        /// A hack to fix form's aero shadow drawing after it's resized,
        /// shadow is redrawn after resizing has ended.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwSizableAeroForm_ResizeEnd(object sender, EventArgs e)
        {
            // This form is resized back to the child plus 16x9 before the shadow is reapplied,
            // which reverses the inset used in _ChildPlaceFit.
            this.Size = new Size(_ChildForm.Size.Width + 16, _ChildForm.Size.Height + 9);

            if (TwUtil.IsAeroEnabled())
            {
                DwmDropShadow.DropShadowToWindow(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // After the child has been minimized, gaining focus re-syncs its size and location
            // with this form.
            if (_ChildForm.WindowState == FormWindowState.Minimized)
            {
                _ChildPlaceFit();
            }
        }
        #endregion AeroSharp form resizing hack

        /// <summary>
        /// Childform starts to get resized
        /// </summary>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);
            _Resizing = true;
        }

        /// <summary>
        /// Childform is done with resizing
        /// </summary>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            _Resizing = false;
        }

        /// <summary>
        /// Childform gets resized
        /// </summary>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            // The child follows this form's size only during an interactive resize, between
            // OnResizeBegin and OnResizeEnd. base.OnResize is not called here.
            if (_Resizing)
            {
                _ChildForm.Size = new System.Drawing.Size(this.Size.Width - 16, this.Size.Height - 9);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwSizableAeroForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the form's move events to keep the child place-fit
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TwSizableAeroForm_Move(object sender, EventArgs e)
        {
            // The 8/1 offset is applied here whatever the border style or Aero state, unlike in
            // _ChildPlaceFit.
            _ChildForm.Location = new Point(this.Location.X + 8, this.Location.Y + 1);
        }

        /// <summary>
        /// Removes the dialog frame when aero is enabled, otherwise adds a drop shadow
        /// </summary>
        protected override CreateParams CreateParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                const int WS_DLGFRAME = 0x00400000;
                if (TwUtil.IsAeroEnabled())
                {
                    CreateParams cp = base.CreateParams;
                    // With composition active, clearing WS_DLGFRAME drops the dialog frame.
                    cp.Style &= ~WS_DLGFRAME;
                    return cp;
                }
                else
                {
                    CreateParams cp = base.CreateParams;
                    const int CS_DROPSHADOW = 0x00020000;
                    // Without composition, the class drop shadow is requested instead, so a shadow
                    // appears either way.
                    cp.ClassStyle |= CS_DROPSHADOW;
                    return cp;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            // WM_NCHITTEST
            if (m.Msg == 132 && _SizingDisabled)
            {
                return;
            }

            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Text = "";
        }
    }
}
