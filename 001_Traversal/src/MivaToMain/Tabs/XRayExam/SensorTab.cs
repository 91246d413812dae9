using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Controls;
using IntraOralCapture;

namespace MivaToMain.Tabs.XRayExam
{
    /// <summary>
    /// An X-ray tab: while it is shown the sensor is armed, and each image the sensor delivers is
    /// handed to the tab on its UI thread. The tab shown last holds the one sensor.
    /// </summary>
    public abstract class SensorTab : UserControl
    {
        public TwFlatButton ImportAllButton { get; set; }

        // The tab whose capture is armed: only it may cancel the shared sensor.
        private static SensorTab armedTab;

        // Kept referenced for as long as the bridge may call it.
        private readonly SensorBridge.ImageReceivedCallback imageReceived;

        protected SensorTab()
        {
            imageReceived = OnImageReceived;
            VisibleChanged += (s, e) => { if (Visible) ArmSensor(); };
        }

        protected abstract void AddCapture(Bitmap image);

        private void ArmSensor()
        {
            armedTab = this;
            SensorBridge.SetImageReceivedCallback(imageReceived);
            SensorBridge.Instance().BeginCapture(0, 0, Handle);
        }

        private void OnImageReceived(IntPtr imageBuffer, int imageSize)
        {
            // An image that arrives after the tab's window is gone has nowhere to go.
            if (!IsHandleCreated)
                return;
            byte[] data = new byte[imageSize];
            Marshal.Copy(imageBuffer, data, 0, imageSize);
            BeginInvoke(new Action(() =>
            {
                AddCapture(new Bitmap(new MemoryStream(data)));
                if (ImportAllButton != null)
                    ImportAllButton.Enabled = true;
            }));
        }

        public void CancelSensor()
        {
            if (armedTab != this)
                return;
            armedTab = null;
            SensorBridge.CancelCapture();
        }
    }
}
