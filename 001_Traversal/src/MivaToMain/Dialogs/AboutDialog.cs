/*
 * Shows a fixed-size About dialog whose OK button closes it and whose two link labels each pass a
 * target to Process.Start. InitializeComponent builds the controls in the constructor. On Load,
 * the form applies localization from newly created settings when the flag allows it, sets the page
 * title from the product name and version, and then applies a colour scheme.
 */
using w;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MivaToNS.Settings;
using MivaToNS.Persistence;
using System.Diagnostics;
using BelreTo;
using BelreTo.Controls;
using BelreTo.Forms;
using BelreTo.Styles;
using MivaToMain.Properties;
using ExamResources;
using f;

namespace MivaToMain.Dialogs
{
    /// <summary>
    /// Simple About dialog to display version number and a few other things such as logo.
    /// </summary>
    public class AboutDialog : TwForm, ILocalization
    {
        private bool m_IsLocalizationEnabled;

        private IContainer components;
        private TwButton cmdOK;
        private TwPageView m_PageView;
        private PictureBox pictureBox1;
        private LinkLabel linkLabel2;
        private LinkLabel linkLabel1;

        public AboutDialog()
        {
            // The flag is set before the controls are built, so localization is on by default; a
            // caller can turn it off after construction but before Load.
            IsLocalizationEnabled = true;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets flag to specify if localization should be applied when <see cref="InitializeLocalization"/> runs.
        /// </summary>
        public bool IsLocalizationEnabled
        {
            get
            {
                return m_IsLocalizationEnabled;
            }
            set
            {
                m_IsLocalizationEnabled = value;
            }
        }

        /// <summary>
        /// Initializes localization.
        /// </summary>
        public void InitializeLocalization()
        {
            // Settings are created on every call, even when localization is off, and only the
            // general section's language is read from them.
            var settings = SettingsXmlStore.Create();

            if (IsLocalizationEnabled)
            {
                LanguageManager.ApplyLocalization(this, settings.GeneralSection.Language);
            }
        }

        /// <summary>
        /// Called when user clicks OK button.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AboutDialog_Load(object sender, EventArgs e)
        {
            InitializeLocalization();
            // This runs after localization, so the title it builds is the last one this handler
            // assigns.
            SetTitleText();

            SetTwStyle(new ColorScheme());
        }

        private void SetTitleText()
        {
            // The parts are joined in a fixed order: product name, a resource separator, then
            // version. This replaces the TitleText set in InitializeComponent.
            m_PageView.TitleText = Application.ProductName + ResourceStrings.Get(14280) + Application.ProductVersion;
        }

        private static void ShowMoreInfo() // URL string
        {
            try { Process.Start(ExamStrings.UiText52); }
            catch { }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowMoreInfo();
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The contact target is built by joining two resource strings before it is passed to
            // Process.Start; as in ShowMoreInfo, a failure to open it is swallowed.
            try { Process.Start(ResourceStrings.Get(35208) + ExamStrings.UiText53); }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from the finalizer path;
            // the base class is disposed in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while controls are added and set up, then is resumed once at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdOK = new TwButton();
            this.m_PageView = new TwPageView();
            this.pictureBox1 = new PictureBox();
            this.linkLabel2 = new LinkLabel();
            this.linkLabel1 = new LinkLabel();
            this.ContainterForm.SuspendLayout();
            this.m_PageView.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ContainterForm
            // 
            this.ContainterForm.ClientSize = new Size(486, 366);
            this.ContainterForm.Controls.Add(this.m_PageView);
            this.ContainterForm.Controls.Add(this.cmdOK);
            // 
            // cmdOK
            // 
            this.cmdOK.BackColor = Color.FromArgb(0, 120, 215);
            this.cmdOK.ConfirmButtonStyle = true;
            this.cmdOK.FlatAppearance.BorderSize = 0;
            this.cmdOK.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            this.cmdOK.FlatStyle = FlatStyle.Flat;
            this.cmdOK.Font = new Font(ResourceStrings.Get(19172), 9F);
            this.cmdOK.ForeColor = Color.White;
            this.cmdOK.Location = new Point(340, 324);
            this.cmdOK.Name = ResourceStrings.Get(21436);
            this.cmdOK.Size = new Size(136, 32);
            this.cmdOK.TabIndex = 30;
            this.cmdOK.Text = ResourceStrings.Get(35226);
            this.cmdOK.UseVisualStyleBackColor = false;
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
            // 
            // m_PageView
            // 
            this.m_PageView.BackColor = Color.White;
            this.m_PageView.Controls.Add(this.pictureBox1);
            this.m_PageView.Controls.Add(this.linkLabel2);
            this.m_PageView.Controls.Add(this.linkLabel1);
            this.m_PageView.CustomButtonText = "";
            this.m_PageView.CustomButtonVisible = true;
            this.m_PageView.Dock = DockStyle.Top;
            this.m_PageView.FooterVisible = false;
            this.m_PageView.LoadingText = ResourceStrings.Get(27248);
            this.m_PageView.Location = new Point(0, 0);
            this.m_PageView.Margin = new Padding(0);
            this.m_PageView.Name = ResourceStrings.Get(34524);
            this.m_PageView.ShowLoadingBar = false;
            this.m_PageView.Size = new Size(486, 307);
            this.m_PageView.SubHeaderVisible = false;
            this.m_PageView.TabIndex = 31;
            this.m_PageView.Text = ResourceStrings.Get(34524);
            this.m_PageView.TitleText = ResourceStrings.Get(35240);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = Resources.DrabeNor_HR_Logo;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox1.Location = new Point(27, 117);
            this.pictureBox1.Name = ResourceStrings.Get(35268);
            this.pictureBox1.Size = new Size(440, 96);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Font = new Font(ResourceStrings.Get(19172), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.linkLabel2.LinkColor = Color.Black;
            this.linkLabel2.Location = new Point(181, 252);
            this.linkLabel2.Name = ResourceStrings.Get(35294);
            this.linkLabel2.Size = new Size(133, 15);
            this.linkLabel2.TabIndex = 3;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Tag = ResourceStrings.Get(24304);
            this.linkLabel2.Text = ResourceStrings.Get(14108);
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new Font(ResourceStrings.Get(19172), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.linkLabel1.LinkColor = Color.Black;
            this.linkLabel1.Location = new Point(191, 234);
            this.linkLabel1.Name = ResourceStrings.Get(35090);
            this.linkLabel1.Size = new Size(112, 15);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Tag = ResourceStrings.Get(24304);
            this.linkLabel1.Text = ResourceStrings.Get(14072);
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(488, 400);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = ResourceStrings.Get(35318);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResourceStrings.Get(18718);
            this.Load += new EventHandler(this.AboutDialog_Load);
            this.ContainterForm.ResumeLayout(false);
            this.m_PageView.ResumeLayout(false);
            this.m_PageView.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
