using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;



namespace BelreTo
{
    namespace Utils
    {
        public class TwUtil
        {
            /// <summary>
            /// These are GDI GetDeviceCaps index values. Only LOGPIXELSX is read here.
            /// </summary>
            public enum DeviceCap
            {
                VERTRES = 10,
                DESKTOPVERTRES = 117,
                LOGPIXELSX = 88,
                LOGPIXELSY = 90
            }

            private static float _DPIScale = -1f;

            [DllImport("gdi32.dll")]
            private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

            [DllImport("dwmapi.dll")]
            public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

            [DllImport("ntdll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            [System.Security.SecurityCritical]
            internal static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct OSVERSIONINFOEX
            {
                internal int dwOSVersionInfoSize;
                internal int dwMajorVersion;
                internal int dwMinorVersion;
                internal int dwBuildNumber;
                internal int dwPlatformId;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
                internal string szCSDVersion; // Maintenance string for PSS usage
                internal ushort wServicePackMajor;
                internal ushort wServicePackMinor;
                internal short wSuiteMask;
                internal byte wProductType;
                internal byte wReserved;

            }

            /// <summary>
            /// True while a designer hosts the controls.
            /// </summary>
            public static bool IsDesignMode() => System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Color GetColorFromHex(string hex) => ColorTranslator.FromHtml(hex.StartsWith("#") ? hex : "#" + hex);

            /// <summary>
            /// The crop size is truncated to whole pixels. The region is copied to the origin of
            /// the new bitmap at one-to-one scale.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap CropImage(Bitmap src, RectangleF cropRect)
            {
                var bitmap1 = new Bitmap((int)cropRect.Width, (int)cropRect.Height);
                var graphics = Graphics.FromImage(bitmap1);
                try
                {
                    graphics.DrawImage(src, new Rectangle(0, 0, bitmap1.Width, bitmap1.Height), cropRect, GraphicsUnit.Pixel);
                }
                finally
                {
                    graphics?.Dispose();
                }
                return bitmap1;
            }

            /// <summary>
            /// Returns the height that keeps the image's width-to-height ratio for the given width.
            /// Example: an 800x600 image at width 400 gives a ratio of 1.333, so the height is 300.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetProportionalHeight(int width, Size imageSize)
            {
                int baseInt = imageSize.Width;
                // The image width is read as a float, so the division is done in floating point
                // rather than as integer division.
                float coefficient = float.Parse(baseInt.ToString()) / imageSize.Height;

                var result = Math.Round(width / coefficient);
                return int.Parse(result.ToString());
            }



            /// <summary>
            /// Math.Round rounds midpoints to even by default. With a scale of 1.25, a value of 2
            /// becomes 2.5, which rounds to 2, not 3.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetDPIScaledValue(int valueToScale) => (int)Math.Round(valueToScale * DPIScale);

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static float GetDPIScaledValue(float valueToScale) => (float)Math.Round(valueToScale * DPIScale);

            /// <summary>
            /// The value is read from the screen once and then cached, with -1 meaning not yet
            /// read. 96 DPI is the 100% baseline, so 120 DPI gives 1.25 and 144 DPI gives 1.5.
            /// </summary>
            internal static float DPIScale
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    if (_DPIScale == -1)
                    {
                        using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            IntPtr hdc = screen.GetHdc();
                            try
                            {
                                _DPIScale = GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSX) / 96F;
                            }
                            catch (EntryPointNotFoundException)
                            {
                            }
                            finally
                            {
                                screen.ReleaseHdc(hdc);
                            }
                            // No gdi32 (Mono): the screen's resolution is read managed.
                            if (_DPIScale == -1)
                                _DPIScale = screen.DpiX / 96F;
                        }
                    }

                    return _DPIScale;
                }
            }

            /// <summary>
            /// This is the inverse of GetProportionalHeight. An 800x600 image at height 300 gives a
            /// width of 400.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetProportionalWidth(int height, Size imageSize)
            {
                int baseInt = imageSize.Width;
                float coefficient = float.Parse(baseInt.ToString()) / imageSize.Height;

                var result = Math.Round(height * coefficient);
                return int.Parse(result.ToString());
            }

            /// <summary>
            /// The bitmap is rotated in place and the same instance is returned. Negative angles
            /// count the other way, so -90 matches 270. Any angle not listed leaves the image
            /// untouched.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap RotateBitmap(Bitmap tmpImage, int imageRotation)
            {
                switch (imageRotation)
                {
                    case 180:
                        tmpImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        return tmpImage;

                    case -180:
                        tmpImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        return tmpImage;

                    case -90:
                        tmpImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        return tmpImage;

                    case -270:
                        tmpImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        return tmpImage;

                    case 270:
                        tmpImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        return tmpImage;

                    case 0:
                        return tmpImage;

                    case 90:
                        tmpImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        return tmpImage;

                    default:
                        return tmpImage;
                }
            }

