namespace MivaToMain.Measurement
{
  partial class CalibrateDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      BelreTo.Styles.TwDefaultStyle twDefaultStyle1 = new BelreTo.Styles.TwDefaultStyle();
      BelreTo.Styles.TwDefaultStyle twDefaultStyle2 = new BelreTo.Styles.TwDefaultStyle();
      this.armedButton = new BelreTo.Controls.TwButton();
      this.cancelButton = new BelreTo.Controls.TwButton();
      this.reportedTextBox = new BelreTo.Controls.TwTextBox();
      this.calibratedTextBox = new BelreTo.Controls.TwTextBox();
      this.calibratedLabel = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // ContainterForm
      // 
      this.ContainterForm.Size = new System.Drawing.Size(318, 151);
      // 
      // armedButton
      // 
      this.armedButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
      this.armedButton.ConfirmButtonStyle = true;
      this.armedButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
      this.armedButton.FlatAppearance.BorderSize = 0;
      this.armedButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
      this.armedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.armedButton.Font = new System.Drawing.Font("Segoe UI Semilight", 9F);
      this.armedButton.ForeColor = System.Drawing.Color.White;
      this.armedButton.Location = new System.Drawing.Point(115, 132);
      this.armedButton.Name = "armedButton";
      this.armedButton.Size = new System.Drawing.Size(85, 32);
      this.armedButton.TabIndex = 5;
      this.armedButton.Text = "OK";
      this.armedButton.UseVisualStyleBackColor = false;
      this.armedButton.Click += new System.EventHandler(this.armedButton_Click);
      // 
      // cancelButton
      // 
      this.cancelButton.BackColor = System.Drawing.Color.Silver;
      this.cancelButton.ConfirmButtonStyle = false;
      this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
      this.cancelButton.FlatAppearance.BorderSize = 0;
      this.cancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
      this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.cancelButton.Font = new System.Drawing.Font("Segoe UI Semilight", 9F);
      this.cancelButton.ForeColor = System.Drawing.Color.Black;
      this.cancelButton.Location = new System.Drawing.Point(207, 132);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(85, 32);
      this.cancelButton.TabIndex = 4;
      this.cancelButton.Text = "Close";
      this.cancelButton.UseVisualStyleBackColor = false;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      // 
      // reportedTextBox
      // 
      this.reportedTextBox.BackColor = System.Drawing.Color.White;
      this.reportedTextBox.Enabled = false;
      this.reportedTextBox.Font = new System.Drawing.Font("Segoe UI Semilight", 8F);
      this.reportedTextBox.Location = new System.Drawing.Point(26, 78);
      this.reportedTextBox.Name = "reportedTextBox";
      this.reportedTextBox.ReadOnly = false;
      this.reportedTextBox.Size = new System.Drawing.Size(130, 32);
      this.reportedTextBox.Style = twDefaultStyle1;
      this.reportedTextBox.TabIndex = 6;
      this.reportedTextBox.Text = "";
      // 
      // calibratedTextBox
      // 
      this.calibratedTextBox.BackColor = System.Drawing.Color.White;
      this.calibratedTextBox.Font = new System.Drawing.Font("Segoe UI Semilight", 8F);
      this.calibratedTextBox.Location = new System.Drawing.Point(162, 78);
      this.calibratedTextBox.Name = "calibratedTextBox";
      this.calibratedTextBox.ReadOnly = false;
      this.calibratedTextBox.Size = new System.Drawing.Size(130, 32);
      this.calibratedTextBox.Style = twDefaultStyle2;
      this.calibratedTextBox.TabIndex = 8;
      this.calibratedTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.calibratedTextBox_KeyPress);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(26, 57);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(94, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "";
      // 
      // calibratedLabel
      // 
      this.calibratedLabel.AutoSize = true;
      this.calibratedLabel.Location = new System.Drawing.Point(162, 57);
      this.calibratedLabel.Name = "calibratedLabel";
      this.calibratedLabel.Size = new System.Drawing.Size(80, 13);
      this.calibratedLabel.TabIndex = 7;
      this.calibratedLabel.Text = "";
      // 
      // CalibrateDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(320, 185);
      this.Controls.Add(this.calibratedTextBox);
      this.Controls.Add(this.calibratedLabel);
      this.Controls.Add(this.reportedTextBox);
      this.Controls.Add(this.armedButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "CalibrateDialog";
      this.ShowIcon = false;
      this.Text = "";
      this.Load += new System.EventHandler(this.CalibrateDialog_Load);
      this.Controls.SetChildIndex(this.ContainterForm, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.cancelButton, 0);
      this.Controls.SetChildIndex(this.armedButton, 0);
      this.Controls.SetChildIndex(this.reportedTextBox, 0);
      this.Controls.SetChildIndex(this.calibratedLabel, 0);
      this.Controls.SetChildIndex(this.calibratedTextBox, 0);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private BelreTo.Controls.TwButton armedButton;
    private BelreTo.Controls.TwButton cancelButton;
    private BelreTo.Controls.TwTextBox reportedTextBox;
    private BelreTo.Controls.TwTextBox calibratedTextBox;
    private System.Windows.Forms.Label calibratedLabel;
    private System.Windows.Forms.Label label1;
  }
}
