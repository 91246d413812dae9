using w;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ExamResources;
using Touchless.Vision.Camera;

namespace MivaTo
{

    /// <summary>
    /// A helper class providing some functions for <see cref="TwainPort"/>.
    /// </summary>
    public static class Helper
    {
        private static MivaToExeType assemblyType;

        #region enum Enumerations

        /// <summary>
        /// Specifies the product for build.
        /// </summary>
        public enum MivaToExeType
        {
            /// <summary>
            /// NotSet.
            /// </summary>
            NotSet,
            /// <summary>
            /// MivaTo.
            /// </summary>
            Mivato,
            /// <summary>
            /// Specifies if it's VFTwain.
            /// </summary>
            VFTwain
        }

        #endregion

        #region Public Properties.

        /// <summary>
        /// Gets the building state of product.
        /// </summary>
        public static MivaToExeType MivaToAssemblyType
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get
            {
                if ( assemblyType == MivaToExeType.NotSet )
                {
                    assemblyType = Application.ProductName.Equals ( ResourceStrings.GetString ( 8726 ) ) ? MivaToExeType.VFTwain : MivaToExeType.Mivato;
                }
                return assemblyType;
            }
        }
        #endregion    
        #region Public Methods.

        /// <summary>
        /// Checks whether the OS version is later than 6.1.
        /// </summary>
        /// <returns>True, if the OS version is later than 6.1.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        internal static bool IsWindows8OrLater()
        {
            if ( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor > 1 )
            {
                return true;
            }
            return Environment.OSVersion.Version.Major > 6;
        }
        #endregion

        /// <summary>
        /// Checks whether the current instance of MivaTo supports the specified device.
        /// </summary>
        /// <param name="cameraName">Specifies the name of the camera.</param>
        /// <param name="isMivaToLicense">true, if the current license is MivaTo license.</param>
        /// <param name="vftwainCameraExceptions">Specifies the exceptions of cameras that can be used with VFTwain.</param>
        /// <returns>true, if supported.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static bool IsSupported ( string cameraName , bool isMivaToLicense , List<string> vftwainCameraExceptions )
        {
            return MivaToAssemblyType != MivaToExeType.VFTwain || isMivaToLicense || ( cameraName.ToUpper ().Contains ( ResourceStrings.GetString ( 8746 ) ) || vftwainCameraExceptions.Contains ( cameraName ) );
        }

        /// <summary>
        /// Gets the company name of the entry assembly.
        /// </summary>
        /// <returns>The company name from the file version information.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetCompany ()
        {
            return System.Diagnostics.FileVersionInfo.GetVersionInfo ( Assembly.GetEntryAssembly ().Location ).CompanyName;
        }

        /// <summary>
        /// Gets the webpage of the product.
        /// </summary>
        /// <returns>Returns the webpage.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetWebSite ()
        {
            return ExamStrings.UiText52;
        }
        #region Private Methodss
        /// <summary>
        /// Gets the percentage number.
        /// </summary>
        /// <param name="currentItem">The number of the current item.</param>
        /// <param name="totalItems">The total number of the item.</param>
        /// <returns>A value of percentage.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static int GetProgressPerc ( int currentItem , int totalItems )
        {
            currentItem++;
            if ( currentItem == totalItems )
            {
                return 100;
            }
            if ( totalItems >= 100 )
            {
                double percentage = Math.Round ( 100D / totalItems * currentItem , 0 );
                return int.Parse ( percentage.ToString () );
            }
            return 100 / totalItems * currentItem;
        }

        /// <summary>
        /// Gets the path of the settings file, creating its folder if needed.
        /// </summary>
        /// <returns>The path of the settings file.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        internal static string GetSettingsFilePath ()
        {
            string folder = Path.Combine ( GetAPPDATA () , Application.ProductName );
            if ( !Directory.Exists ( folder ) )
            {
                Directory.CreateDirectory ( folder );
            }
            return Path.Combine ( folder , string.Format ( ResourceStrings.GetString ( 8758 ) , Application.ProductName ) );
        }

