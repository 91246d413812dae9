/*
 * Shows a modal registration dialog that displays the current license details and lets the user
 * import a new license file. On load it applies the stored language, then checks the trial state.
 * If the trial is not expired, the title shows the license status text and the detail labels are
 * left as they are. Otherwise the license entries are copied into labels, and the update button is
 * shown when the service reports a registration. The update button validates a chosen file through
 * the license service, copies it beside the executable and asks for a restart; other handlers copy
 * text to the clipboard or open web pages.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MivaToNS.Settings;
using MivaToNS.Persistence;
using MivaToMain.Properties;
using System.Diagnostics;
using App.Licensing;
using App.Licensing2;
using ExamResources;
using MivaTo;
using BelreTo.Controls;
using BelreTo.Forms;
using System.ComponentModel;

namespace MivaToMain.Dialogs
{
    /// <summary>
    /// Class RegistrationDialog.
    /// Implements the <see cref="BelreTo.Forms.TwForm" />
    /// Implements the <see cref="MivaToNS.Settings.ILocalization" />
    /// </summary>
    /// <seealso cref="BelreTo.Forms.TwForm" />
    /// <seealso cref="MivaToNS.Settings.ILocalization" />
    public partial class RegistrationDialog : TwForm, ILocalization
    {
        /// <summary>
        /// The is localization enabled
        /// </summary>
        private bool _isLocalizationEnabled;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components;
        private TwButton closeBtn;
        private TwPageView pageView1;
        private LinkLabel warranty;
        private Label licInfoLabel;
        private Label supportCodeLbl;
        private Label label3;
        private Label label2;
        private Label reg1;
        private TwButton updatebtn;
        private Label oktext;
        private Label regStatus;
        private Label reg2;
        private TwTextBox getLic;
        private TwButton CopyMessageBtn;
        private Label notice2;

        public RegistrationDialog()
        {
            // Set before the form exists so that the Load handler's call to InitializeLocalization
            // applies the saved language.
            IsLocalizationEnabled = true;
            InitializeComponent();
            // Runs after InitializeComponent because styling needs the controls to already exist.
            SetTwStyle(new f.ColorScheme());
        }

        public RegistrationDialog(string message) : this()
        {
            // The Load handler assigns TitleText in both of its branches, so this message is shown
            // only until Load runs.
            pageView1.TitleText = message;
        }

        /// <summary>
        /// UpdateLicense
        /// </summary>
        private void UpdateLicense()
        {
            // Clears the detail labels first so that fields with no matching license entry end up
            // empty rather than keeping designer text.
            reg2.Text = "";
            regStatus.Text = "";
            oktext.Text = "";
            notice2.Text = "";
            getLic.Text = VersionStringBuilder.Build(true, true, true, true, true, true) + " " + Application.ProductVersion.Replace(".", "");

            // When the trial is not expired, this returns before any license entries are read.
            if (!LicenseStatus.IsTrialExpired())
            {
                pageView1.TitleText = LicenseStatus.GetLicenseStatusText();
                return;
            }

            GetRegisteredInfo();
            if (LicenseService.GetInstance().IsRegistered())
                updatebtn.Show();
        }

        /// <summary>
        /// Shows the dialog with the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void ShowMessage(string message)
        {
            // The using block disposes the form once the modal ShowDialog call returns.
            using (var dialog = new RegistrationDialog(message))
                dialog.ShowDialog();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the localization is enabled.
        /// </summary>
        /// <value><c>true</c> if the localization is enabled; otherwise, <c>false</c>.</value>
        public bool IsLocalizationEnabled
        {
            get { return _isLocalizationEnabled; }
            set { _isLocalizationEnabled = value; }
        }

        /// <summary>
        /// Initializes the localization.
        /// </summary>
        public void InitializeLocalization()
        {
            // A fresh settings store is created on each call, and the language is read from its
            // general section.
            var value = SettingsXmlStore.Create();

            if (IsLocalizationEnabled)
                LanguageManager.ApplyLocalization(this, value.GeneralSection.Language);
        }
        /// <summary>
        /// closeBtn_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// RegistrationDialog_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegistrationDialog_Load(object sender, EventArgs e)
        {
            // Localization runs before any license values are written into the labels.
            InitializeLocalization();

            if (!LicenseStatus.IsTrialExpired())
            {
                pageView1.TitleText = LicenseStatus.GetLicenseStatusText();
                return;
            }

            GetRegisteredInfo();
            if (LicenseService.GetInstance().IsRegistered())
                updatebtn.Show();
        }
        /// <summary>
        /// GetRegisteredInfo
        /// </summary>
        private void GetRegisteredInfo()
        {
            // Hidden up front and shown again only when a "product" entry is found in the loop
            // below.
            notice2.Visible = false;
            pageView1.TitleText = ExamStrings.UiText28;

            int x = 0;
            string keyVal = null;
            string desc = null;
            // Walks the license collection by index, reading the key with GetKey and the value
            // with GetByIndex. Keys containing "note" anywhere (case-sensitive) are skipped. Other
            // keys are compared in lower case, so "Serial" fills regStatus. If a key repeats, the
            // later entry wins, and unmatched keys are ignored.
            while (x < LicenseService.GetInstance().GetLicenses().Count)
            {
                keyVal = LicenseService.GetInstance().GetLicenses().GetKey(x).ToString();

                if (!keyVal.Contains("note"))
                {
                    desc = LicenseService.GetInstance().GetLicenses().GetByIndex(x).ToString();

                    if (keyVal.ToLower().Equals("reg_name"))
                    {
                        reg2.Text = desc;
                    }
                    else if (keyVal.ToLower().Equals("serial"))
                    {
                        regStatus.Text = desc;
                    }
                    else if (keyVal.ToLower().Equals("support_id"))
                    {
                        oktext.Text = desc;
                    }

                    if (keyVal.ToLower().Equals("product"))
                    {
                        notice2.Text = desc;
                        notice2.Visible = true;
                    }
                }

                x++;
            }
        }

        /// <summary>
        /// openFileBtn_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openFileBtn_Click(object sender, EventArgs e)
        {
            // The accepted file is copied to "<executable folder>\<ProductName>.lic", overwriting
            // any existing copy.
            string currPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            using (OpenFileDialog Sel = new OpenFileDialog
            {
                Filter = string.Format("{0}.lic|*.lic; *.GA_LIC", Application.ProductName)
            })
            {
                if (Sel.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The key path must be set before decoding so that DecodeLicenseFile reads
                        // the chosen file.
                        LicenseService.SetKeyPath(Sel.FileName);
                        // The file is accepted when decoding returns Success. IsActive is
                        // consulted only when decoding does not succeed, because ||
                        // short-circuits.
                        if (LicenseService.GetInstance().DecodeLicenseFile() == ImportResult.Success ||
                            LicenseService.GetInstance().IsActive())
                        {
                            //Save the license file
                            File.Copy(Sel.FileName, currPath + string.Format(@"\{0}.lic", Application.ProductName), true);
                            // The resource text and restart note form the format string, and {0}
                            // is replaced by the product name.
                            TwMessageBox.Show(string.Format(ExamStrings.UiText29 +
                                "\n Please restart {0} for changes to take effect.",
                                Application.ProductName), Application.ProductName, MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);

                            // Refreshes the labels from the newly decoded license before the
                            // dialog closes.
                            GetRegisteredInfo();
                            Close();
                        }
                        else
                        {
                            // Decodes the file a second time and maps the result to a message. Any
                            // result not listed falls through to the generic message.
                            switch (LicenseService.GetInstance().DecodeLicenseFile())
                            {
                                case ImportResult.Expired:
                                    TwMessageBox.Show(ExamStrings.UiText30, Application.ProductName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                case ImportResult.WrongProduct:
                                    TwMessageBox.Show(ExamStrings.UiText31, Application.ProductName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                case ImportResult.BadKey:
                                    TwMessageBox.Show(ExamStrings.UiText32, Application.ProductName, MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand);
                                    break;
                                case ImportResult.TrialKey:
                                    TwMessageBox.Show(ExamStrings.UiText33, Application.ProductName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                                default:
                                    TwMessageBox.Show(ExamStrings.UiText34, Application.ProductName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    break;
                            }
                        }
                    }
                    catch (Exception fileException)
                    {
                        // An exception from setting the path, decoding or copying is shown as its
                        // message, and the dialog stays open.
                        TwMessageBox.Show(fileException.Message, Application.ProductName, MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                    }
                }
            }
        }
        /// <summary>
        /// CopyMessageBtn_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyMessageBtn_Click(object sender, EventArgs e)
        {
            // Copies whatever the read-only license box currently holds, which UpdateLicense sets
            // to the version string.
            Clipboard.SetText(getLic.Text);
        }
        /// <summary>
        /// button2_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            // Runs SendMessage on a separate thread so that starting the browser does not block
            // the UI thread.
            Thread tread1 = new Thread(new ThreadStart(SendMessage));
            tread1.Start();
        }
        /// <summary>
        /// SendMessage
        /// </summary>
        private static void SendMessage()
        {
            // Index 0 goes to firstValue, and each later index overwrites lastValue, so lastValue
            // ends as the final entry. With three entries, firstValue is entry 0 and lastValue is
            // entry 2. With one entry lastValue stays "", and with none both stay "".
            string firstValue = "";
            string lastValue = "";
            for (int i = 0; i < LicenseService.GetInstance().GetLicenses().Count; i++)
            {
                if (i == 0)
                    firstValue = LicenseService.GetInstance().GetLicenses().GetByIndex(i).ToString();
                else
                    lastValue = LicenseService.GetInstance().GetLicenses().GetByIndex(i).ToString();
            }
            try
            {
                // For this assembly type, only the product web site opens and no registration
                // query is built.
                if (Helper.MivaToAssemblyType == Helper.MivaToExeType.VFTwain)
                {
                    Process.Start(Helper.GetWebSite());
                    return;
                }

                // The name uses the dotless version while the query's version parameter keeps the
                // dots. The first and last license values become the user and serial parameters.
                string name = VersionStringBuilder.Build(false, false, true, true, true, false) + " " + Application.ProductVersion.Replace(".", "");
                string query = "&distID=" + LicenseService.GetInstance().GetDistributorId() + "&version=" + Application.ProductVersion + "&serial=" + lastValue + "&user=" + firstValue + "&Instance=" + LicenseService.GetInstance().Instances;
                Process.Start("http://register.example/?name=" + name + query);
            }
            catch { }
        }
        /// <summary>
        /// OpenLink
        /// </summary>
        private static void OpenLink()
        {
            try
            {
                // Any failure to start the browser is ignored.
                Process.Start(Helper.GetWebSite());
            }
            catch { }
        }
        /// <summary>
        /// WebLinkLbl_LinkClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebLinkLbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenLink();
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on an explicit dispose; the base form
            // releases the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the events: the update button goes to openFileBtn_Click, the
        /// link label to WebLinkLbl_LinkClicked, and Load to RegistrationDialog_Load. The layout is
        /// suspended on the container, the page view and the form while controls are added, and
        /// resumed in the reverse order at the end.
        /// </summary>
        private void InitializeComponent()
        {
            BelreTo.Styles.TwDefaultStyle twDefaultStyle1 = new BelreTo.Styles.TwDefaultStyle();
            this.closeBtn = new BelreTo.Controls.TwButton();
            this.pageView1 = new BelreTo.Controls.TwPageView();
            this.notice2 = new System.Windows.Forms.Label();
            this.CopyMessageBtn = new BelreTo.Controls.TwButton();
            this.getLic = new BelreTo.Controls.TwTextBox();
            this.oktext = new System.Windows.Forms.Label();
            this.regStatus = new System.Windows.Forms.Label();
            this.reg2 = new System.Windows.Forms.Label();
            this.supportCodeLbl = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.reg1 = new System.Windows.Forms.Label();
            this.updatebtn = new BelreTo.Controls.TwButton();
            this.licInfoLabel = new System.Windows.Forms.Label();
            this.warranty = new System.Windows.Forms.LinkLabel();
            this.ContainterForm.SuspendLayout();
            this.pageView1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainterForm
            // 
            this.ContainterForm.ClientSize = new System.Drawing.Size(486, 374);
            this.ContainterForm.Controls.Add(this.pageView1);
            this.ContainterForm.Controls.Add(this.closeBtn);
            this.ContainterForm.Controls.Add(this.warranty);
            // 
            // closeBtn
            // 
            this.closeBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.closeBtn.ConfirmButtonStyle = true;
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.closeBtn.ForeColor = System.Drawing.Color.White;
            this.closeBtn.Location = new System.Drawing.Point(340, 332);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(136, 32);
            this.closeBtn.TabIndex = 30;
            this.closeBtn.Text = "Ok";
            this.closeBtn.UseVisualStyleBackColor = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // pageView1
            // 
            this.pageView1.BackColor = System.Drawing.Color.White;
            this.pageView1.Controls.Add(this.notice2);
            this.pageView1.Controls.Add(this.CopyMessageBtn);
            this.pageView1.Controls.Add(this.getLic);
            this.pageView1.Controls.Add(this.oktext);
            this.pageView1.Controls.Add(this.regStatus);
            this.pageView1.Controls.Add(this.reg2);
            this.pageView1.Controls.Add(this.supportCodeLbl);
            this.pageView1.Controls.Add(this.label3);
            this.pageView1.Controls.Add(this.label2);
            this.pageView1.Controls.Add(this.reg1);
            this.pageView1.Controls.Add(this.updatebtn);
            this.pageView1.Controls.Add(this.licInfoLabel);
            this.pageView1.CustomButtonText = "";
            this.pageView1.CustomButtonVisible = true;
            this.pageView1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pageView1.FooterVisible = false;
            this.pageView1.LoadingText = "Processing";
            this.pageView1.Location = new System.Drawing.Point(0, 0);
            this.pageView1.Margin = new System.Windows.Forms.Padding(0);
            this.pageView1.Name = "pageView1";
            this.pageView1.ShowLoadingBar = false;
            this.pageView1.Size = new System.Drawing.Size(486, 316);
            this.pageView1.SubHeaderVisible = false;
            this.pageView1.TabIndex = 31;
            this.pageView1.Text = "twPageView1";
            this.pageView1.TitleText = "Registration Details";
            // 
            // notice2
            // 
            this.notice2.AutoSize = true;
            this.notice2.Location = new System.Drawing.Point(112, 294);
            this.notice2.Name = "notice2";
            this.notice2.Size = new System.Drawing.Size(71, 13);
            this.notice2.TabIndex = 19;
            this.notice2.Tag = "";
            this.notice2.Text = "Information";
            this.notice2.Visible = false;
            // 
            // CopyMessageBtn
            // 
            this.CopyMessageBtn.BackColor = System.Drawing.Color.Silver;
            this.CopyMessageBtn.ConfirmButtonStyle = false;
            this.CopyMessageBtn.FlatAppearance.BorderSize = 0;
            this.CopyMessageBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.CopyMessageBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CopyMessageBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.CopyMessageBtn.ForeColor = System.Drawing.Color.Black;
            this.CopyMessageBtn.Image = global::MivaToMain.Properties.Resources.CopyIcon;
            this.CopyMessageBtn.Location = new System.Drawing.Point(340, 109);
            this.CopyMessageBtn.Name = "label4";
            this.CopyMessageBtn.Size = new System.Drawing.Size(36, 32);
            this.CopyMessageBtn.TabIndex = 18;
            this.CopyMessageBtn.Tag = "";
            this.CopyMessageBtn.UseVisualStyleBackColor = false;
            this.CopyMessageBtn.Click += new System.EventHandler(this.CopyMessageBtn_Click);
            // 
            // getLic
            // 
            this.getLic.BackColor = System.Drawing.Color.LightGray;
            this.getLic.Location = new System.Drawing.Point(26, 109);
            this.getLic.Name = "getLic";
            this.getLic.ReadOnly = true;
            this.getLic.Size = new System.Drawing.Size(308, 32);
            this.getLic.Style = twDefaultStyle1;
            this.getLic.TabIndex = 16;
            this.getLic.Tag = "";
            this.getLic.Text = "";
            // 
            // oktext
            // 
            this.oktext.AutoSize = true;
            this.oktext.Location = new System.Drawing.Point(112, 274);
            this.oktext.Name = "oktext";
            this.oktext.Size = new System.Drawing.Size(33, 13);
            this.oktext.TabIndex = 14;
            this.oktext.Tag = "";
            this.oktext.Text = "INV1";
            // 
            // regStatus
            // 
            this.regStatus.AutoSize = true;
            this.regStatus.Location = new System.Drawing.Point(112, 254);
            this.regStatus.Name = "regStatus";
            this.regStatus.Size = new System.Drawing.Size(32, 13);
            this.regStatus.TabIndex = 13;
            this.regStatus.Tag = "";
            this.regStatus.Text = "";
            // 
            // reg2
            // 
            this.reg2.AutoSize = true;
            this.reg2.Location = new System.Drawing.Point(112, 236);
            this.reg2.Name = "reg2";
            this.reg2.Size = new System.Drawing.Size(51, 13);
            this.reg2.TabIndex = 12;
            this.reg2.Tag = "";
            this.reg2.Text = "Product";
            // 
            // supportCodeLbl
            // 
            this.supportCodeLbl.AutoSize = true;
            this.supportCodeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.supportCodeLbl.Location = new System.Drawing.Point(25, 273);
            this.supportCodeLbl.Name = "label1";
            this.supportCodeLbl.Size = new System.Drawing.Size(80, 15);
            this.supportCodeLbl.TabIndex = 11;
            this.supportCodeLbl.Text = "Support Id:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.Location = new System.Drawing.Point(25, 254);
            this.label3.Name = "label2";
            this.label3.Size = new System.Drawing.Size(39, 15);
            this.label3.TabIndex = 10;
            this.label3.Text = "Status:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label2.Location = new System.Drawing.Point(25, 235);
            this.label2.Name = "label3";
            this.label2.Size = new System.Drawing.Size(61, 15);
            this.label2.TabIndex = 9;
            this.label2.Text = "License Expires:";
            // 
            // reg1
            // 
            this.reg1.AutoSize = true;
            this.reg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.reg1.Location = new System.Drawing.Point(25, 205);
            this.reg1.Name = "reg1";
            this.reg1.Size = new System.Drawing.Size(117, 15);
            this.reg1.TabIndex = 8;
            this.reg1.Text = "S220583263940McaF-";
            // 
            // updatebtn
            // 
            this.updatebtn.BackColor = System.Drawing.Color.Silver;
            this.updatebtn.ConfirmButtonStyle = false;
            this.updatebtn.FlatAppearance.BorderSize = 0;
            this.updatebtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.updatebtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.updatebtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.updatebtn.ForeColor = System.Drawing.Color.Black;
            this.updatebtn.Location = new System.Drawing.Point(26, 148);
            this.updatebtn.Name = "updatebtn";
            this.updatebtn.Size = new System.Drawing.Size(132, 32);
            this.updatebtn.TabIndex = 7;
            this.updatebtn.Text = "Update";
            this.updatebtn.UseVisualStyleBackColor = false;
            this.updatebtn.Click += new System.EventHandler(this.openFileBtn_Click);
            // 
            // licInfoLabel
            // 
            this.licInfoLabel.AutoSize = true;
            this.licInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.licInfoLabel.Location = new System.Drawing.Point(25, 90);
            this.licInfoLabel.Name = "linkLabel1";
            this.licInfoLabel.Size = new System.Drawing.Size(78, 15);
            this.licInfoLabel.TabIndex = 5;
            this.licInfoLabel.Text = "License Info:";
            // 
            // warranty
            // 
            this.warranty.AutoSize = true;
            this.warranty.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.warranty.LinkColor = System.Drawing.Color.Black;
            this.warranty.Location = new System.Drawing.Point(20, 341);
            this.warranty.Name = "linkLabel2";
            this.warranty.Size = new System.Drawing.Size(112, 15);
            this.warranty.TabIndex = 2;
            this.warranty.TabStop = true;
            this.warranty.Tag = "";
            this.warranty.Text = "http://Pelsario.ws";
            this.warranty.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebLinkLbl_LinkClicked);
            // 
            // RegistrationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(488, 408);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RegistrationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Registration";
            this.Load += new System.EventHandler(this.RegistrationDialog_Load);
            this.ContainterForm.ResumeLayout(false);
            this.ContainterForm.PerformLayout();
            this.pageView1.ResumeLayout(false);
            this.pageView1.PerformLayout();
            this.ResumeLayout(false);
        }

    }
}
