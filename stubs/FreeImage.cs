// Stand-in for FreeImage.NET's FreeImageBitmap: a copy of a bitmap whose brightness and contrast
// are adjusted on its pixels. Both adjustments take a percentage from -100 to 100 (0 leaves the
// image unchanged): brightness shifts every colour channel by that share of the full range,
// contrast stretches (above 0) or flattens (below 0) the channels around the mid level.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public class FreeImageBitmap : IDisposable
    {
        private Bitmap pixels;
        private readonly bool hasAlpha;

        public FreeImageBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }
            hasAlpha = Image.IsAlphaPixelFormat(bitmap.PixelFormat);
            pixels = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            CopyResolution(bitmap, pixels);
            using (Graphics graphics = Graphics.FromImage(pixels))
            {
                graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
        }

        /// <summary>
        /// Adds percentage / 100 of the full range to each colour channel (clamped), so 100 gives
        /// white and -100 black. Returns false for a percentage outside -100..100.
        /// </summary>
        public bool AdjustBrightness(double percentage)
        {
            if (percentage < -100 || percentage > 100)
            {
                return false;
            }
            double shift = 255.0 * percentage / 100.0;
            return ApplyTable(BuildTable(value => value + shift));
        }

        /// <summary>
        /// Scales each colour channel's distance from the mid level 128 by (100 + percentage) /
        /// 100 (clamped), so -100 gives flat grey and 100 doubles the contrast. Returns false for a
        /// percentage outside -100..100.
        /// </summary>
        public bool AdjustContrast(double percentage)
        {
            if (percentage < -100 || percentage > 100)
            {
                return false;
            }
            double factor = (100.0 + percentage) / 100.0;
            return ApplyTable(BuildTable(value => 128.0 + (value - 128.0) * factor));
        }

        /// <summary>
        /// A new bitmap of the adjusted pixels: 32 bits with alpha when the source had alpha,
        /// otherwise 24 bits.
        /// </summary>
        public Bitmap ToBitmap()
        {
            CheckNotDisposed();
            if (hasAlpha)
            {
                return new Bitmap(pixels);
            }
            Bitmap result = new Bitmap(pixels.Width, pixels.Height, PixelFormat.Format24bppRgb);
            CopyResolution(pixels, result);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(pixels, new Rectangle(0, 0, pixels.Width, pixels.Height));
            }
            return result;
        }

        public void Dispose()
        {
            if (pixels != null)
            {
                pixels.Dispose();
                pixels = null;
            }
        }

        private static void CopyResolution(Bitmap source, Bitmap target)
        {
            // libgdiplus reports 0 for a bitmap made in memory, which SetResolution refuses.
            if (source.HorizontalResolution > 0 && source.VerticalResolution > 0)
            {
                target.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            }
        }

        private static byte[] BuildTable(Func<double, double> map)
        {
            byte[] table = new byte[256];
            for (int value = 0; value < 256; value++)
            {
                double mapped = Math.Round(map(value));
                table[value] = (byte)Math.Max(0, Math.Min(255, mapped));
            }
            return table;
        }

        private bool ApplyTable(byte[] table)
        {
            CheckNotDisposed();
            Rectangle area = new Rectangle(0, 0, pixels.Width, pixels.Height);
            BitmapData data = pixels.LockBits(area, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try
            {
                int rowLength = pixels.Width * 4;
                byte[] row = new byte[rowLength];
                for (int y = 0; y < pixels.Height; y++)
                {
                    IntPtr start = data.Scan0 + y * data.Stride;
                    Marshal.Copy(start, row, 0, rowLength);
                    // Bytes are blue, green, red, alpha; alpha is left as it is.
                    for (int x = 0; x < rowLength; x += 4)
                    {
                        row[x] = table[row[x]];
                        row[x + 1] = table[row[x + 1]];
                        row[x + 2] = table[row[x + 2]];
                    }
                    Marshal.Copy(row, 0, start, rowLength);
                }
            }
            finally
            {
                pixels.UnlockBits(data);
            }
            return true;
        }

        private void CheckNotDisposed()
        {
            if (pixels == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
