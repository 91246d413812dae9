/*
 * Extends PictureBox so its background can be redrawn either as a text label showing the control's
 * Name or as a red cross from corner to corner. Both drawing methods first put a blank bitmap of
 * the control's current size in place, then dispose the old background, and then paint into the
 * new bitmap.
 */
using w;
using System.Drawing;
using System.Windows.Forms;

namespace ExamComponents.CustomControl
{
    public class ExamPictureBox : PictureBox
    {
        internal bool IsSkipped;
        //Оригинальное изображение
        private byte[] originalImage;
        /// <summary>
        /// Anyone can read this, but only code inside this assembly can assign it; the getter
        /// returns the stored array reference itself.
        /// </summary>
        public byte[] OriginalImage
        {
            get { return originalImage; }
            internal set { originalImage = value; }
        }
        internal void DrawNameLabel()
        {
            Image previous = this.BackgroundImage;
            // A zero width or height makes the Bitmap constructor throw, so call this only after
            // the control has a real size.
            this.BackgroundImage = new Bitmap(Width, Height);
            previous?.Dispose();
            using (Font font = new Font(ResourceStrings.bfv(10406), 9f))
            {
                using (Graphics graphics = Graphics.FromImage(this.BackgroundImage))
                {
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    graphics.DrawString(this.Name, font, Brushes.Black, 10, 10);
                }
            }
        }
        internal void DrawCross()
        {
            Image previous = this.BackgroundImage;
            this.BackgroundImage = new Bitmap(Width, Height);
            previous?.Dispose();
            using (Font font = new Font(ResourceStrings.bfv(10406), 9f))
            {
                using (Pen pen = new Pen(Brushes.Red))
                {
                    using (Graphics graphics = Graphics.FromImage(this.BackgroundImage))
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        graphics.DrawLine(pen, 0, 0, Width, Height);
                        graphics.DrawLine(pen, Width, 0, 0, Height);
                    }
                }
            }
        }
    }
}