            /// <summary>
            /// A zero width, a zero height or a null bitmap returns the argument itself, not a
            /// copy. Callers must not dispose both the input and the result on the assumption that
            /// they are separate objects.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
            {
                Bitmap result = default;
                Graphics graphics = default;

                if (nWidth == 0)
                    return b;

                if (nHeight == 0)
                    return b;

                if (b != null)
                {
                    result = new Bitmap(nWidth, nHeight);
                    graphics = Graphics.FromImage(result);
                    try
                    {
                        graphics.DrawImage(b, 0, 0, nWidth, nHeight);
                    }
                    finally
                    {
                        graphics?.Dispose();
                    }

                    return result;
                }

                return b;
            }

            /// <summary>
            /// Fits the box given as originalSize around the aspect ratio of boundsSize.
            /// ResizeBitmap passes the requested size first and the image size second. Example: a
            /// request of 200x200 with a 400x100 image gives ratios 2 and 0.5. The larger one, 2,
            /// is used, so the result is 200x50, which fits inside the request with the image's
            /// shape kept.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Size ScaleSize(Size originalSize, Size boundsSize, int padding)
            {
                float num2;
                float num;
                float scale;
                int width;
                int height;

                // Padding is taken off both sides of each dimension, so a padding of 5 turns
                // 200x200 into 190x190.
                originalSize = new Size(originalSize.Width - padding * 2, originalSize.Height - padding * 2);

                num2 = (float)boundsSize.Width / (float)originalSize.Width;
                num = (float)boundsSize.Height / (float)originalSize.Height;

                // Both ratios are zero only when boundsSize is 0x0. The padded size then comes
                // back unchanged instead of being divided by a zero scale.
                if (num2 == 0 && num == 0)
                    return originalSize;

                if (num > num2)
                    scale = num;
                else
                    scale = num2;

                width = (int)(boundsSize.Width / scale);
                height = (int)(boundsSize.Height / scale);
                return new Size(width, height);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight, bool preserveAspectRatio)
            {
                Bitmap result = default;
                Graphics graphics = default;
                Size boundsSize = default;

                if (nWidth == 0)
                    return b;

                if (nHeight == 0)
                    return b;

                if (b == null)
                    return b;

                // With the aspect ratio preserved, the output may be smaller than requested along
                // one axis, not padded.
                if (preserveAspectRatio)
                {
                    boundsSize = ScaleSize(new Size(nWidth, nHeight), b.Size, 0);
                    nWidth = boundsSize.Width;
                    nHeight = boundsSize.Height;
                }

                result = new Bitmap(nWidth, nHeight);
                graphics = Graphics.FromImage(result);
                try
                {
                    graphics.DrawImage(b, 0, 0, nWidth, nHeight);
                }
                finally
                {
                    graphics?.Dispose();
                }
                GC.Collect();
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight, bool preserveAspectRatio, PixelFormat pixelFormat)
            {
                Bitmap result = default;
                Graphics graphics = default;
                Size boundsSize = default;

                if (nWidth == 0)
                    return b;

                if (nHeight == 0)
                    return b;

                if (b == null)
                    return b;

                if (preserveAspectRatio)
                {
                    boundsSize = ScaleSize(new Size(nWidth, nHeight), b.Size, 0);
                    nWidth = boundsSize.Width;
                    nHeight = boundsSize.Height;
                }

                result = new Bitmap(nWidth, nHeight, pixelFormat);
                graphics = Graphics.FromImage(result);
                try
                {
                    graphics.DrawImage(b, 0, 0, nWidth, nHeight);
                }
                finally
                {
                    graphics?.Dispose();
                }

                GC.Collect();
                return result;
            }

