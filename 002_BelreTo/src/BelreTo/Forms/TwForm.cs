/*
 * Turns the window into a borderless form with its own title bar: a panel docked at the top
 * holding an icon, a title label and picture boxes for minimize, maximize/restore and close, with
 * the content control ContainterForm docked below it. The FormBorderStyle, Text and Icon
 * properties are replaced so that the native border stays None and the label and icon box follow
 * what callers set. Every resize recomputes the content height and the label width. A style given
 * to SetTwStyle reaches child controls only when OnLoad runs. The LanguageComponent, if set,
 * translates the controls and the listed constant classes once the window handle exists.
 */
namespace BelreTo.Forms
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Reflection;
	using System.Resources;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using BelreTo.Controls;
	using BelreTo.Properties;
	using BelreTo.Styles;
	using BelreTo.Utils;
	using TwLanguage;

	public class TwForm : SizableForm
	{

		private bool _showTitleBar;
		/// <summary>
		/// Set by a left press on the title panel and cleared by a left release; while it is set,
		/// left-button moves drag the form.
		/// </summary>
		private bool _moving;
		/// <summary>
		/// The press point in title-panel coordinates, used as the fixed grab offset while
		/// dragging.
		/// </summary>
		private Point _mouseDownPoint;

		private TwLanguageComponent _languageComponent;

		private IContainer components;
		private Panel titlePanel;
		private PictureBox iconBox;
		private PictureBox minimizeButton;
		private PictureBox maxRestoreButton;
		private Label titleLabel;
		private PictureBox closeButton;

		public TwForm()
		{
			this.InitializeComponent();
			this._showTitleBar = true;
			// Goes through the replaced property, so FormBorderStyleExt records Sizable while the
			// native border becomes None.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
		}

		public TwLanguageComponent LanguageComponent
		{

			get
			{
				return _languageComponent;
			}
			set
			{
				_languageComponent = value;
			}

		}
		
		/// <summary>
		/// The getter returns the stored requested style, not the native border, which this setter
		/// always forces to None.
		/// </summary>
		public new FormBorderStyle FormBorderStyle
		{
			get
			{
				return FormBorderStyleExt;
			}
			set
			{
				FormBorderStyleExt = value;
				base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			}
		}

		public new FormStartPosition StartPosition
		{
			get
			{
				return base.StartPosition;
			}
			set
			{
				base.StartPosition = value;
			}
		}

		/// <summary>
		/// Hiding the title bar docks the content to Fill the form; showing it docks the content to
		/// Bottom under the Top-docked panel. The getter also re-applies the stored visibility to
		/// the panel.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true), Bindable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool ShowTitleBar
		{
			get
			{
				this.titlePanel.Visible = this._showTitleBar;
				return this._showTitleBar;
			}
			set
			{
				this._showTitleBar = value;
				this.titlePanel.Visible = this._showTitleBar;
				if (!this._showTitleBar)
				{
					this.ContainterForm.Dock = DockStyle.Fill;
					return;
				}
				this.ContainterForm.Dock = DockStyle.Bottom;
			}
		}

		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				this.titleLabel.Text = value;
				// The label width is the form width minus TwUtil.GetDPIScaledValue(150), and the
				// label's AutoEllipsis shortens titles that do not fit.
				this.titleLabel.Size = new Size(this.Width - TwUtil.GetDPIScaledValue(150), this.titleLabel.Height);
			}
		}



		public new System.Drawing.Icon Icon
		{
			get
			{
				return base.Icon;
			}
			set
			{
				base.Icon = value;
				// The icon box shows a bitmap of the new icon as its stretched background image.
				this.iconBox.BackgroundImage = Icon.ToBitmap();
			}
		}


		

		public void SetTwStyle(ITwStyle twStyle)
		{
			// Only stores the style; OnLoad passes it to matching child controls, so it has to be
			// set before the form loads.
			this.styleHelper = twStyle;
		}

		/// <summary>
		/// Only the label's x position changes: 32 with an icon and 10 without, times
		/// TwUtil.DPIScale. For example, at a scale of 1.5 with an icon, the label moves to x = 48.
		/// </summary>
		private void updateTitleLayout()
		{
			int offset;
			if (ShowIcon)
				offset = 32;
			else
				offset = 10;

			if (ShowIcon)
				titleLabel.Location = new Point((int)(offset * TwUtil.DPIScale), titleLabel.Location.Y);
			else
				titleLabel.Location = new Point((int)(offset * TwUtil.DPIScale), titleLabel.Location.Y);
		}

		/// <summary>
		/// The content height is the form height minus the title height, and 2 less when the form
		/// is neither maximized nor using Aero. For example, with a height of 450 and a title of
		/// 32, the content gets 418, or 416. The null checks let size events that come before the
		/// controls exist pass without effect.
		/// </summary>
		private void updateLayout()
		{
			if (this.ContainterForm != null && this.titlePanel != null)
			{
				if (this.WindowState == FormWindowState.Maximized || TwUtil.IsAeroEnabled())
					this.ContainterForm.Height = this.Height - this.titlePanel.Height;
				else
					this.ContainterForm.Height = this.Height - this.titlePanel.Height - 2;
			}

			if (this.titleLabel != null)
			{
				this.titleLabel.Size = new Size(this.Width - TwUtil.GetDPIScaledValue(150), this.titleLabel.Height);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			this.updateLayout();
			base.OnSizeChanged(e);
		}

		protected override void OnResize(EventArgs e)
		{
			this.updateLayout();
			base.OnResize(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad runs first, so the title and button layout below works on the sizes it
			// leaves.
			base.OnLoad(e);

			this.iconBox.Visible = this.ShowIcon;
			this.updateTitleLayout();
			// Auto scaling in base.OnLoad resizes the content too; it is fitted under the title again.
			this.updateLayout();
			this.minimizeButton.Visible = this.MinimizeBox;
			this.minimizeButton.Enabled = this.MinimizeBox;
			this.maxRestoreButton.Visible = this.MaximizeBox;
			this.maxRestoreButton.Enabled = this.MaximizeBox;
			if (!this.maxRestoreButton.Visible)
			{
				// With maximize hidden, minimize takes its slot beside close, so no gap is left.
				this.minimizeButton.Location = this.maxRestoreButton.Location;
			}
			this.updateStyles(this.Controls);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// Translation runs after the designer texts are set, so translated texts replace them.
			// It runs again if the handle is recreated.
			base.OnHandleCreated(e);
			this.applyLanguage();
		}

		private void applyLanguage()
		{
			if (LanguageComponent != null)
			{

				LanguageManager.TranslateControls(this, LanguageComponent.RegistryId);

				this.setTranslationStrings();

			}
		}

		/// <summary>
		/// Callers must make sure that LanguageComponent is not null. Names that resolve to no type
		/// are skipped. An exception for one name is written to the console and the loop goes on
		/// with the next.
		/// </summary>
		internal void setTranslationStrings()
		{
			if (LanguageComponent.TranslationStringsTypes != null)
			{
				string[] types = LanguageComponent.TranslationStringsTypes;
				for (int i = 0; i < types.Length; i++)
				{
					string typeName = types[i];
					try{
						Type type = GetType(typeName);
						if (type != null)
							LanguageManager.TranslateConstantClass(type, LanguageComponent.RegistryId);
					}catch(Exception e) {
						Console.WriteLine("LMD: " + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no loaded assembly defines the name. If several do, the first in
		/// GetAssemblies order wins.
		/// </summary>
		public static Type GetType(string typeName)
		{
			// Try Type.GetType() first. This will work if the type is defined
			// in the executing assembly or in mscorlib.dll.
			Type type = Type.GetType(typeName);

			// If the type was not found, try to find it using the appdomain.
			if (type == null)
			{
				// Get the array of assemblies loaded into this appdomain
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				for (int i = 0; i < assemblies.Length; i++)
				{
					type = assemblies[i].GetType(typeName);
					if (type != null)
						break;
				}
			}
			return type;
		}

		/// <summary>
		/// Types are compared exactly, so subclasses of TwGroupControl, TwPageView or TwButton get
		/// no style. Tab page contents are visited and the recursion also reaches every nested
		/// child.
		/// </summary>
		private void updateStyles(Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{
				if (c.GetType() == typeof(TwFlatTabControl))
				{
					foreach (Control tabPage in ((TwFlatTabControl)c).TabPages)
					{
						updateStyles(tabPage.Controls);
					}
				}
				else if(c.GetType() == typeof(TwGroupControl)
					|| c.GetType() == typeof(TwPageView))
				{
					((TwPageView)c).SetTwStyle(this.styleHelper);
                }
				else if (c.GetType() == typeof(TwButton))
				{
					((TwButton)c).SetTwStyle(this.styleHelper);
				}
				updateStyles(c.Controls);
			}
		}

		private MouseButtons GetMouseState(MouseEventArgs e)
		{
			return e.Button;
		}

		/// <summary>
		/// Hover handlers swap in the mouse-over image and put back the plain one on leave. Close
		/// and maximize/restore repaint at once; minimize does not.
		/// </summary>
		private void OnMouseEnterClosebtn(object sender, EventArgs e)
		{
			this.closeButton.Image = TALBEVANResources.FormButtonCloseMouseOver;
			this.closeButton.Refresh();
		}

		private void OnMouseLeaveClosebtn(object sender, EventArgs e)
		{
			this.closeButton.Image = TALBEVANResources.FromButtonClose;
			this.closeButton.Refresh();
		}

		private void OnMouseEnterMaxRestorebtn(object sender, EventArgs e)
		{
			this.maxRestoreButton.Image = TALBEVANResources.FromButtonMinimizeMaximizeMouseOver;
			this.maxRestoreButton.Refresh();
		}

		private void OnMouseLeaveMaxRestorebtn(object sender, EventArgs e)
		{
			this.maxRestoreButton.Image = TALBEVANResources.FormButtonMinimizeMaximize;
			this.maxRestoreButton.Refresh();
		}

		private void OnMouseEnterMinimizebtn(object sender, EventArgs e)
		{
			this.minimizeButton.Image = TALBEVANResources.FromButtonMinimizeToTaskbarMouseOver;
		}

		private void OnMouseLeaveMinimizebtn(object sender, EventArgs e)
		{
			this.minimizeButton.Image = TALBEVANResources.FormButtonMinimizeToTaskbar;
		}


		private void OnMouseClickMinimizebtn(object sender, EventArgs e)
		{
			// The handler casts the Click arguments to MouseEventArgs, and only a left click
			// minimizes.
			if (this.GetMouseState((MouseEventArgs)e) != MouseButtons.Left)
			{
				return;
			}
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
		}

		private void OnMouseClickClosebtn(object sender, EventArgs e)
		{
			if (this.GetMouseState((MouseEventArgs)e) != MouseButtons.Left)
			{
				return;
			}
			this.Close();
		}

		private void OnClickMaximizeRestorebtn(object sender, EventArgs e)
		{
			if (this.GetMouseState((MouseEventArgs)e) != MouseButtons.Left)
			{
				return;
			}

			// Toggles between maximized and normal, so from minimized it goes straight to
			// maximized.
			if (this.WindowState != FormWindowState.Maximized)
			{
				this.WindowState = FormWindowState.Maximized;
			} else {
				this.WindowState = FormWindowState.Normal;
			}
		}

		private void OnDoubleClickTitlePanel(object sender, MouseEventArgs e)
		{
			// A double-click with any mouse button toggles the state, but only when MaximizeBox is
			// set.
			if (this.MaximizeBox)
			{
				if (this.WindowState != FormWindowState.Maximized)
				{
					this.WindowState = FormWindowState.Maximized;
				} else {
					this.WindowState = FormWindowState.Normal;
				}
			}
		}

		private void OnMouseDownTitlePanel(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this._mouseDownPoint = e.Location;
				this._moving = true;
			}
		}

		private void OnMouseUpTitlePanel(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this._mouseDownPoint = e.Location;
				this._moving = false;
			}
		}

		private void OnMouseMoveTitlePanel(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (this._moving)
				{
					// The form moves by the pointer's offset from the press point. For example,
					// pressed at x = 100 and now at 130, Left grows by 30. Because the panel moves
					// with the form, the pointer is back at 100 in panel coordinates for the next
					// event.
					this.Left = e.X + this.Left - this._mouseDownPoint.X;
					this.Top = e.Y + this.Top - this._mouseDownPoint.Y;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}





		/// <summary>
		/// Text and StartPosition are set through the replaced properties, so the title label
		/// receives the text. The two SetChildIndex calls leave ContainterForm at index 0, ahead of
		/// titlePanel.
		/// </summary>
		private void InitializeComponent()
		{
			this.titlePanel = new System.Windows.Forms.Panel();
			this.iconBox = new System.Windows.Forms.PictureBox();
			this.minimizeButton = new System.Windows.Forms.PictureBox();
			this.maxRestoreButton = new System.Windows.Forms.PictureBox();
			this.titleLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.PictureBox();
			this.titlePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxRestoreButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton)).BeginInit();
			this.SuspendLayout();
			// 
			// titlePanel
			// 
			this.titlePanel.Controls.Add(this.iconBox);
			this.titlePanel.Controls.Add(this.minimizeButton);
			this.titlePanel.Controls.Add(this.maxRestoreButton);
			this.titlePanel.Controls.Add(this.titleLabel);
			this.titlePanel.Controls.Add(this.closeButton);
			this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titlePanel.Location = new System.Drawing.Point(1, 1);
			this.titlePanel.Margin = new System.Windows.Forms.Padding(0);
			this.titlePanel.Name = "titlePanel";
			this.titlePanel.Size = new System.Drawing.Size(706, 32);
			this.titlePanel.TabIndex = 1;
			this.titlePanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickTitlePanel);
			this.titlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDownTitlePanel);
			this.titlePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMoveTitlePanel);
			this.titlePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUpTitlePanel);
			// 
			// iconBox
			// 
			this.iconBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.iconBox.Location = new System.Drawing.Point(3, 4);
			this.iconBox.Name = "iconBox";
			this.iconBox.Size = new System.Drawing.Size(24, 24);
			this.iconBox.TabIndex = 9;
			this.iconBox.TabStop = false;
			// 
			// minimizeButton
			// 
			this.minimizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Right));
			this.minimizeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.minimizeButton.Image = TALBEVANResources.FormButtonMinimizeToTaskbar;
			this.minimizeButton.Location = new System.Drawing.Point(568, 0);
			this.minimizeButton.Name = "minimizeButton";
			this.minimizeButton.Size = new System.Drawing.Size(46, 32);
			this.minimizeButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.minimizeButton.TabIndex = 8;
			this.minimizeButton.TabStop = false;
			this.minimizeButton.Click += new System.EventHandler(this.OnMouseClickMinimizebtn);
			this.minimizeButton.MouseEnter += new System.EventHandler(this.OnMouseEnterMinimizebtn);
			this.minimizeButton.MouseLeave += new System.EventHandler(this.OnMouseLeaveMinimizebtn);
			// 
			// maxRestoreButton
			// 
			this.maxRestoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Right));
			this.maxRestoreButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.maxRestoreButton.Image = TALBEVANResources.FormButtonMinimizeMaximize;
			this.maxRestoreButton.Location = new System.Drawing.Point(614, 0);
			this.maxRestoreButton.Name = "maxRestoreButton";
			this.maxRestoreButton.Size = new System.Drawing.Size(46, 32);
			this.maxRestoreButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.maxRestoreButton.TabIndex = 7;
			this.maxRestoreButton.TabStop = false;
			this.maxRestoreButton.MouseLeave += new System.EventHandler(this.OnMouseLeaveMaxRestorebtn);
			this.maxRestoreButton.Click += new System.EventHandler(this.OnClickMaximizeRestorebtn);
			this.maxRestoreButton.MouseEnter += new System.EventHandler(this.OnMouseEnterMaxRestorebtn);
			// 
			// titleLabel
			// 
			this.titleLabel.AutoEllipsis = true;
			this.titleLabel.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.titleLabel.ForeColor = System.Drawing.Color.Black;
			this.titleLabel.Location = new System.Drawing.Point(29, 6);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(50, 19);
			this.titleLabel.TabIndex = 6;
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Right));
			this.closeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.closeButton.Image = TALBEVANResources.FromButtonClose;
			this.closeButton.Location = new System.Drawing.Point(660, 0);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(46, 32);
			this.closeButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.closeButton.TabIndex = 5;
			this.closeButton.TabStop = false;
			this.closeButton.Click += new System.EventHandler(this.OnMouseClickClosebtn);
			this.closeButton.MouseEnter += new System.EventHandler(this.OnMouseEnterClosebtn);
			this.closeButton.MouseLeave += new System.EventHandler(this.OnMouseLeaveClosebtn);
			// 
			// TwForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(708, 450);
			this.Controls.Add(this.titlePanel);
			this.ContainterForm.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ContainterForm.Location = new System.Drawing.Point(1, 27);
			this.ContainterForm.Size = new System.Drawing.Size(706, 422);
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TestForm";
			this.Controls.SetChildIndex(this.titlePanel, 0);
			this.Controls.SetChildIndex(this.ContainterForm, 0);
			this.titlePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minimizeButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxRestoreButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.closeButton)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
