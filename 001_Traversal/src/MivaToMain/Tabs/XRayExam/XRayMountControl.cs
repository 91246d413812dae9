using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BelreTo.Data;
using ExamComponents;
using ExamLayout;

namespace MivaToMain.Tabs.XRayExam
{
    /// <summary>
    /// 'Exam Template' tab: the chosen template's layout; each image the sensor delivers fills the
    /// next free slot.
    /// </summary>
    public class XRayMountControl : SensorTab
    {
        internal readonly ComboBox templateBox;
        internal readonly ExamPreview preview;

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
            if (templateBox.Items.Count > 0)
                templateBox.SelectedIndex = 0;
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

        protected override void AddCapture(Bitmap image)
        {
            preview.ApplyImageToPages(image);
        }

        public List<StorageItem> GetImagesToImport()
        {
            return preview.CollectStorageItems();
        }
    }
}
