using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Data;
using DocumentManagement;
using ImageTransformViews;
using IntraOralCapture;

namespace MivaToMain.Tabs.XRayExam
{
    /// <summary>
    /// 'Existing Exam' tab: while shown, the sensor is armed and each X-ray image it delivers is
    /// added to the image list.
    /// </summary>
    public class XRayControl : UserControl
    {
        public TwFlatButton ImportAllButton { get; set; }

        private readonly ImageTransformPageView pageView;
        // Kept referenced for as long as the bridge may call it.
        private readonly SensorBridge.ImageReceivedCallback imageReceived;

        public XRayControl()
        {
            pageView = new ImageTransformPageView { Dock = DockStyle.Fill, DocumentManager = DocumentManager2.Instance(), EnableImageTransformMenu = true };
            Controls.Add(pageView);
            imageReceived = OnImageReceived;
            VisibleChanged += (s, e) => { if (Visible) ArmSensor(); };
        }

        private void ArmSensor()
        {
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
            BeginInvoke(new Action(() => pageView.AddImage(new Bitmap(new MemoryStream(data)))));
        }

        public void CancelSensor()
        {
            SensorBridge.CancelCapture();
        }

        public List<StorageItem> GetCapturedImages()
        {
            return pageView.GetAllImages();
        }

        public void ClearCapturedImages()
        {
            pageView.DeleteAll();
        }
    }
}