        /// <summary>
        /// Gets directory of the executable.
        /// </summary>
        /// <returns>The directory of the executable.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetExecutingPath ()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly ();
            return assembly.Location.Replace ( assembly.ManifestModule.Name , "" );
        }

        /// <summary>
        /// Finds the index of the specified camera.
        /// </summary>
        /// <param name="combo">The combo box.</param>
        /// <param name="cameraName">The camera of the user-selection.</param>
        /// <returns>The index of the selected camera in combo box.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static int FindCameraIndex ( ComboBox combo , string cameraName )
        {
            if ( combo.Items == null )
            {
                return -1;
            }
            for ( int index = 0 ; index < combo.Items.Count ; index++ )
            {
                if ( combo.Items [ index ].ToString ().Equals ( cameraName ) )
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the specified resolution if the camera exists.
        /// </summary>
        /// <param name="cmbxCamera">The combo box containing the list of cameras.</param>
        /// <param name="cmbxResolutions">The combo box containing the list of resolutions.</param>
        /// <param name="defaultCameraResolution">The default camera resolution.</param>
        /// <param name="isCapturePin">If true, is sets the 'Capture', else sets the 'Stream' resolutions.</param>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void SetResolution ( ComboBox cmbxCamera , ComboBox cmbxResolutions
            , string defaultCameraResolution , bool isCapturePin = true )
        {
            Touchless.Vision.Camera.Camera camera = null;
            if ( cmbxResolutions == null )
            {
                return;
            }
            if ( cmbxCamera == null )
            {
                cmbxResolutions.DataSource = null;
                return;
            }
            if ( cmbxCamera.Items != null && cmbxCamera.SelectedIndex > -1 )
            {
                camera = ( Touchless.Vision.Camera.Camera ) cmbxCamera.SelectedItem;
            }
            if ( camera == null )
            {
                cmbxResolutions.DataSource = null;
                return;
            }
            CameraFrameSource source = new CameraFrameSource ( camera );
            cmbxResolutions.DataSource = (
                isCapturePin ? source.Camera.SupportedCapturePinResolutions : source.Camera.SupportedStillPinResolutions );
            if ( cmbxResolutions.DataSource != null && cmbxResolutions.Items != null
                && cmbxResolutions.Items.Count > 0 && !string.IsNullOrEmpty ( defaultCameraResolution ) )
            {
                int index = cmbxResolutions.Items.IndexOf ( defaultCameraResolution );
                if ( index > -1 && cmbxResolutions.SelectedIndex != index )
                {
                    cmbxResolutions.SelectedIndex = index;
                }
            }
            source.Camera.Dispose ();
            source = null;
        }

        /// <summary>
        /// Detects the installation directory of the product.
        /// </summary>
        /// <returns>The directory in which the product resides.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetInstallDir ()
        {
            string programFiles = Environment.GetEnvironmentVariable ( ResourceStrings.GetString ( 8778 ) );
            if ( programFiles != null )
            {
                return programFiles + string.Format ( ResourceStrings.GetString ( 8816 ) , Application.ProductName , GetCompany () );
            }
            return Environment.GetFolderPath ( Environment.SpecialFolder.ProgramFiles ).ToString ()
            + string.Format ( ResourceStrings.GetString ( 8816 ) , Application.ProductName , GetCompany () );
        }

        /// <summary>
        /// Gets the application data path from the environment.
        /// </summary>
        /// <returns>The path of APP_DATA.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetAPPDATA ()
        {
            try
            {
                return Environment.GetEnvironmentVariable ( ResourceStrings.GetString ( 8838 ) );
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Deletes the created file.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        internal static void DeleteSettingsFile ()
        {
            if ( File.Exists ( GetSettingsFilePath () ) )
            {
                File.Delete ( GetSettingsFilePath () );
            }
        }
        #endregion
        #region Temp Path

        /// <summary>
        /// Gets the path of 'MivaTo' temp files.
        /// </summary>
        /// <returns>The path in temp folder.</returns>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static string GetTempPath ()
        {
            return string.Format ( ResourceStrings.GetString ( 8856 ) , Path.GetTempPath () );
        }

        /// <summary>
        /// Deletes the files in temporary folder.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void DeleteTempFolder ()
        {
            try
            {
                foreach ( string file in Directory.GetFiles ( GetTempPath () ) )
                {
                    try
                    {
                        File.Delete ( file );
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
        #endregion
    }
}
