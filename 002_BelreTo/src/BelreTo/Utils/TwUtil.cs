/*
 * Static helpers for WinForms painting: hex colors, cropping, resizing, rotating and re-encoding
 * images, DPI scaling, and painting the siblings that lie behind a control, plus P/Invoke
 * declarations for GDI, DWM and ntdll. The resize overloads with preserveAspectRatio first call
 * ScaleSize to shrink the requested box to the source's proportions and then draw.
 * ResizeImageWithAspect instead keeps the requested canvas and letterboxes the image onto white.
 * The one piece of shared state is the cached DPIScale factor, computed on first read, which both
 * GetDPIScaledValue overloads multiply by. Most image methods return a new bitmap that the caller
 * must dispose, while RotateBitmap changes and returns the bitmap it is given.
 */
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
            /// Index values passed to the GDI GetDeviceCaps call. Of these, only LOGPIXELSX is read
            /// in this class, by DPIScale.
            /// </summary>
            public enum DeviceCap
            {
                VERTRES = 10,
                DESKTOPVERTRES = 117,
                LOGPIXELSX = 88,
                LOGPIXELSY = 90
            }

            /// <summary>
            /// Cached DPI factor. -1 means it has not been computed yet, and DPIScale fills it on
            /// its first read.
            /// </summary>
            private static float _DPIScale = -1f;

            [DllImport("gdi32.dll")]
            private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

            [DllImport("dwmapi.dll")]
            public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

            [DllImport("ntdll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            [System.Security.SecurityCritical]
            internal static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);
            /// <summary>
            /// Managed mirror of the native OS version structure. Field order, types and the
            /// 128-character inline string must keep the native layout, because RtlGetVersion
            /// writes into it by reference.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct OSVERSIONINFOEX
            {
                /// <summary>
                /// The caller must set this to the marshalled size of the struct before calling
                /// RtlGetVersion.
                /// </summary>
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

            /// <summary>
            /// Adds a leading '#' when it is missing, so "FF8800" and "#FF8800" give the same
            /// color. A null argument fails at StartsWith.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Color GetColorFromHex(string hex) => ColorTranslator.FromHtml(hex.StartsWith("#") ? hex : "#" + hex);

            /// <summary>
            /// Copies the cropRect region of src into a new bitmap and leaves src untouched. The
            /// new bitmap belongs to the caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap CropImage(Bitmap src, RectangleF cropRect)
            {
                // The width and height are truncated, so a 100.7 x 50.9 rectangle gives a 100 x 50
                // bitmap. The fractional source region is then scaled slightly to fill it.
                var cropped = new Bitmap((int)cropRect.Width, (int)cropRect.Height);
                var graphics = Graphics.FromImage(cropped);
                try
                {
                    graphics.DrawImage(src, new Rectangle(0, 0, cropped.Width, cropped.Height), cropRect, GraphicsUnit.Pixel);
                }
                finally
                {
                    graphics?.Dispose();
                }
                return cropped;
            }

            /// <summary>
            /// Returns the height that keeps imageSize's proportions at the given width. For a
            /// 400x300 image and width 200, the coefficient is 1.333 and the result is round(200 /
            /// 1.333) = 150.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetProportionalHeight(int width, Size imageSize)
            {
                float coefficient = float.Parse(imageSize.Width.ToString()) / imageSize.Height;

                var result = Math.Round(width / coefficient);
                return int.Parse(result.ToString());
            }



            /// <summary>
            /// Scales a pixel value by the screen DPI factor. At 144 DPI the factor is 1.5, so 10
            /// becomes 15. Math.Round rounds halves to even, so 5 at 1.25 (6.25) gives 6, and 2 at
            /// 1.25 (2.5) gives 2.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetDPIScaledValue(int valueToScale) => (int)Math.Round(valueToScale * DPIScale);

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static float GetDPIScaledValue(float valueToScale) => (float)Math.Round(valueToScale * DPIScale);

            /// <summary>
            /// The screen's horizontal DPI divided by the 96 DPI baseline, computed once and then
            /// served from _DPIScale.
            /// </summary>
            internal static float DPIScale
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    if (_DPIScale == -1)
                    {
                        // A Graphics for the null window handle is the whole screen, so its device
                        // context reports the display's DPI.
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
                                // The HDC has to be released before the Graphics is used again or
                                // disposed. This is why the release sits in finally and the
                                // managed DpiX fallback comes after it.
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
            /// Mirror of GetProportionalHeight. For a 400x300 image and height 150, the result is
            /// round(150 * 1.333) = 200.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetProportionalWidth(int height, Size imageSize)
            {
                float coefficient = float.Parse(imageSize.Width.ToString()) / imageSize.Height;

                var result = Math.Round(height * coefficient);
                return int.Parse(result.ToString());
            }

            /// <summary>
            /// Rotates the given bitmap in place and returns that same instance. Negative angles
            /// are turned into their clockwise equivalents: -90 acts as 270, and -270 acts as 90.
            /// Any angle not listed, such as 45 or 360, leaves the image unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap RotateBitmap(Bitmap image, int imageRotation)
            {
                switch (imageRotation)
                {
                    case 180:
                        image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        return image;

                    case -180:
                        image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        return image;

                    case -90:
                        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        return image;

                    case -270:
                        image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        return image;

                    case 270:
                        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        return image;

                    case 0:
                        return image;

                    case 90:
                        image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        return image;

                    default:
                        return image;
                }
            }

            /// <summary>
            /// Stretches b to exactly nWidth x nHeight into a new bitmap. A zero dimension or a
            /// null bitmap returns the input itself, so callers cannot assume they got a fresh
            /// image to dispose.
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
            /// Fits boundsSize inside originalSize (less padding on each side) and keeps
            /// boundsSize's proportions. ResizeBitmap passes the requested box as originalSize and
            /// the source image size as boundsSize.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Size ScaleSize(Size originalSize, Size boundsSize, int padding)
            {
                float widthRatio;
                float heightRatio;
                float scale;
                int width;
                int height;

                // Padding is taken from both sides, so a padding of 5 reduces a 200x100 box to
                // 190x90.
                originalSize = new Size(originalSize.Width - padding * 2, originalSize.Height - padding * 2);

                widthRatio = (float)boundsSize.Width / originalSize.Width;
                heightRatio = (float)boundsSize.Height / originalSize.Height;

                // Both ratios can only be zero when boundsSize is 0x0. In that case the padded box
                // is returned unchanged.
                if (widthRatio == 0 && heightRatio == 0)
                    return originalSize;

                // The larger ratio is the dimension that overflows most, and dividing by it makes
                // that dimension fit exactly. For a 200x100 box and a 400x400 image, the ratios
                // are 2 and 4, so the scale is 4 and the result is 100x100.
                if (heightRatio > widthRatio)
                    scale = heightRatio;
                else
                    scale = widthRatio;

                width = (int)(boundsSize.Width / scale);
                height = (int)(boundsSize.Height / scale);
                return new Size(width, height);
            }

            /// <summary>
            /// Same as the three-argument overload when preserveAspectRatio is false. When it is
            /// true, the output is the largest size with the source's proportions that fits within
            /// nWidth x nHeight.
            /// </summary>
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

            /// <summary>
            /// Like the previous overload, but the new bitmap uses pixelFormat. Graphics.FromImage
            /// rejects indexed pixel formats, so only non-indexed formats work here.
            /// </summary>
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
            /// Draws imgPhoto centered at its largest aspect-preserving size on a white canvas of
            /// exactly width x height, with the source's resolution. For a 200x100 target and a
            /// 400x400 source, the scale is min(0.5, 0.25) = 0.25, giving a 100x100 image at destX
            /// = (200 - 100) / 2 = 50.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Image ResizeImageWithAspect(Image imgPhoto, int width, int height, PixelFormat pixelFormat)
            {
                Bitmap result = null;
                var attempt = 0;
                // Each OutOfMemoryException triggers a full collection, a wait for finalizers and
                // a one-second pause before the next try. After five failures the method returns
                // null.
                while (attempt < 5)
                {
                    try
                    {
                        var sourceWidth = imgPhoto.Width;
                        var sourceHeight = imgPhoto.Height;
                        int sourceX = 0;
                        int sourceY = 0;
                        int destX = 0;
                        int destY = 0;

                        float scale = 0;
                        float widthRatio = 0;
                        float heightRatio = 0;

                        widthRatio = (float)width / sourceWidth;
                        heightRatio = (float)height / sourceHeight;

                        // The smaller ratio decides the scale so that the whole image fits. The
                        // leftover space on the other axis is split evenly to center the image.
                        if (heightRatio < widthRatio)
                        {
                            scale = heightRatio;
                            destX = Convert.ToInt16((width - sourceWidth * scale) / 2);
                        }
                        else
                        {
                            scale = widthRatio;
                            destY = Convert.ToInt16((height - sourceHeight * scale) / 2);
                        }

                        int destWidth = (int)(sourceWidth * scale);
                        int destHeight = (int)(sourceHeight * scale);

                        result = new Bitmap(width, height, pixelFormat);
                        result.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

                        var graphics = Graphics.FromImage(result);
                        graphics.Clear(Color.White);
                        graphics.InterpolationMode = InterpolationMode.Bilinear;
                        graphics.CompositingQuality = CompositingQuality.HighSpeed;
                        graphics.DrawImage(imgPhoto, new Rectangle(destX, destY, destWidth, destHeight), new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight), GraphicsUnit.Pixel);
                        graphics.Dispose();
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
                    attempt++;
                }

                return result;
            }

            /// <summary>
            /// Imitates transparency by painting, into g, the siblings that sit behind control and
            /// overlap it. The parent's own background is not drawn.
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
                // In a Controls collection a higher index means further back in z-order. Walking
                // from the last index down to just past the control paints the back-most sibling
                // first, so nearer siblings cover farther ones.
                int i = parentControls.Count - 1;

                while (i > controlPosInParent)
                {
                    try
                    {
                        Control sibling = parentControls[i];
                        Rectangle siblingBounds = sibling.Bounds;

                        if (siblingBounds.IntersectsWith(parentOrigControlRect))
                        {
                            // The parent-sized bitmap is created only when a sibling actually
                            // overlaps. Each sibling is drawn at its own bounds, so parent
                            // coordinates are kept.
                            if (bmp == null)
                                bmp = new Bitmap(parent.Width, parent.Height);

                            sibling.DrawToBitmap(bmp, siblingBounds);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    i -= 1;
                }

                if (bmp != null)
                {
                    // Copies the part of the parent-sized bitmap under the control's bounds into
                    // the control's client area.
                    g.DrawImage(bmp, control.ClientRectangle, parentOrigControlRect, GraphicsUnit.Pixel);
                    bmp.Dispose();
                }
            }

            /// <summary>
            /// Returns false on every system without making any query.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static bool IsAeroEnabled()
            {
                return false;
            }

            /// <summary>
            /// Returns the OS major version. RtlGetVersion gives 0 on success. Any other result
            /// falls back to Environment.OSVersion.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static int getOSVersion()
            {
                OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();

                osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

                if (RtlGetVersion(ref osVersionInfo) == 0)
                    return osVersionInfo.dwMajorVersion;

                return Environment.OSVersion.Version.Major;
            }

            /// <summary>
            /// Redraws img into a new bitmap of the same size in fmt with high-quality settings.
            /// This is the usual way to get a drawable copy of a palette-based image. fmt must be
            /// non-indexed, because Graphics.FromImage rejects indexed formats.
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

            /// <summary>
            /// Always throws, whatever the file.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static int GetMultiPageCount(string file) => throw new Exception("Operation not available.");

            /// <summary>
            /// Always throws, whatever the file or page.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Bitmap GetFromMultiPage(string file, int page) => throw new Exception("Operation not available.");


            /// <summary>
            /// Uses ImageConverter to serialize img into an encoded image byte array.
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
