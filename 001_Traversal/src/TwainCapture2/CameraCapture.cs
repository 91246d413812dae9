/*
 * Takes one picture from a camera and passes it to document storage. TryCaptureImage drives the
 * work: SelectCamera picks a camera manager, device, resolution and format from the saved
 * settings, and PrepareCapture hooks HandleImage to the camera's image events and applies those
 * choices. A polling loop then waits on imageReady, which HandleImage signals once it keeps a
 * frame. After that, ReleaseCamera unhooks the events and SaveCapturedImage stores the image bytes
 * and imports them. All of this shares state through the fields of one singleton instance.
 */
namespace TwainCapture2 {
    using Camera;
    using DocumentManagement;
    using Storage;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using TwCameraLib;
    using BelreTo.Data;
    using BelreTo.Utils;
    using MivaToMain.Camera;
    using MivaToNS;
    using MivaToNS.Persistence;
    using w;

    internal class CameraCapture {
        /// <summary>
        /// The single shared instance, so the selected camera and the frame count carry over from
        /// one capture to the next.
        /// </summary>
        private static readonly CameraCapture instance = new CameraCapture();
        private Image capturedImage;
        /// <summary>
        /// Counts the frames received since the last kept frame; HandleImage skips the first two.
        /// </summary>
        private int frameCount;
        private ManualResetEvent imageReady = new ManualResetEvent(false);
        private string cameraName;
        private string resolution;
        private string secondaryResolution;
        private IImageSource camera;

        public static CameraCapture GetInstance() {
            return instance;
        }

        private void SelectCamera() {
            // If this check fails, camera keeps its old value, which is null on a first call, and
            // PrepareCapture then throws into TryCaptureImage's catch.
            if (!ResourceStrings.bfu(184)) {
                return;
            }

            SettingsXmlStore settings = SettingsXmlStore.Create();
            if (settings.CameraSection.UseHardwareAcceleration) {
                camera = CameraRegistry.GetCameraManager(CameraManagerType.DirectX, new DxCameraControl());
            } else {
                camera = CameraRegistry.GetCameraManager(CameraManagerType.DirectShow, null);
            }

            List<string> cameraNames = new List<string>(camera.GetDevices());
            // Values left from an earlier call may belong to a camera that is gone.
            cameraName = null;
            secondaryResolution = null;
            // Device order is the remembered camera if it is still listed, then the default
            // camera, then the first listed device.
            if (settings.CameraSection.RememberLastUsedCamera && cameraNames.Contains(settings.CameraSection.LastUsedCamera)) {
                cameraName = settings.CameraSection.LastUsedCamera;
            } else if (cameraNames.Contains(settings.CameraSection.DefaultCamera)) {
                cameraName = settings.CameraSection.DefaultCamera;
            }
            if (cameraName == null && cameraNames.Count > 0) {
                cameraName = cameraNames[0];
            }

            List<string> sources = new List<string>(camera.GetSources(cameraName));
            if (settings.CameraSection.RememberLastUsedResolution && sources.Contains(settings.CameraSection.LastUsedResolution)) {
                resolution = settings.CameraSection.LastUsedResolution;
            } else if (sources.Contains(settings.CameraSection.DefaultResolution)) {
                resolution = settings.CameraSection.DefaultResolution;
            } else {
                // If the source list is empty this throws, and TryCaptureImage turns that into a
                // false result.
                resolution = sources[0];
            }

            List<string> formats = new List<string>(camera.GetFormats(cameraName));
            // The format list is matched against the DefaultResolution setting, and
            // secondaryResolution stays null when no formats are listed.
            if (formats.Contains(settings.CameraSection.DefaultResolution)) {
                secondaryResolution = settings.CameraSection.DefaultResolution;
            } else if (formats.Count > 0) {
                secondaryResolution = formats[0];
            }
        }

        private void ReleaseCamera() {
            camera.StopCapture();
            // Removal works with new delegate instances because delegates compare equal by target
            // and method.
            camera.OnImageReceived -= new EventHandler<MivaToNS.ImageEventArgs>(HandleImage);
            camera.OnStillImageCaptured -= new EventHandler<MivaToNS.ImageEventArgs>(HandleImage);
        }

        private void PrepareCapture() {
            // Reset before subscribing, so a signal left over from an earlier capture cannot end
            // the next wait at once.
            imageReady.Reset();
            camera.OnImageReceived += new EventHandler<MivaToNS.ImageEventArgs>(HandleImage);
            camera.OnStillImageCaptured += new EventHandler<MivaToNS.ImageEventArgs>(HandleImage);
            camera.ApplySettings(cameraName, resolution, secondaryResolution);
        }

        private void HandleImage(object sender, ImageEventArgs e) {
            // Frame one sees count 0 and frame two sees count 1, so both are skipped; frame three
            // is kept and the count goes 0 then 1. Later frames are ignored until
            // SaveCapturedImage clears capturedImage.
            if (capturedImage == null && frameCount > 1) {
                capturedImage = e.Data;
                imageReady.Set();
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(23444));
                frameCount = 0;
            }
            frameCount++;
        }

        internal bool TryCaptureImage() {
            try {
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(23516));
                SelectCamera();
                PrepareCapture();

                int attempts = 0;
                // Always runs 20 passes of up to 500 ms each. Once imageReady is set it stays set,
                // so the remaining waits return at once. Only a global::Camera.CameraCapture
                // source is asked for a photo on each pass.
                while (attempts < 20) {
                    global::Camera.CameraCapture photoCamera = camera as global::Camera.CameraCapture;
                    if (photoCamera != null) {
                        System.Windows.Forms.Application.DoEvents();
                        photoCamera.TakePhoto();
                    }
                    imageReady.WaitOne(500);
                    attempts++;
                }

                // Unhook first so no late frame can be stored while the image is saved and
                // cleared.
                ReleaseCamera();
                SaveCapturedImage();
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(23570));
            } catch (Exception e) {
                SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(23620) + e.Message);
                if (camera != null) {
                    ReleaseCamera();
                }
                return false;
            }
            return true;
        }

        private void SaveCapturedImage() {
            string key = Guid.NewGuid().ToString();
            // The bytes are stored under a fresh GUID key, and the StorageItem refers to them by
            // that key.
            DocumentManager.Instance().SetObject(key, TwUtil.ImageToByte(capturedImage));
            StorageItem item = new StorageItem(DocumentManager.Instance(), key, null);

            List<StorageItem> items = new List<StorageItem>();
            items.Add(item);
            StorageImporter.GetInstance().Import(items, MivaTo.Helper.GetSettingsFilePath(), false);

            // Clearing the field lets HandleImage keep a frame on the next capture.
            capturedImage.Dispose();
            capturedImage = null;
            SessionStore.GetInstance().LogMessage(ResourceStrings.bfv(23686));
        }
    }
}
