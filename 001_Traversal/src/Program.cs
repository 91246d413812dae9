using System;
using System.Windows.Forms;
using MivaToNS.Persistence;
using Storage;

namespace MivaToNS
{
    static class Program
    {
        /// <summary>
        /// Opens the capture window (or, in hidden mode, captures one image without it) and gives
        /// the dialog mode the window ended in back to the caller as the exit code. The first
        /// argument may name the tab to open: Camera, XRay or XRayTemplate.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SettingsXmlStore settings = SettingsXmlStore.Create();
            if (settings.GeneralSection.HiddenMode)
            {
                TwainCapture2.CameraCapture.GetInstance().TryCaptureImage();
            }
            else
            {
                DialogSwitch preShow = DialogSwitch.None;
                if (args.Length > 0)
                    Enum.TryParse(args[0], true, out preShow);
                TwainCapture form = new TwainCapture(preShow);
                form.IsContinousMode = settings.GeneralSection.ContinousMode;
                Application.Run(form);
            }

            if (ErrorState.CompleteErr != null)
                SessionStore.GetInstance().LogMessage("Error : " + ErrorState.CompleteErr);
            return (int)ErrorState.DialogMode;
        }
    }
}
