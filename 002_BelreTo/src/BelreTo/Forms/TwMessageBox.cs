using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Properties;

namespace BelreTo.Forms
{
    /// <summary>
    /// Message box in the TALBEVAN look: the text beside the icon, one button per answer.
    /// </summary>
    public class TwMessageBox : TwForm
    {
        private TwMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = caption;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 180);

            PictureBox iconBox = new PictureBox();
            iconBox.Image = GetIcon(icon);
            iconBox.SizeMode = PictureBoxSizeMode.Zoom;
            iconBox.Bounds = new Rectangle(16, 20, 48, 48);

            Label textLabel = new Label();
            textLabel.Text = text;
            textLabel.Bounds = new Rectangle(iconBox.Image == null ? 16 : 76, 20, 328, 80);

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 44;
            foreach (DialogResult result in GetResults(buttons))
            {
                TwButton button = new TwButton();
                button.Text = result.ToString();
                button.DialogResult = result;
                button.Size = new Size(90, 30);
                buttonPanel.Controls.Add(button);
                // The first button of the set is the one Enter presses.
                if (AcceptButton == null)
                    AcceptButton = button;
                CancelButton = button;
            }

            ContainterForm.Controls.Add(iconBox);
            ContainterForm.Controls.Add(textLabel);
            ContainterForm.Controls.Add(buttonPanel);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (TwMessageBox box = new TwMessageBox(text, caption, buttons, icon))
            {
                return box.ShowDialog();
            }
        }

        private static Image GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return TALBEVANResources.MessageBoxErrorIcon;
                case MessageBoxIcon.Warning:
                    return TALBEVANResources.MessageBoxWarningIcon;
                case MessageBoxIcon.Information:
                case MessageBoxIcon.Question:
                    return TALBEVANResources.MessageBoxInfoIcon;
                default:
                    return null;
            }
        }

        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }
    }
}
