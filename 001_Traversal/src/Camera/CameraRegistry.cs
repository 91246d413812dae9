using System.Windows.Forms;

namespace Camera
{
    static class CameraRegistry
    {
        private static DirectShowCameraManager directShowManager;
        private static CameraCapture cameraCapture;
        private static Control cameraControl;

        /// <summary>
        /// Hands out one shared manager per type, so callers of the same type share camera state
        /// and event subscribers.
        /// </summary>
        public static IImageSource GetCameraManager(MivaToMain.Camera.CameraManagerType camManagerType, Control control)
        {
            // Before Windows 8 the requested type is overridden and DirectShow is always used.
            if (!MivaTo.Helper.IsWindows8OrLater())
                camManagerType = MivaToMain.Camera.CameraManagerType.DirectShow;

            if (camManagerType == MivaToMain.Camera.CameraManagerType.DirectShow)
            {
                if (directShowManager == null)
                    directShowManager = new DirectShowCameraManager();
                return directShowManager;
            }

            if (camManagerType == MivaToMain.Camera.CameraManagerType.DirectX)
            {
                // The control is cast to DxCameraControl, so passing any other control type throws
                // an InvalidCastException. A different control gets a new manager over it.
                if (cameraCapture == null || control != cameraControl)
                {
                    cameraControl = control;
                    cameraCapture = new CameraCapture((TwCameraLib.DxCameraControl)control);
                }
                return cameraCapture;
            }

            // Unknown manager types give null, so callers must check the result.
            return null;
        }
    }
}
