using CybeVexTwainCapture;
using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Windows.Forms;
using Touchless.Vision.Camera;

namespace TwainCapture
{
    public class Helper
    {
        public const int IMPORT_TO_TIFF = 2;
        public static int FindCameraIndex(ComboBox combo, string cameraName)
        {
            if (combo.Items != null)
                for(int i = 0; i < combo.Items.Count; i++)
                {
                    if (combo.Items[i].ToString().Equals(cameraName))
                        return i;
                }
            return -1;
        }

        /// <summary>
        /// Treats currentItem as zero-based: with 4 items, index 1 gives (100 / 4) * 2 = 50, and
        /// the last index always gives 100.
        /// </summary>
        public static int GetProgressPerc(int currentItem, int totalItems)
        {
            currentItem++;
            if (currentItem == totalItems)
                return 100;
            if (totalItems >= 100)
            {
                // Large totals use rounded floating-point math instead, so 200 items at index 0
                // give Math.Round(0.5) = 0 with banker's rounding.
                double result = Math.Round(100.0 / totalItems * currentItem, 0);
                return int.Parse(result.ToString());
            }
            else
            {
                // Integer division truncates the step before multiplying, so 3 items give 33 then
                // 66 before the final 100.
                return (100 / totalItems) * currentItem;
            }
        }

        /// <summary>
        /// The camera's own resolution is trimmed and upper-cased, but a remembered value from
        /// config replaces it as stored, without that normalising.
        /// </summary>
        public static string GetDefaultResolution(SupportedCamera supportedCamera, ConfigUtil config)
        {
            string defaultCameraResolution = supportedCamera.Resolution.Trim().ToUpper();
            if (config.RememberLastUsedResolution)
                if (!string.IsNullOrEmpty(config.DefaultCameraResolution))
                    defaultCameraResolution = config.DefaultCameraResolution;
            return defaultCameraResolution;
        }

        /// <summary>
        /// A missing combo or no selected camera clears the resolution list rather than leaving
        /// entries from a previous camera.
        /// </summary>
        public static void SetResolution(ComboBox cmbxCamera, ComboBox cmbxResolutions, string defaultCameraResolution)
        {
            Camera camera = null;
            CameraFrameSource _cameraSource = null;
            if (cmbxResolutions != null)
            {
                if (cmbxCamera != null)
                {
                    if (cmbxCamera.Items != null)
                        if (cmbxCamera.SelectedIndex > -1)
                            camera = (Camera)cmbxCamera.SelectedItem;
                    if (camera != null)
                    {
                        _cameraSource = new CameraFrameSource(camera);
                        cmbxResolutions.DataSource = _cameraSource.Camera.SupportedCapturePinResolutions;
                        if (cmbxResolutions.DataSource != null)
                        {
                            if (cmbxResolutions.Items != null)
                                if (cmbxResolutions.Items.Count > 0)
                                    if (!string.IsNullOrEmpty(defaultCameraResolution))
                                    {
                                        // Matching needs the default string to equal a list item,
                                        // and IndexOf compares items with Equals, so case and
                                        // spacing must agree.
                                        int index = cmbxResolutions.Items.IndexOf(defaultCameraResolution);
                                        if (index > -1)
                                        {
                                            // Assigning only on change avoids raising
                                            // SelectedIndexChanged when the index is already
                                            // right.
                                            if (cmbxResolutions.SelectedIndex != index)
                                                cmbxResolutions.SelectedIndex = index;
                                        }
                                    }
                        }
                    }
                    else
                        cmbxResolutions.DataSource = null;
                }
                else
                    cmbxResolutions.DataSource = null;
            }
        }

        public static string GetInstallDir()
        {
            // Falls back to the special-folder lookup only when the ProgramFiles variable is
            // unset; both paths end with a trailing backslash.
            string programFilesEnvPath = Environment.GetEnvironmentVariable("ProgramFiles");
            if (programFilesEnvPath != null)
                return programFilesEnvPath + string.Format(@"\{0}\{1}\", Application.ProductName, GetCompany());
            return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + string.Format(@"\{0}\{1}\", Application.ProductName, GetCompany());
        }

        public static string GetCompany()
        {
            return "CybeVex";
        }

        public static string GetAPPDATA()
        {
            try
            {
                return Environment.GetEnvironmentVariable("AppData");
            }
            catch
            {
                return "";
            }
        }
        public static string GetTempPath()
        {
            // Path.GetTempPath already ends with a separator, so the result looks like
            // "...\Temp\CybeVex\TwainCapture\".
            return string.Format(@"{0}CybeVex\TwainCapture\", Path.GetTempPath());
        }
        public static void DeleteTempFolder()
        {
            try
            {
                // Only files directly in the folder are removed; subfolders and the folder itself
                // remain, and a missing folder is ignored.
                string[] files = Directory.GetFiles(GetTempPath());
                foreach (string file in files)
                {
                    try
                    {
                        // Each file is deleted separately so one locked file does not stop the
                        // rest.
                        File.Delete(file);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
        }
    }
}
