/*
 * Shows licence details in a fixed-size modal form and lets the user import a licence file. On
 * load, the form fills the read-only Machine ID field and the title. If the licence is active, it
 * lists the licence entries; otherwise the heading shows the licence status text. The Register
 * button opens a file picker and points the licence service at the chosen file, then decodes it.
 * On success it copies the file next to the executable and closes; on failure, message boxes
 * report the problem.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TwainCapture
{
	/// <summary>
	/// Dialog that shows the licence information and lets the user register a licence file.
	/// </summary>
	public partial class RegisterDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Label m_labInfoAbout;
		private System.Windows.Forms.Button m_butOk;
		private System.Windows.Forms.ListView m_lstInfo;
		private System.Windows.Forms.Label m_labDetails;
		private System.Windows.Forms.Button m_butRegister;
		private System.Windows.Forms.Label m_labNo;
		private System.Windows.Forms.TextBox m_edtNo;
		private System.Windows.Forms.ColumnHeader m_colName;
		private System.Windows.Forms.ColumnHeader m_colValue;

		public RegisterDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The label exists only after InitializeComponent has run. Both branches of
		/// RegisterDialog_Load overwrite this heading when the form loads.
		/// </summary>
		public RegisterDialog(string message) : this()
		{
			m_labInfoAbout.Text = message;
		}
		
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Used to display a modal dialog.
        /// </summary>
        /// <param name="message">The message The dialog should display.</param>
		public static void ShowMessage(string message)
		{
			// ShowDialog blocks the caller until the user closes the form with OK, a successful
			// registration or the window frame.
			RegisterDialog dialog = new RegisterDialog(message);
			dialog.ShowDialog();
		}

        /// <summary>
        /// Used to initialize the controls on the dialog.
        /// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterDialog));
			this.m_labInfoAbout = new System.Windows.Forms.Label();
			this.m_butOk = new System.Windows.Forms.Button();
			this.m_lstInfo = new System.Windows.Forms.ListView();
			this.m_colName = new System.Windows.Forms.ColumnHeader();
			this.m_colValue = new System.Windows.Forms.ColumnHeader();
			this.m_labDetails = new System.Windows.Forms.Label();
			this.m_butRegister = new System.Windows.Forms.Button();
			this.m_labNo = new System.Windows.Forms.Label();
			this.m_edtNo = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// m_labInfoAbout
			//
			this.m_labInfoAbout.BackColor = System.Drawing.Color.Transparent;
			this.m_labInfoAbout.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.m_labInfoAbout.Location = new System.Drawing.Point(10, 9);
			this.m_labInfoAbout.Name = "m_labInfoAbout";
			this.m_labInfoAbout.Size = new System.Drawing.Size(594, 48);
			this.m_labInfoAbout.TabIndex = 1;
			//
			// m_butOk
			//
			this.m_butOk.BackColor = System.Drawing.SystemColors.Control;
			this.m_butOk.Location = new System.Drawing.Point(497, 223);
			this.m_butOk.Name = "m_butOk";
			this.m_butOk.Size = new System.Drawing.Size(80, 23);
			this.m_butOk.TabIndex = 2;
			this.m_butOk.Text = "OK";
			this.m_butOk.UseVisualStyleBackColor = false;
			this.m_butOk.Click += new System.EventHandler(this.m_butOk_Click);
			//
			// m_lstInfo
			//
			this.m_lstInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.m_colName,
																						 this.m_colValue});
			this.m_lstInfo.Location = new System.Drawing.Point(107, 124);
			this.m_lstInfo.Name = "m_lstInfo";
			this.m_lstInfo.Size = new System.Drawing.Size(484, 93);
			this.m_lstInfo.TabIndex = 21;
			this.m_lstInfo.UseCompatibleStateImageBehavior = false;
			this.m_lstInfo.View = System.Windows.Forms.View.Details;
			//
			// m_colName
			//
			this.m_colName.Text = "Name";
			this.m_colName.Width = 240;
			//
			// m_colValue
			//
			this.m_colValue.Text = "Value";
			this.m_colValue.Width = 240;
			//
			// m_labDetails
			//
			this.m_labDetails.AutoSize = true;
			this.m_labDetails.Location = new System.Drawing.Point(26, 123);
			this.m_labDetails.Name = "m_labDetails";
			this.m_labDetails.Size = new System.Drawing.Size(47, 13);
			this.m_labDetails.TabIndex = 20;
			this.m_labDetails.Text = "Details:";
			//
			// m_butRegister
			//
			this.m_butRegister.Location = new System.Drawing.Point(107, 94);
			this.m_butRegister.Name = "m_butRegister";
			this.m_butRegister.Size = new System.Drawing.Size(112, 23);
			this.m_butRegister.TabIndex = 19;
			this.m_butRegister.Text = "Register...";
			this.m_butRegister.UseVisualStyleBackColor = true;
			this.m_butRegister.Click += new System.EventHandler(this.m_butRegister_Click);
			//
			// m_labNo
			//
			this.m_labNo.AutoSize = true;
			this.m_labNo.Location = new System.Drawing.Point(21, 69);
			this.m_labNo.Name = "m_labNo";
			this.m_labNo.Size = new System.Drawing.Size(70, 13);
			this.m_labNo.TabIndex = 18;
			this.m_labNo.Text = "Machine ID:";
			//
			// m_edtNo
			//
			this.m_edtNo.Location = new System.Drawing.Point(107, 69);
			this.m_edtNo.Name = "m_edtNo";
			this.m_edtNo.ReadOnly = true;
			this.m_edtNo.Size = new System.Drawing.Size(339, 20);
			this.m_edtNo.TabIndex = 17;
			//
			// RegisterDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(607, 262);
			this.Controls.Add(this.m_lstInfo);
			this.Controls.Add(this.m_labDetails);
			this.Controls.Add(this.m_butRegister);
			this.Controls.Add(this.m_labNo);
			this.Controls.Add(this.m_edtNo);
			this.Controls.Add(this.m_butOk);
			this.Controls.Add(this.m_labInfoAbout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SnapScan key registration";
			this.Load += new System.EventHandler(this.RegisterDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Method is executed when the user clicks on the ok button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void m_butOk_Click(object sender, EventArgs e)
		{
			this.Close();
		}

        /// <summary>
        /// Populates the list with the licence information.
        /// </summary>
		private void FillInfo()
		{
			int index;
			string strName, strValue;

			// Clearing first lets this run again after registration without duplicating rows.
			m_lstInfo.Items.Clear();
			m_labInfoAbout.Text = "Licence information";
			// The collection is walked by position, so GetKey and GetByIndex at the same index
			// give a matching name and value. For keys "Owner", "InfoHash" and "Expiry", only two
			// rows are added, because names containing "InfoHash" are skipped.
			for(index = 0; index < App.Licensing.LicenseService.GetInstance().GetLicenses().Count; index++)
			{
				strName = App.Licensing.LicenseService.GetInstance().GetLicenses().GetKey(index).ToString();
				if (strName.Contains("InfoHash"))
					continue;
				strValue = App.Licensing.LicenseService.GetInstance().GetLicenses().GetByIndex(index).ToString();
				m_lstInfo.Items.Add(new ListViewItem(new string[]{strName, strValue}));
			}
		}

        /// <summary>
        /// Method is executed when the dialog is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void RegisterDialog_Load(object sender, System.EventArgs e)
		{
            m_edtNo.Text = App.Licensing.VersionStringBuilder.Build(true, true, true, true, true, true) + " - " + Application.ProductVersion.Replace(".", "");
			this.Text = Application.ProductName + " registration information";
            // The licence details and the register button are only shown for an active licence;
            // otherwise the heading shows the licence status instead.
            if (App.Licensing.LicenseService.GetInstance().IsActive())
            {
                FillInfo();
                if (!App.Licensing.LicenseService.GetInstance().IsRegistered())
                {
                    m_butRegister.Show();
                }
            }
            else
            {
                m_labInfoAbout.Text = App.Licensing2.LicenseStatus.GetLicenseStatusText();
            }
		}

        /// <summary>
        /// Method is executed when the user clicks on the register button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_butRegister_Click(object sender, System.EventArgs e)
		{
			try
			{
				OpenFileDialog fileDialog;
				string strDir;
				App.Licensing.ImportResult eResult;

				// Directory of the running executable, which is where an accepted licence file is
				// copied.
				strDir = Path.GetDirectoryName(Application.ExecutablePath);
				fileDialog = new OpenFileDialog();
				fileDialog.Filter = string.Format("{0} licence file (*.lic)|*.lic", Application.ProductName);
				if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The key path must be set before DecodeLicenseFile, which reads the licence
					// from that path.
					App.Licensing.LicenseService.SetKeyPath(fileDialog.FileName);
					// Either a successful import or an active licence after loading counts as
					// success, so the file is accepted even if the result alone is not Success.
					eResult = App.Licensing.LicenseService.GetInstance().DecodeLicenseFile();
					if (eResult == App.Licensing.ImportResult.Success
						|| App.Licensing.LicenseService.GetInstance().IsActive())
					{
						// The copy overwrites any existing file. For a product named "Snap", it is
						// written as "<exe dir>\Snap.lic".
						File.Copy(fileDialog.FileName, strDir + string.Format("\\{0}.lic", Application.ProductName), true);
						MessageBox.Show(string.Format("Key OK! You need to restart the sample for the key to take effect", Application.ProductName));
						FillInfo();
						this.Close();
					}
					else
					{
						// Reached only when decoding did not return Success and the licence is
						// still inactive; each import result maps to its own message, and anything
						// else falls to the generic one.
						switch(eResult)
						{
							case App.Licensing.ImportResult.NotFound:
								MessageBox.Show(string.Format("Read only"));
								break;
							case App.Licensing.ImportResult.BadKey:
								MessageBox.Show("Not a valid key file");
								break;
							case App.Licensing.ImportResult.WrongProduct:
								MessageBox.Show("Key file is for another product");
								break;
							default:
								MessageBox.Show("Invalid key file");
								break;
						}
					}
				}
			}
			catch(Exception e1)
			{
				// Any exception from the file picker, decoding or copying is shown as its message,
				// and the dialog stays open.
				MessageBox.Show(e1.Message);
			}
		}
	}
}
