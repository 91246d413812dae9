using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using Goheer.EXIF;
using FreeImageAPI;

namespace MivaTo
{
	/// <summary>
	/// Summary description for ImageUtil.
	/// </summary>
	public static class ImageUtil
	{
		/// <summary>
		/// Luminance weights for the saturation matrix. They sum to 1.0, so a neutral gray keeps
		/// its value at any saturation.
		/// </summary>
		private const float _rLuminanceFactor = 0.3086f;
		private const float _gLuminanceFactor = 0.6094f;
		private const float _bLuminanceFactor = 0.0820f;
		/// <summary>
		/// Raster op for BitBlt that copies source pixels to the destination unchanged.
		/// </summary>
		private const int SRCCOPY = 0xCC0020;
		private const uint DIB_RGB_COLORS = 0;
		private const uint BI_RGB = 0;

		#region GDI API Definitions

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject); //deletes a logical pen, brush, font, bitmap, region, or palette

		[DllImport("user32.dll")]
		private static extern IntPtr GetDC(IntPtr hwnd); //The GetDC function retrieves a handle to a display device context (DC) for the client area of a specified window or for the entire screen. You can use the returned handle in subsequent GDI functions to draw in the DC. The device context is an opaque data structure, whose values are used internally by GDI.

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateCompatibleDC(IntPtr hdc); // Creates a memory device context (DC) compatible with the specified device.