            /// <summary>
            /// Letterboxes the image into exactly Width x Height, filling the unused bands with
            /// white. Example: a 400x400 picture into 200x100 gives ratios 0.5 and 0.25. The
            /// smaller one, 0.25, is used, so the picture is drawn 100x100 at destX 50.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Image ResizeImageWithAspect(Image imgPhoto, int Width, int Height, PixelFormat pixelFormat)
            {
                Bitmap result = null;
                var num = 0;
                // Up to five attempts are made. Each OutOfMemoryException forces a collection and
                // waits one second before trying again. If every attempt fails, the result is
                // null.
                while (num < 5)
                {
                    try
                    {
                        var baseInt1 = imgPhoto.Width;
                        var baseInt = imgPhoto.Height;
                        int sourceX = 0;
                        int sourceY = 0;
                        int destX = 0;
                        int destY = 0;

                        float coefficient = 0;
                        float coefficient2 = 0;
                        float coefficient3 = 0;

                        coefficient2 = (float)Width / (float)baseInt1;
                        coefficient3 = (float)Height / (float)baseInt;

                        if (coefficient3 < coefficient2)
                        {
                            coefficient = coefficient3;
                            // Convert.ToInt16 throws OverflowException when the offset is outside
                            // the Int16 range. That exception is not the one caught below, so it
                            // reaches the caller.
                            destX = Convert.ToInt16((Width - baseInt1 * coefficient) / 2);
                        }
                        else
                        {
                            coefficient = coefficient2;
                            destY = Convert.ToInt16((Height - baseInt * coefficient) / 2);
                        }

                        int destWidth = (int)(baseInt1 * coefficient);
                        int destHeight = (int)(baseInt * coefficient);

                        result = new Bitmap(Width, Height, pixelFormat);
                        // Copying the source DPI keeps the physical print size in step with the
                        // source image.
                        result.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

                        var result7 = Graphics.FromImage(result);
                        result7.Clear(Color.White);
                        result7.InterpolationMode = InterpolationMode.Bilinear;
                        result7.CompositingQuality = CompositingQuality.HighSpeed;
                        result7.DrawImage(imgPhoto, new Rectangle(destX, destY, destWidth, destHeight), new Rectangle(sourceX, sourceY, baseInt1, baseInt), GraphicsUnit.Pixel);
                        result7.Dispose();
                        GC.Collect();
                        return result;
                    }
                    catch (OutOfMemoryException)
                    {
                        result = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        Thread.Sleep(1000);
                    }
                    num++;
                }

                return result;
            }

            /// <summary>
            /// Paints the siblings that overlap the control onto g, so the control appears to show
            /// what is behind it. Nothing is drawn when the control has no parent or no sibling
            /// overlaps it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void MakeTransparentControl(Control control, Graphics g)
            {
                var parent = control.Parent;
                if (parent == null)
                    return;

                Rectangle parentOrigControlRect = control.Bounds;
                var parentControls = parent.Controls;
                int controlPosInParent = parentControls.IndexOf(control);
                Bitmap bmp = null;
                int i = parentControls.Count - 1;

                // In a WinForms Controls collection, a higher index sits lower in the z-order.
                // Walking from the last index down to just above the control therefore covers only
                // the siblings behind it.
                while (i > controlPosInParent)
                {
                    // Any exception from one sibling is swallowed, so one control failing to
                    // render does not stop the others being painted.
                    try
                    {
                        Control ii = parentControls[i];
                        Rectangle iibounds = ii.Bounds;

                        if (iibounds.IntersectsWith(parentOrigControlRect))
                        {
                            // The bitmap is created only once the first overlap is found, so
                            // controls with nothing behind them allocate nothing.
                            if (bmp == null)
                                bmp = new Bitmap(parent.Width, parent.Height);

                            ii.DrawToBitmap(bmp, iibounds);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    i -= 1;
                }

                if (bmp != null)
                {
                    g.DrawImage(bmp, control.ClientRectangle, parentOrigControlRect, GraphicsUnit.Pixel);
                    bmp.Dispose();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static bool IsAeroEnabled()
            {
                return false;
            }

            /// <summary>
            /// The struct size has to be set before the call for RtlGetVersion to accept it. A
            /// return of 0 means success. Otherwise Environment.OSVersion is used, which can report
            /// an older version when the application has no compatibility manifest.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static int getOSVersion()
            {
                OSVERSIONINFOEX osVersionInfo;
                OSVERSIONINFOEX osInfo = new OSVERSIONINFOEX();

                osInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
                osVersionInfo = osInfo;

                if (RtlGetVersion(ref osVersionInfo) == 0)
                    return osVersionInfo.dwMajorVersion;

                return Environment.OSVersion.Version.Major;
            }

            /// <summary>
            /// A Graphics object cannot be created on an indexed pixel format, so fmt must be
            /// non-indexed. Redrawing into it is how an indexed image becomes editable.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Image Indexed2Image(Image img, PixelFormat fmt)
            {
                var bmp = new Bitmap(img.Width, img.Height, fmt);
                var gr = Graphics.FromImage(bmp);
                gr.CompositingQuality = CompositingQuality.HighQuality;
                gr.SmoothingMode = SmoothingMode.HighQuality;
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.DrawImage(img, 0, 0, img.Width, img.Height);
                gr.Dispose();
                return bmp;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetMultiPageCount(string file) => throw new Exception("Operation not available.");

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap GetFromMultiPage(string file, int page) => throw new Exception("Operation not available.");


            /// <summary>
            /// ImageConverter serializes the image through its own format conversion, so the bytes
            /// depend on the image's raw format.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] ImageToByte(Image img)
            {
                var converter = new ImageConverter();
                return (byte[])converter.ConvertTo(img, typeof(byte[]));
            }
        }
    }


}
