/*
 * Shows a distance reported in some unit next to an editable box for the true distance, and on OK
 * stores true divided by reported in CalibrationRatio before closing with DialogResult.OK. Callers
 * set ReportedDistance and Unit before showing the dialog, because Load reads both to fill the
 * labels and the disabled box.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using MivaToMain.Licensing;
using Units;

namespace MivaToMain.Measurement
{
  public partial class CalibrateDialog : BelreTo.Forms.TwForm
  {
    public float ReportedDistance { get; set; }
    /// <summary>
    /// Written only when OK succeeds, so it is meaningful only when the dialog returns
    /// DialogResult.OK.
    /// </summary>
    public float CalibrationRatio { get; set; }
    public MeasureUnit Unit { get; set; }

    public CalibrateDialog() : base()
    {
      InitializeComponent();
      SetTwStyle(new f.ColorScheme());
    }

    private void armedButton_Click(object sender, EventArgs e)
    {
      float value;
      // Invariant-culture parse first so "1.5" works under any locale; if that fails, commas
      // become dots and the invariant culture is tried again, so "1,5" is 1.5 too.
      if (!float.TryParse(calibratedTextBox.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value) &&
          !float.TryParse(calibratedTextBox.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
      {
        // The dialog stays open after this message so the value can be corrected, and the button
        // pressed in the message box is not read.
        BelreTo.Forms.TwMessageBox.Show(LocRm.GetString("InvalidCalibrateValue"), LocRm.GetString("App_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        return;
      }
      // Typing 10 against a reported 4 gives 2.5; a ReportedDistance of 0 gives an infinite or NaN
      // float, not an exception.
      CalibrationRatio = value/ReportedDistance;
      DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void CalibrateDialog_Load(object sender, EventArgs e)
    {
      label1.Text = label1.Text + " " + UnitLabelProvider.GetUnitLabel(Unit) + " via Reporter";
      calibratedLabel.Text = calibratedLabel.Text + " " + UnitLabelProvider.GetUnitLabel(Unit);
      reportedTextBox.Text = ReportedDistance.ToString();
      // ToString uses the current culture, so a decimal comma is shown as a dot.
      reportedTextBox.Text = reportedTextBox.Text.Replace(",", ".");
    }

    /// <summary>
    /// Only digits, Backspace and a first '.' reach the box; a second dot is dropped because the
    /// text already holds one.
    /// </summary>
    private void calibratedTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
      switch (e.KeyChar)
      {
        case (char)(Keys.Up):
        case (char)(Keys.Down):
        case (char)(Keys.Tab):
        case (char)(Keys.Left):
        case (char)(Keys.Right):
          e.Handled = true;
          break;
        case '.':
          if (sender as TextBox != null && ((TextBox)sender).Text.IndexOf(e.KeyChar) != -1)
            e.Handled = true;
          break;
        default:
          if (e.KeyChar >= '0' && e.KeyChar <= '9')
            break;
          if (e.KeyChar == (char)(Keys.Back))
            break;
          e.Handled = true;
          break;
      }
    }
  }
}
