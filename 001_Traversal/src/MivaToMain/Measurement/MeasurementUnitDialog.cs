/*
 * Dialog that edits one integer, PixelSize, through a numeric input box. The caller sets PixelSize
 * before showing the form, and Load copies it into the box. OK copies the box value back and sets
 * DialogResult.OK. Cancel closes without touching PixelSize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;

namespace MivaToMain.Measurement
{
    public class MeasurementUnitDialog : TwForm
    {
        private int m_PixelSize;
        private IContainer components;
        private Label stringLabel1;
        private TwButton _BtnCancel;
        private TwButton _BtnOk;
        private TwNumInputBoxNew _TextPercentage;

        public int PixelSize
        {
            get
            {
                return this.m_PixelSize;
            }
            set
            {
                this.m_PixelSize = value;
            }
        }

        public MeasurementUnitDialog()
        {
            this.InitializeComponent();
            this.SetTwStyle(new f.ColorScheme());
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // The decimal-to-int cast truncates toward zero, so 18.7 becomes 18.
            this.PixelSize = (int)this._TextPercentage.Value;
            base.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // PixelSize keeps its prior value here. A modal form closed this way reports
            // DialogResult.Cancel.
            this.Close();
        }

        private void MeasurementUnitDialog_Load(object sender, EventArgs e)
        {
            // Runs after InitializeComponent has put 18 in the box, so it overwrites that default.
            // If the caller never set PixelSize, the box shows 0.
            this._TextPercentage.Value = this.PixelSize;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.stringLabel1 = new Label();
            this._BtnCancel = new TwButton();
            this._BtnOk = new TwButton();
            this._TextPercentage = new TwNumInputBoxNew();
            ((ISupportInitialize)this._TextPercentage).BeginInit();
            this.SuspendLayout();
            this.ContainterForm.Size = new Size(323, 133);
            this.stringLabel1.AutoSize = true;
            this.stringLabel1.Location = new Point(26, 49);
            this.stringLabel1.Name = "stringLabel1";
            this.stringLabel1.Size = new Size(205, 13);
            this.stringLabel1.TabIndex = 2;
            this.stringLabel1.Text = "픽셀단위를 선택해 주세요.";
            this._BtnCancel.BackColor = Color.Silver;
            this._BtnCancel.ConfirmButtonStyle = false;
            this._BtnCancel.FlatAppearance.BorderColor = Color.Silver;
            this._BtnCancel.FlatAppearance.BorderSize = 0;
            this._BtnCancel.FlatAppearance.MouseOverBackColor = Color.Silver;
            this._BtnCancel.FlatStyle = FlatStyle.Flat;
            this._BtnCancel.Font = new Font(w.ResourceStrings.bfv(19172), 9f);
            this._BtnCancel.ForeColor = Color.Black;
            this._BtnCancel.Location = new Point(209, 121);
            this._BtnCancel.Name = "_BtnCancel";
            this._BtnCancel.Size = new Size(86, 32);
            this._BtnCancel.TabIndex = 4;
            this._BtnCancel.Text = "취소";
            this._BtnCancel.UseVisualStyleBackColor = false;
            this._BtnCancel.Click += new EventHandler(this.BtnCancel_Click);
            this._BtnOk.BackColor = Color.FromArgb(0, 120, 215);
            this._BtnOk.ConfirmButtonStyle = true;
            this._BtnOk.FlatAppearance.BorderColor = Color.FromArgb(0, 120, 215);
            this._BtnOk.FlatAppearance.BorderSize = 0;
            this._BtnOk.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            this._BtnOk.FlatStyle = FlatStyle.Flat;
            this._BtnOk.Font = new Font(w.ResourceStrings.bfv(19172), 9f);
            this._BtnOk.ForeColor = Color.White;
            this._BtnOk.Location = new Point(117, 121);
            this._BtnOk.Name = "_BtnOk";
            this._BtnOk.Size = new Size(86, 32);
            this._BtnOk.TabIndex = 5;
            this._BtnOk.Text = "확인";
            this._BtnOk.UseVisualStyleBackColor = false;
            this._BtnOk.Click += new EventHandler(this.BtnOk_Click);
            this._TextPercentage.Location = new Point(29, 72);
            this._TextPercentage.Name = "_TextPercentage";
            this._TextPercentage.Size = new Size(266, 32);
            this._TextPercentage.TabIndex = 6;
            this._TextPercentage.Value = new decimal(new int[] { 18, 0, 0, 0 });
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(325, 167);
            this.Controls.Add(this._TextPercentage);
            this.Controls.Add(this._BtnOk);
            this.Controls.Add(this._BtnCancel);
            this.Controls.Add(this.stringLabel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "MeasurementUnitDialog";
            this.ShowIcon = false;
            this.Text = "측정단위";
            this.Load += new EventHandler(this.MeasurementUnitDialog_Load);
            this.Controls.SetChildIndex(this.ContainterForm, 0);
            this.Controls.SetChildIndex(this.stringLabel1, 0);
            this.Controls.SetChildIndex(this._BtnCancel, 0);
            this.Controls.SetChildIndex(this._BtnOk, 0);
            this.Controls.SetChildIndex(this._TextPercentage, 0);
            ((ISupportInitialize)this._TextPercentage).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