		[DllImport("user32.dll")]
		private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc); //releases a device context (DC), freeing it for use by other applications. The effect of the ReleaseDC function depends on the device context's type. It frees only common and window device contexts. It has no effect on a class or private device context.

		[DllImport("gdi32.dll")]
		private static extern int DeleteDC(IntPtr hdc); //Deletes the specified device context (DC).

		[DllImport("gdi32.dll")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj); //The SelectObject function selects an object into the specified device context (DC). The new object replaces the previous object of the same type.

		[DllImport("gdi32.dll")]
		private static extern int BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int RasterOp); //The BitBlt function performs a bit-block transfer of the color data corresponding to a rectangle of pixels from the specified source device context into a destination device context.

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateDIBSection(IntPtr hdc, ref DibHeader bitmapinfo, uint uUsage, out IntPtr lplpVoid, IntPtr handle, uint dwOffset);

		/// <summary>
		/// Laid out as BITMAPINFOHEADER followed by a 256-entry color table, so it marshals as a
		/// BITMAPINFO for CreateDIBSection. Size must stay 40, the header size without the table.
		/// </summary>
		private struct DibHeader
		{
			public uint Size;
			public int Width;
			public int Height;      
			public short Planes;
			public short BitCount;
			public uint Compression;
			public uint SizeImage;
			public int XPelsPerMeter;
			public int YPelsPerMeter;
			public uint ColorsUsed;            
			public uint ColorsImportant;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public uint[] Palette;     //table with 256 colors (can be null)
		}
		#endregion
		#region . Picture Color Change .

		/// <summary>
		/// Only 1bpp and 8bpp indexed formats are told apart. Every other format, including 4bpp
		/// indexed, counts as color.
		/// </summary>
		public static ImageType GetImageType(PixelFormat pixelFormat)
		{
			//Black White Image
			bool isBW = pixelFormat == PixelFormat.Format1bppIndexed;

			//GrayScale
			bool isGrayScale = pixelFormat == PixelFormat.Format8bppIndexed;

			if (isBW)
				return ImageType.BW;
			else if (isGrayScale)
				return ImageType.Gray;
			return ImageType.Color;
		}


		/// <summary>
		/// Builds a saturation matrix for factor s. Each output channel is its input times s, plus
		/// (1 - s) times the luminance of the pixel. With s = 1 it is the identity and with s = 0
		/// every channel becomes luminance. Example: s = 0.5 gives rVal = 0.3086 * 0.5 + 0.5 =
		/// 0.6543.
		/// </summary>
		private static ImageAttributes GetGrayColorImageAttribute(float saturation)
		{            
			ImageAttributes res;

			float r = 1.0f - saturation;
            
			float rValue = _rLuminanceFactor * r;
			float gValue = _gLuminanceFactor * r;
			float bValue = _bLuminanceFactor * r;

			float rVal = rValue + saturation;
			float gVal = gValue + saturation;
			float bVal = bValue + saturation;



			ColorMatrix cm = new ColorMatrix(new float[][] 
				{new float[]{rVal  , rValue  , rValue  ,    0.0f,   0.0f},
				new float[]{gValue  , gVal , gValue  ,    0.0f,   0.0f},
				new float[]{bValue  , bValue  , bVal  ,    0.0f,   0.0f},
				new float[]{0.0f,        0.0f,         0.0f,   1.0f,   0.0f},
				new float[]{0.0f,        0.0f,         0.0f,   0.0f,   1.0f}
			});

			res = new ImageAttributes();
			res.ClearColorKey();

			res.SetColorMatrix(cm);
			return res;
		}

		/// <summary>
		/// Changes the saturation of an image
		/// </summary>
		/// <param name="source">Source image</param>
		/// <param name="saturation">Saturation, between -100 and 100, -100 is grey scale, 0 equal no change,  100 is full over saturation</param>
		/// <returns>New image</returns>
		public static Image SaturateImage(Image source, float saturation)
		{
			if (source == null)
				return source;

			// The factor passed on is saturation / 100, so 100 yields the identity matrix and 0
			// yields pure luminance gray.
			ImageAttributes grayAttributes = GetGrayColorImageAttribute(saturation / 100);

			// Drawing happens on a copy, so the source image is left unchanged.
			Bitmap newSource = new Bitmap(source);
			using (Graphics g = Graphics.FromImage(newSource))
				g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, grayAttributes);
			return newSource;
		}

		/// <summary>
		/// Scales down an Image to a percent of it's source size
		/// </summary>
		/// <param name="image">Source image</param>
		/// <param name="percent">Percentage new size of the source image</param>
		/// <returns></returns>
		public static Bitmap ScaleDownImageToPercent(Bitmap image, float percent)
		{
			// Percent is a fraction, not a percentage: 0.5 halves each side, and a 1000 x 800
			// image becomes 500 x 400. The cast truncates.
			var newWidth = (int)(image.Width * percent);
			var newHeight = (int)(image.Height * percent);
			var result = new Bitmap(newWidth, newHeight);
			var graphic = Graphics.FromImage(result);
			graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphic.DrawImage(image, 0, 0, newWidth, newHeight);
			graphic.Dispose();
			return result;
		}

		public static Bitmap ResizeBitmap(Bitmap bitmap, int nWidth, int nHeight, bool preserveAspectRatio)
		{
			if (bitmap == null)
				return bitmap;

			// A zero width or height returns the input instance itself, not a copy. Callers must
			// not dispose both.
			if (nWidth == 0)
				return bitmap;

			if (nHeight == 0)
				return bitmap;

			if (preserveAspectRatio)
			{
				// When the aspect ratio is kept, the requested size becomes a bounding box and the
				// result can be smaller on one axis.
				Size newSize = ScaleToFit(new Size(nWidth, nHeight), bitmap.Size, 0);
				nWidth = newSize.Width;
				nHeight = newSize.Height;
			}

			// The output is always 32bpp RGB without alpha whatever the input format, so alpha is
			// dropped (Mono's PictureBox does not draw a 24bpp image of its own size).
			Bitmap result = new Bitmap(nWidth, nHeight, PixelFormat.Format32bppRgb);
			using (Graphics g = Graphics.FromImage(result))
				g.DrawImage(bitmap, 0, 0, nWidth, nHeight);
			GC.Collect();
			return result;
		}


		/// <summary>
		/// Changes the Contrast value of an image using FreeImage.NET
		/// </summary>
		/// <param name="bmp"></param>
		/// <param name="contrast"></param>
		/// <returns></returns>
		public static Bitmap AdjustContrast2(Bitmap bmp, int contrast)
		{
			if (bmp == null)
				return null;

			FreeImageBitmap fi = new FreeImageBitmap(bmp);
			fi.AdjustContrast(contrast);
			bmp = fi.ToBitmap();
			fi.Dispose();

			return bmp;
		}

		/// <summary>
		/// Changes the Brightness value of an image using FreeImage.NET
		/// </summary>
		/// <param name="bmp"></param>
		/// <param name="brightness"></param>
		/// <returns></returns>
		public static Bitmap AdjustBrightness2(Bitmap bmp, int brightness)
		{
			if (bmp == null)
				return null;

			FreeImageBitmap fi = new FreeImageBitmap(bmp);
			fi.AdjustBrightness(brightness);
			bmp = fi.ToBitmap();
			fi.Dispose();

			return bmp;
		}

		/// <summary>
		/// Order matters: brightness, then contrast (both in FreeImage), then saturation, then the
		/// color-type conversion, which sees the adjusted pixels.
		/// </summary>
		internal static Image ProcessImage(Bitmap bitmap, int brightness, int contrast, int saturation, string colorType, int threshold)
		{
			if (bitmap == null)
				return null;

			FreeImageBitmap fi = new FreeImageBitmap(bitmap);

			fi.AdjustBrightness(brightness);
			fi.AdjustContrast(contrast);

			bitmap = fi.ToBitmap();
			 
			bitmap = (Bitmap)SaturateImage(bitmap, saturation);
			 
			bitmap = ImageUtil.ChangeColorType(bitmap, colorType, threshold); 

			fi.Dispose();
			return bitmap;

		}

		/// <summary>
		/// Changes the Brightness value of an image
		/// </summary>
		/// <param name="image"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Bitmap AdjustBrightness(Bitmap image, int value)
		{
			float fValue = 0;
			CustomColorMatrix ccm = new CustomColorMatrix();
			// The value is scaled to the 0..1 range of a color matrix. 51 adds 0.2 to each channel and
			// 255 pushes every pixel to white.
			fValue = value / 255.0f;
			ccm.Matrix = new float[][] {
					new float[] {1, 0, 0, 0, 0},
					new float[] {0, 1, 0, 0, 0},
					new float[] {0, 0, 1, 0, 0},
					new float[] {0, 0, 0, 1, 0},
					new float[] {fValue, fValue, fValue, 1, 1}
				};
			return ccm.Apply(image);
		}

		/// <summary>
		/// Rotates the given bitmap in place and returns the same instance.
		/// </summary>
		public static Bitmap RotateImage(Bitmap bitmap, bool isClockwise)
		{
			if (bitmap == null)
				return null;
			bitmap.RotateFlip(isClockwise ? RotateFlipType.Rotate90FlipNone : RotateFlipType.Rotate270FlipNone);

			return bitmap;
		}

		/// <summary>
		/// Gets the correct Codec based on the string extension type
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static ImageCodecInfo GetCodecForString(string type)
		{
			// Matches FormatDescription exactly and case-sensitively, for example "JPEG". Returns
			// null when no encoder matches.
			ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();

			for (int i = 0; i < info.Length; i++)
				if (info[i].FormatDescription.Equals(type))
					return info[i];

			return null;
		}
		/// <summary>
		/// Return a point mapping the center of a rectangle
		/// defined in <see cref="Size"/> object to its center point. 
		/// </summary>
		/// <param name="space">Size of the rectangle to find the center</param>
		/// <param name="bounds">Bounds of the rectangle that must be centered</param>
		/// <returns>The point used by Graphics.DrawImage to center an image</returns>
		internal static Point CenterOffset(Size space, Size bounds)
		{
			Point point = new Point(0, 0);
			
			// Each half is rounded down separately. The result is negative when bounds are larger
			// than space.
			point.X = space.Width / 2 - bounds.Width / 2;

			point.Y = space.Height / 2 - bounds.Height / 2;

			return point;
		}

		/// <summary>
		/// Calculates the size of an image scaled to fit the given space
		/// while it maintains aspect ratio.
		/// </summary>
		/// <param name="orig">Space the image must fit in</param>
		/// <param name="given">Size of the image</param>
		/// <param name="margin">Margin removed from each side of the space</param>
		/// <returns></returns>
		internal static Size ScaleToFit(Size orig, Size given, int margin)
		{
			//Remove the margin from the available space
			orig = new Size(orig.Width - margin * 2, orig.Height - margin * 2);

			//Determine the correct scaling factor
			float horizRatio = (float)given.Width / orig.Width;
			// The larger of the two ratios is kept, so both sides fit. Example: space 150 x 300
			// and image 600 x 400 give ratios 4 and 1.33, so the result is 150 x 100.
			float vertRatio = (float)given.Height / orig.Height;

			// A 0 x 0 image returns the available space unchanged.
			if (horizRatio == 0 && vertRatio == 0)
				return orig;

			if (vertRatio > horizRatio)
			{
				horizRatio = vertRatio;
			}

			//Apply the scaling factor
			return new Size((int)(given.Width / horizRatio), (int)(given.Height / horizRatio));
		}

		private static uint PALETTEINDEX(int r, int g, int b)
		{
			// Packs blue in the low byte, red above it and green above that. For the palettes
			// built here r, g and b are always equal or all 0 or 255, so this channel order does
			// not change the entries.
			return (uint)((b & 255) | ((r & 255) << 8) | ((g & 255) << 16));
		}

		/// <summary>
		/// Returns an indexed image with 1 (black/white) or 8 (gray) bits per pixel.
		/// </summary>
		/// <param name="original"></param>
		/// <param name="bitCount"></param>
		/// <returns></returns>
		private static Bitmap GetIndexedImage(Bitmap original, int bitCount)
		{
			// Only these two depths are allowed, so the color count (2 or 256) always fits the
			// 256-entry table.
			if (bitCount != 1 && bitCount != 8)
				throw new ArgumentException("Only 1 or 8 bits per pixel are supported.", "bitCount");

			int width = original.Width;
			int height = original.Height;
			IntPtr hbitmap = original.GetHbitmap();

			IntPtr bits;
			Bitmap result;

			DibHeader bi = new DibHeader();

			bi.Size = 40;
			bi.Width = width;
			bi.Height = height;
			bi.Planes = 1;
			bi.BitCount = (short)bitCount;
			bi.Compression = BI_RGB;
			// Width is rounded up to a multiple of 8 before dividing by 8. Example: width 10,
			// height 4 gives 16 * 4 / 8 = 8.
			bi.SizeImage = (uint)((((width + 7) & 0xFFFFFFF8) * height) / 8);
			bi.XPelsPerMeter = 1000000;
			bi.YPelsPerMeter = 1000000;

			uint colorCount = 1u << bitCount;
			bi.ColorsUsed = colorCount;
			bi.ColorsImportant = colorCount;
			bi.Palette = new uint[256];

			if (bitCount == 1)
			{
				bi.Palette[0] = PALETTEINDEX(0, 0, 0);
				bi.Palette[1] = PALETTEINDEX(255, 255, 255);
			}
			else
			{
				// Builds a linear gray ramp: entry i holds gray level i, from 0 to 255.
				for (int i = 0; i < colorCount; i++)
				{
					bi.Palette[i] = PALETTEINDEX(i, i, i);
				}
			}

			IntPtr dibSection;
			try
			{
				dibSection = CreateDIBSection(IntPtr.Zero, ref bi, DIB_RGB_COLORS, out bits, IntPtr.Zero, 0);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				// No gdi32/user32 (Mono): the same mapping onto the palette in managed code.
				return GetIndexedImageManaged(original, bitCount);
			}

			IntPtr screenDC = GetDC(IntPtr.Zero);
			IntPtr sourceDC = CreateCompatibleDC(screenDC);
			SelectObject(sourceDC, hbitmap);
			IntPtr targetDC = CreateCompatibleDC(screenDC);
			SelectObject(targetDC, dibSection);
			// BitBlt from the source bitmap into the indexed DIB section, so GDI maps each source
			// color onto the palette.
			BitBlt(targetDC, 0, 0, width, height, sourceDC, 0, 0, SRCCOPY);
			result = System.Drawing.Image.FromHbitmap(dibSection);

			// The device contexts are released before the bitmaps they hold are deleted.
			// FromHbitmap has already copied dibSection, so deleting it does not affect result.
			DeleteDC(sourceDC);
			DeleteDC(targetDC);
			ReleaseDC(IntPtr.Zero, screenDC);

			DeleteObject(hbitmap);
			DeleteObject(dibSection);

			return result;
		}
	


		/// <summary>
		/// Managed equivalent of GetIndexedImage: each pixel takes the palette entry nearest its
		/// gray level (black/white for 1 bit, the gray ramp for 8 bits).
		/// </summary>
		private static Bitmap GetIndexedImageManaged(Bitmap original, int bitCount)
		{
			int width = original.Width;
			int height = original.Height;
			Bitmap source = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(source))
				g.DrawImage(original, new Rectangle(0, 0, width, height));
			BitmapData sourceData = source.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] sourcePix = new byte[sourceData.Stride * height];
			Marshal.Copy(sourceData.Scan0, sourcePix, 0, sourcePix.Length);
			int sourceStride = sourceData.Stride;
			source.UnlockBits(sourceData);
			source.Dispose();

			PixelFormat format = bitCount == 1 ? PixelFormat.Format1bppIndexed : PixelFormat.Format8bppIndexed;
			Bitmap target = new Bitmap(width, height, format);
			ColorPalette palette = target.Palette;
			for (int i = 0; i < palette.Entries.Length; i++)
				palette.Entries[i] = bitCount == 1 ? (i == 0 ? Color.Black : Color.White) : Color.FromArgb(i, i, i);
			target.Palette = palette;

			BitmapData targetData = target.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, format);
			byte[] targetPix = new byte[targetData.Stride * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int i = y * sourceStride + x * 4;
					int gray = (sourcePix[i] + sourcePix[i + 1] + sourcePix[i + 2]) / 3;
					if (bitCount == 8)
						targetPix[y * targetData.Stride + x] = (byte)gray;
					else if (gray >= 128)
						targetPix[y * targetData.Stride + x / 8] |= (byte)(128 >> (x % 8));
				}
			}
			Marshal.Copy(targetPix, 0, targetData.Scan0, targetPix.Length);
			target.UnlockBits(targetData);
			return target;
		}

		/// <summary>
		/// Returns a 1 bit black/white image, pixels brighter than the threshold become white.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="threshold"></param>
		/// <returns></returns>
		private static Bitmap GetThresholdImage(Bitmap bitmap, int threshold)
		{
			Bitmap source = null;

			if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
			{
				// Create new object of Format32bppArgb.
				source = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
				source.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);

				// Convert it.
				using (Graphics g = Graphics.FromImage(source))
					g.DrawImageUnscaled(bitmap, 0, 0);
			}
			else
			{
				source = bitmap;
			}

			// BitmapData for the 32 bit Bitmap.
			BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
				   ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Get total byte size of the pixel data.
			int pixelDataSize = sourceData.Stride * sourceData.Height;

			// Create a temporary memory area holding source pixels
			byte[] sourcePix = new byte[pixelDataSize];

			// Copy pixel data into the array
			System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, sourcePix, 0, pixelDataSize);
			source.UnlockBits(sourceData);

			// Target Bitmap with 1 bit per pixel.
			Bitmap target = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
			BitmapData targetData = target.LockBits(new Rectangle(0, 0, target.Width, target.Height),
				   ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

			int targetDataSize = targetData.Stride * targetData.Height;
			byte[] targetPix = new byte[targetDataSize];

			int height = source.Height;
			int width = source.Width;

			// Compared with the sum of three bytes (0..765), so threshold 0 means the sum must
			// exceed 500.
			threshold = 500 + threshold;

			for (int y = 0; y < height; y++)
			{
				int sourceIndex = y * sourceData.Stride;
				int targetIndex = y * targetData.Stride;
				byte currentByte = 0;  // temp storage for the current target byte
				// Bit mask for the current pixel. The leftmost pixel goes into the highest bit of
				// each target byte.
				int mask = 128; // 1000 0000

				for (int x = 0; x < width; x++)
				{
					// Sums blue, green and red, bytes 0, 1 and 2 of each 4-byte pixel. A set bit
					// (palette entry 1) marks a pixel above the threshold.
					if ((sourcePix[sourceIndex] + sourcePix[sourceIndex + 1] + sourcePix[sourceIndex + 2]) > threshold)
					{
						currentByte += (byte)mask;
					}
					// After 8 pixels the packed byte is stored and the mask restarts at the high
					// bit.
					if (mask == 1)
					{
						targetPix[targetIndex] = currentByte;
						targetIndex++;
						currentByte = 0;
						mask = 128; // 1000 0000
					}
					else
					{
						mask >>= 1;
					}
					sourceIndex += 4;
				}

				// Flushes the last partial byte of a row when the width is not a multiple of 8.
				if (mask != 128)
					targetPix[targetIndex] = currentByte;
			}

		   // Copy the Data blocks.
		   Marshal.Copy(targetPix, 0, targetData.Scan0, targetDataSize);
		   // Unlock the target object
		   target.UnlockBits(targetData);

		   // Return the result.
		   return target;
		}


		/// <summary>
		/// Gets the proportional height based on the width given and the image itself.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		public static int GetProportionalHeight(int width, Bitmap image)
		{
			float ratio;

			// Ratio is width / height. Example: a 600 x 400 image with width 150 gives height 100.
			// Math.Round rounds halves to the nearest even number.
			ratio = Single.Parse(image.Width.ToString()) / image.Height;

			double result = Math.Round((width / ratio));

			return Int32.Parse(result.ToString());
		}

		/// <summary>
		/// Gets the proportional width based on the height given and the image itself.
		/// </summary>
		/// <param name="height"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		public static int GetProportionalWidth(int height, Bitmap image)
		{
			float ratio;
			ratio = Single.Parse(image.Width.ToString()) / image.Height;

			double result = Math.Round(height * ratio);

			return Int32.Parse(result.ToString());
		}

		public static string GetExtension(string filename)
		{
			// Returns the text after the last dot, trimmed and uppercased, or "" when there is no
			// dot.
			int lastDot = filename.LastIndexOf(".", StringComparison.Ordinal);
			if (lastDot > -1)
				return filename.Substring(lastDot + 1).Trim().ToUpper();
			return "";
		}

		/// <summary>
		/// Crops an image to the specified sizing
		/// </summary>
		/// <param name="src"></param>
		/// <param name="cropRect"></param>
		/// <returns></returns>
		public static Bitmap CropImage(Bitmap src, RectangleF cropRect)
		{ 
			if (cropRect.Height <= 0)
				return src;
			if (cropRect.Width <= 0)
				return src;

			// The fractional size is truncated, so a 10.9 x 5.5 rectangle yields a 10 x 5 bitmap.
			Bitmap target = new Bitmap((int)cropRect.Width, (int)cropRect.Height);

			Graphics g = Graphics.FromImage(target);

			try
			{
				g.DrawImage(src, new Rectangle(0, 0, target.Width, target.Height),
									 cropRect,
									 GraphicsUnit.Pixel);
			}
			finally
			{
				if (g != null)
					g.Dispose();
			}

			return target;
		}
		
		/// <summary>
		/// Crops an image to the specified sizing
		/// </summary>
		/// <param name="src">Source to crop</param>
		/// <param name="cropRect">Rectangle with crop sections</param>
		/// <param name="border">Border arround the image</param>
		/// <param name="backColor">Color of the border</param>
		/// <returns></returns>
		public static Bitmap CropImage(Bitmap src, Rectangle cropRect, int border, Color backColor)
		{
			if (cropRect.Width <= 0)
				return src;
			if (cropRect.Height <= 0)
				return src;
			if (border < 0)
				return src;


			// Each side is enlarged by the border, and the crop is drawn offset by it onto the
			// cleared background.
			Bitmap target = new Bitmap(cropRect.Width + (border * 2), cropRect.Height + (border * 2));            
			
			Graphics g = Graphics.FromImage(target);

			try
			{
				g.Clear(backColor);

				g.DrawImage(src, new Rectangle(border, border, cropRect.Width, cropRect.Height),
					cropRect,
					GraphicsUnit.Pixel); 
			}
			finally
			{
				if (g != null)
					g.Dispose();
			}
			return target;
		}

		/// <summary>
		/// Crops the given image to a specified size.
		/// </summary>
		/// <param name="source">The image to crop.</param>
		/// <param name="section">The area to cut out.</param>
		/// <returns>The cropped image.</returns>
		public static Bitmap CropImage(Bitmap source, Rectangle section)
		{
			//First see if it's necessary		
		   if (section.Width == 0 || section.Height == 0)
				return source;		
			// An empty bitmap which will hold the cropped image
			Bitmap bmp = new Bitmap(section.Width, section.Height);		

			Graphics g = Graphics.FromImage(bmp);		

			// Draw the given area (section) of the source image
			// at location 0,0 on the empty bitmap (bmp)
			
		   g.DrawImage(source, new Rectangle(0, 0, section.Width, section.Height), section, GraphicsUnit.Pixel);
			return bmp;
		}


		public static int GetThumbnailHeight(Bitmap bitmap, int width)
		{
			int newHeight;

			newHeight = GetProportionalHeight(width, bitmap);

			// Thumbnails are always 150 wide with height capped at 300. The resize does not keep
			// the aspect ratio, so the cap changes the proportions of very tall images.
			if (newHeight > 300)
				newHeight = 300;

			return newHeight;
		}

		public static Bitmap GetThumbnail(Bitmap bitmap)
		{
			var newHeight = GetThumbnailHeight(bitmap, 150);
			return ResizeBitmap(bitmap, 150, newHeight, false);
		}

		/// <summary>
		/// Retrieves a Grayscaled Version of a given picture
		/// </summary>
		/// <param name="bitmap">Colored image</param>
		/// <returns>Grayscale image</returns>
		private static Bitmap ColorToGreyscale(Bitmap bitmap)
		{
			Bitmap newBitmap;
			Graphics g;

			// Fixed luminance weights (0.3, 0.59, 0.11) copied to all three channels. Alpha is
			// left unchanged.
			ColorMatrix monoMatrix = new ColorMatrix(new[]
				{
					new[] {0.3f,	0.3f,	0.3f,	0,		0},
					new[] {.59f,	.59f,	.59f,	0,		0},
					new[] {.11f,	.11f,	.11f,	0,		0},
					new float[]{0,		0,		0,		1,		0},
					new float[]{0,		0,		0,		0,		1}
				});

			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(monoMatrix);

			newBitmap = new Bitmap(bitmap.Width, bitmap.Height);
			g = Graphics.FromImage(newBitmap);
			g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
			g.Dispose();

			return newBitmap;
		}

		/// <summary>
		/// Changes the pixelformat of an image to the given string value
		/// </summary>
		/// <param name="colorType"></param>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		public static Bitmap ChangePixelFormat(string colorType, Bitmap bitmap)
		{
			// The names are case-sensitive. Any other value leaves the bitmap as it is.
			switch (colorType)
			{
				case "B/W":
					bitmap = GetIndexedImage(bitmap, 1);
					return bitmap;
				case "Gray":
					bitmap = GetIndexedImage(bitmap, 8);
					return bitmap;
				default:
					return bitmap;
			}
		}

		public static Bitmap ChangeColorType(Bitmap bitmap, string colorType, int threshold)
		{
			switch (colorType)
			{
				case "B/W":
					// Images already 1bpp skip thresholding and indexed conversion. Thresholded
					// output is converted again to a 1bpp DIB in ChangePixelFormat.
					if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
						return bitmap;
					bitmap = GetThresholdImage(bitmap, threshold);
					break;
				case "Gray":
					bitmap = ColorToGreyscale(bitmap);
					break;
				default:
					return bitmap;
			}
			return ChangePixelFormat(colorType, bitmap);
		}
		 
		/// <summary>
		/// Based on the EXIF orientation flag, returns the correct rotation value
		/// </summary>
		/// <param name="orientation"></param>
		/// <returns></returns>
		private static RotateFlipType GetProperRotation(string orientation)
		{
			// Int32.Parse throws on non-numeric text. Numbers outside 1..8 fall to no rotation.
			int orientationValue = Int32.Parse(orientation);

			switch (orientationValue)
			{
				// The standard EXIF orientation values 1..8 mapped to the rotation or flip that
				// brings the image upright.
				case 1:
					return RotateFlipType.RotateNoneFlipNone;
				case 2:
					return RotateFlipType.RotateNoneFlipX;
				case 3:
					return RotateFlipType.Rotate180FlipNone;
				case 4:
					return RotateFlipType.Rotate180FlipX;
				case 5:
					return RotateFlipType.Rotate90FlipX;
				case 6:
					return RotateFlipType.Rotate90FlipNone;
				case 7:
					return RotateFlipType.Rotate270FlipX;
				case 8:
					return RotateFlipType.Rotate270FlipNone;
				default:
					return RotateFlipType.RotateNoneFlipNone;
			}
		}


		/// <summary>
		/// Corrects the photo orientation based on the EXIF orientation flag,
		/// or on the given orientation when the image has no such flag.
		/// </summary>
		/// <param name="bitmap">Incoming bitmap image.</param>
		/// <param name="orientation">Orientation to use when the image has no EXIF orientation.</param>
		/// <returns>The bitmap, rotated when needed.</returns>
		internal static Bitmap ApplyExifRotation(Bitmap bitmap, string orientation)
		{
			EXIFextractor exif = new EXIFextractor(ref bitmap, "n");

			RotateFlipType exifRotation, givenRotation;
			// The supplied orientation is used only when the image has no EXIF orientation tag.
			// Either way the bitmap is rotated in place.
			if (exif["Orientation"] == null)
			{
				if (orientation != null)
				{
					givenRotation = GetProperRotation(orientation);
					bitmap.RotateFlip(givenRotation);
				}
			}
			else
			{
				exifRotation = GetProperRotation(exif["Orientation"].ToString());

				if (exifRotation != RotateFlipType.RotateNoneFlipNone)
					bitmap.RotateFlip(exifRotation);
			}

			return bitmap;
		}
		#endregion
	}
}
