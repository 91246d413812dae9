using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Data;
using ExamComponents;
using ExamLayout;
using IntraOralCapture;

namespace MivaToMain.Tabs.XRayExam
{
    /// <summary>
    /// 'Exam Template' tab: the chosen template's layout; each image the sensor delivers fills the
    /// next free slot.
    /// </summary>
    public class XRayMountControl : UserControl
    {
        public TwFlatButton ImportAllButton { get; set; }

        internal readonly ComboBox templateBox;
        internal readonly ExamPreview preview;
        // Kept referenced for as long as the bridge may call it.
        private readonly SensorBridge.ImageReceivedCallback imageReceived;

        public XRayMountControl()
        {
            preview = new ExamPreview { Dock = DockStyle.Fill };
            templateBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(preview);
            Controls.Add(templateBox);
            if (Directory.Exists(TemplateFolder))
                foreach (string file in Directory.GetFiles(TemplateFolder, "*.xml"))
                    templateBox.Items.Add(Path.GetFileName(file));
            templateBox.SelectedIndexChanged += (s, e) => LoadTemplate();
            imageReceived = OnImageReceived;
            VisibleChanged += (s, e) => { if (Visible) ArmSensor(); };
        }

        private static string TemplateFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates"); }
        }

        private void LoadTemplate()
        {
            preview.LoadPages(ExamDefinition.LoadFromXml(Path.Combine(TemplateFolder, (string)templateBox.SelectedItem)));
        }

        /// <summary>
        /// Empties every slot: the chosen template's layout is drawn anew.
        /// </summary>
        public void ClearCapturedImages()
        {
            if (templateBox.SelectedItem != null)
                LoadTemplate();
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
            BeginInvoke(new Action(() => preview.ApplyImageToPages(new Bitmap(new MemoryStream(data)))));
        }

        public void CancelSensor()
        {
            SensorBridge.CancelCapture();
        }

        public List<StorageItem> GetImagesToImport()
        {
            return preview.CollectStorageItems();
        }
    }
}
