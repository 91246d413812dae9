using System;
using System.Drawing;
using System.Windows.Forms;
using Touchless.Vision.Camera;
using System.Drawing.Imaging;

namespace TwainCapture
{
    public class ImageUtil
    {
        /// <summary>
        /// Matches FormatDescription exactly and case-sensitively, e.g. "JPEG"; returns null when
        /// no encoder matches.
        /// </summary>
        public static ImageCodecInfo GetCodecForString(string type)
        {
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            for (var i = 0; i < info.Length; i++)
            {
                string intInfo = info[i].FormatDescription;
                string stringType = type;

                if (intInfo == stringType)
                    return info[i];
            }
            return null;
        }

        public static int GetProportionalHeight(int width, Bitmap image)
        {
            float ratio = 0;
            int imageOriginalWidth;
            imageOriginalWidth = image.Width;
            // ratio is width over height, so a 1600x1200 image gives 1.333 and a width of 150 maps
            // to a height of 113.
            ratio = (float.Parse(imageOriginalWidth.ToString()) / image.Height);
            // A zero-height image makes ratio infinite or NaN, and parsing the rounded value back
            // to int then fails.
            double newScaledHeight = Math.Round(width / ratio);
            return int.Parse(newScaledHeight.ToString());
        }
        
        public static int GetProportionalWidth(int height, Bitmap image)
        {
            float ratio = 0;
            int imageOriginalWidth = image.Width;
            ratio = (float.Parse(imageOriginalWidth.ToString()) / image.Height);
            double newScaledWidth = Math.Round(height * ratio);
            return int.Parse(newScaledWidth.ToString());
        }

        public static int GetThumbnailHeight(Bitmap bitmap, int width)
        {
            int height;
            height = ImageUtil.GetProportionalHeight(width, bitmap);
            // Height is capped at 300 while width stays fixed, so very tall images are squashed
            // rather than kept proportional.
            if (height > 300)
                height = 300;
            return height;            
        }

        /// <summary>
        /// A null bitmap or a zero dimension returns the input unchanged, so callers may receive
        /// the same instance instead of a copy.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
        {
            if (b != null)
            {
                if (nWidth != 0)
                {
                    if (nHeight != 0)
                    {
                        Bitmap result = new Bitmap(nWidth, nHeight);
                        using (Graphics g = Graphics.FromImage((Image)result))
                        {
                            g.DrawImage(b, 0, 0, nWidth, nHeight);
                        }
                        return result;
                    }
                    else
                        return b;
                }
                else
                    return b;
            }
            else
                return b;
        }

        public static void DisplayThumbnail(CustomPictureBox cpb)
        {
            cpb.PictureBox.BackgroundImageLayout = ImageLayout.Stretch;
            // Uses a fixed 150-pixel width, matching GetThumbnail.
            int height = ImageUtil.GetThumbnailHeight(cpb.BitmapInfo.Thumbnail, 150);
            cpb.PictureBox.BackgroundImage = cpb.BitmapInfo.Thumbnail;
            cpb.SetSize(150, height);
        }

        public static Bitmap GetThumbnail(Bitmap bitmap)
        {
            int height = ImageUtil.GetThumbnailHeight(bitmap, 150);
            return ResizeBitmap(bitmap, 150, height);
        }

        public static Bitmap GetBitmap(BitmapInfo bitmapInfo)
        {
            // Cloning lets the caller dispose or change the result without touching the stored
            // image.
            Bitmap bitmap = (Bitmap)bitmapInfo.BitmapImage.Clone();
            return bitmap;
        }
    }
}
