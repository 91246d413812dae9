using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Data;
using DocumentManagement;
using ImageTransformViews;

namespace MivaToMain.Tabs.XRayExam
{
    /// <summary>
    /// 'Existing Exam' tab: while shown, the sensor is armed and each X-ray image it delivers is
    /// added to the image list.
    /// </summary>
    public class XRayControl : SensorTab
    {
        private readonly ImageTransformPageView pageView;

        public XRayControl()
        {
            pageView = new ImageTransformPageView { Dock = DockStyle.Fill, DocumentManager = DocumentManager.Instance(), EnableImageTransformMenu = true };
            Controls.Add(pageView);
        }

        protected override void AddCapture(Bitmap image)
        {
            pageView.AddImage(image);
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
