using System.Drawing;
using System.Drawing.Drawing2D;

namespace MivaToNS.Util
{
    internal static class DeskewUtil
    {
        /// <summary>
        /// Rotates the image by the angle in degrees (clockwise) around its centre, on a white
        /// canvas of the same size. An angle of 0 returns the image unchanged.
        /// </summary>
        internal static Bitmap Deskew(Bitmap image, float angle)
        {
            if (angle == 0)
                return image;

            Bitmap result = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform(image.Width / 2f, image.Height / 2f);
                g.RotateTransform(angle);
                g.TranslateTransform(-image.Width / 2f, -image.Height / 2f);
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            return result;
        }
    }
}
