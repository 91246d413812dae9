using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using MivaTo;
using MivaToNS;
using ExamComponents.CustomControl;
using ExamLayout;
using DocumentManagement;
using Storage;
using BelreTo.Forms;

namespace ExamComponents
{
    public class ExamPreview : UserControl
    {
        /// <summary>
        /// Set once per load; slot lookups by name rely on every control being named after its
        /// layout item.
        /// </summary>
        private ExamDefinition examDefinition;
        private f.ColorScheme colorScheme;
        private Control activeContainer;
        private System.Drawing.Size lastImageSize;
        private System.ComponentModel.IContainer components;

        public ExamPreview()
        {
            InitializeComponent();
            colorScheme = new f.ColorScheme();
            this.Paint += ExamPreview_Paint;
        }

        /// <summary>
        /// Handles the Paint event of the preview and draws the background grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
        private void ExamPreview_Paint(object sender, PaintEventArgs e)
        {
            // Grid lines are 15 pixels apart.
            DrawGrid(e.Graphics, 15);
        }

        /// <summary>
        /// Draws a dotted grid over the whole control.
        /// </summary>
        /// <param name="graphics">The graphics to draw on.</param>
        /// <param name="step">The distance between the grid lines.</param>
        private void DrawGrid(Graphics graphics, int step)
        {
            Pen pen = new Pen(Color.FromArgb(230, 230, 230), 1f);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            // A single loop covers both axes, so it must run to the larger side. For example, on a
            // 782 x 445 control vertical and horizontal lines are drawn up to 782.
            int max = Math.Max(this.Width, this.Height);

            for (int x = 0; x < max; x += step)
            {
                graphics.DrawLine(pen, x, 0, x, this.Height);
                graphics.DrawLine(pen, 0, x, this.Width, x);
            }

            pen.Dispose();
        }

        /// <summary>
        /// Handles the MouseLeave event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void Control_MouseLeave(object sender, EventArgs e)
        {
            // Removes the highlight before the field is cleared; clearing the field first would
            // leave the old border on screen.
            SetActiveContainer(null);
            activeContainer = null;
        }

        /// <summary>
        /// Rebuilds the picture boxes from the given exam definition.
        /// </summary>
        /// <param name="definition">The exam definition holding the layout items.</param>
        internal void LoadPages(ExamDefinition definition)
        {
            examDefinition = definition;
            // Old slots are removed before the new template's slots are added, so names stay
            // unique among the controls.
            this.Controls.Clear();
            this.SuspendLayout();

            foreach (LayoutItem item in examDefinition.GetItems())
            {
                // Each control takes its item's name, which later lookups through
                // Controls[item.GetName()] depend on.
                ExamPictureBox pictureBox = GetExamPictureBox(item);
                this.Controls.Add(pictureBox);
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Converts image to byte array.
        /// </summary>
        /// <param name="image">The image which will be converted.</param>
        /// <returns>Byte representation of the image.</returns>
        private byte[] BitmapToByteArray(Image image)
        {
            ImageConverter imageConverter = new ImageConverter();
            return (byte[])imageConverter.ConvertTo(image, typeof(byte[]));
        }

        /// <summary>
        /// Places the image into the first picture box that is neither marked nor filled.
        /// </summary>
        /// <param name="image">The image which will be placed.</param>
        /// <returns><c>true</c> if a picture box took the image; otherwise, <c>false</c>.</returns>
        internal bool ApplyImageToPages(Bitmap image)
        {
            bool result = false;
            // Taken before WriteImage rotates the image in place.
            this.lastImageSize = image.Size;

            // Slots are filled in layout order. The first slot that is neither marked as skipped
            // nor already holding an image gets the capture.
            foreach (LayoutItem item in examDefinition.GetItems())
            {
                ExamPictureBox examPictureBox = (ExamPictureBox)(this.Controls[item.GetName()]);

                // A marked slot counts as skipped and never takes a capture.
                if (examPictureBox.IsSkipped == true)
                {
                    continue;
                }

                if (examPictureBox.Image != null)
                {
                    continue;
                }

                // The displayed image is the same object as the argument, and WriteImage rotates
                // it in place. The caller's bitmap is therefore changed too.
                examPictureBox.Image = image;
                // The bytes are taken before any rotation or resize, so OriginalImage always keeps
                // the untransformed capture. Swapping, the measuring view and storage all rebuild
                // from it.
                examPictureBox.OriginalImage = this.BitmapToByteArray(image);
                this.WriteImage(examPictureBox);
                result = true;
                break;
            }

            return result;
        }

        /// <summary>
        /// Writes the image to the given picture box.
        /// </summary>
        /// <param name="pictureBox">The picture box.</param>
        private void WriteImage(ExamPictureBox pictureBox)
        {
            // The order is rotation, then flip, then mirror. RotateFlip changes the image in
            // place, and the same order is used in the measuring view, the composite and storage
            // so they all match the screen.
            ApplyRotation(pictureBox.Image, FindContainer(pictureBox.Name).GetRotation());
            ApplyFlip(pictureBox.Image, FindContainer(pictureBox.Name).Flip);
            ApplyMirror(pictureBox.Image, FindContainer(pictureBox.Name).Mirror);

            // Scales the display copy to the slot size. OriginalImage keeps full resolution.
            pictureBox.Image = ImageUtil.ResizeBitmap((Bitmap)pictureBox.Image,
                                                       pictureBox.Width,
                                                       pictureBox.Height,
                                                       true);

            GC.Collect();
        }

        /// <summary>
        /// Apply mirroring to given Image if users wants.
        /// </summary>
        /// <param name="img">The image which will be mirrored.</param>
        /// <param name="isMirror">if set to <c>true</c> user wants to do mirroring.</param>
        private void ApplyMirror(Image img, bool isMirror)
        {
            if (img != null)
            {
                if (isMirror == true)
                {
                    // Rotating 180 degrees and flipping on X gives a vertical flip.
                    img.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }
        }

        /// <summary>
        /// Flips the image according to the given values. Image cannot flipped
        /// if it is null.
        /// </summary>
        /// <param name="img">The img which will be flipped.</param>
        /// <param name="upDown">Do flip.</param>
        private void ApplyFlip(Image img, bool upDown)
        {
            if (img == null)
            {
                return;
            }

            if (upDown == false)
            {
                return;
            }

            // Flip is a horizontal mirror about the vertical axis.
            img.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>
        /// Applies the given rotation to the image.
        /// </summary>
        /// <param name="img">The image which will be rotated.</param>
        /// <param name="rot">The rotation angle.</param>
        private void ApplyRotation(Image img, LayoutItem.RotationAngle rot)
        {
            if (img == null)
            {
                return;
            }

            switch (rot)
            {
                case LayoutItem.RotationAngle.Rotate90:
                    // Rotate90 is applied as Rotate270 in GDI+ terms. Rotate180 is Rotate180, and
                    // any other value leaves the image unchanged.
                    img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;

                case LayoutItem.RotationAngle.Rotate180:
                    img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
            }
        }

        /// <summary>
        /// Finds the container by Name.Returns null if none of the container is
        /// matched.
        /// </summary>
        /// <param name="name">The name of the Container.</param>
        /// <returns>
        /// Layout item which contains the adjusted values.
        /// </returns>
        private LayoutItem FindContainer(string name)
        {
            foreach (LayoutItem item in examDefinition.GetItems())
            {
                // Names come from the same layout items as the controls, so a control built by
                // LoadPages always finds its item here.
                if (item.GetName().Equals(name))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Default Creator for PicturBox.
        /// </summary>
        /// <param name="item">The layout item.</param>
        /// <returns></returns>
        private ExamPictureBox GetExamPictureBox(LayoutItem item)
        {
            var pictureBox = new ExamPictureBox();
            pictureBox.Paint += new PaintEventHandler(PictureBox_Paint);
            pictureBox.DoubleClick += PictureBox_DoubleClick;
            // A click toggles the skip mark. The mark can only change while the slot has no image.
            pictureBox.Click += PictureBox_Click;
            pictureBox.MouseMove += PictureBox_MouseMove;
            pictureBox.MouseLeave += Control_MouseLeave;
            pictureBox.AllowDrop = true;
            pictureBox.DragOver += PictureBox_DragOver;
            pictureBox.DragDrop += PictureBox_DragDrop;

            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox.Name = item.GetName();
            pictureBox.BackColor = Color.LightGray;

            pictureBox.ContextMenuStrip = GetCtxMenuStrip();
            // Size and position come straight from the template, in control pixels.
            pictureBox.Size = item.GetSize();
            pictureBox.Location = item.GetPosition();
            pictureBox.DrawNameLabel();
            return pictureBox;
        }

        /// <summary>
        /// Toggles the mark of an empty container when the user clicks it.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PictureBox_Click(object sender, EventArgs e)
        {

            ExamPictureBox pictureBox = (ExamPictureBox)sender;

            // A filled slot cannot be marked. Its image must be cleared first.
            if (pictureBox.OriginalImage != null)
            {
                return;
            }

            if (pictureBox.IsSkipped == true)
            {
                pictureBox.IsSkipped = false;
                pictureBox.DrawNameLabel();
                return;
            }

            pictureBox.IsSkipped = true;
            pictureBox.DrawCross();
        }

        /// <summary>
        /// Handles the MouseMove event of the pictureBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void PictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            ExamPictureBox pictureBox;

            // Dragging with the left button starts a move, but only from a filled slot. Any other
            // movement just highlights the slot under the pointer.
            if (e.Button == MouseButtons.Left)
            {
                pictureBox = (ExamPictureBox)sender;
                if (pictureBox.Image != null)
                {
                    pictureBox.DoDragDrop(pictureBox, DragDropEffects.Move);
                }
            }
            else
            {
                this.SetActiveContainer((Control)sender);
            }
        }

        /// <summary>
        /// Highlights the given container and removes the highlight of the
        /// previously active one.
        /// </summary>
        /// <param name="control">The control which will be set active.</param>
        private void SetActiveContainer(Control control)
        {
            // Skips redrawing while the pointer stays over the same slot.
            if (activeContainer == control)
            {
                return;
            }

            if (activeContainer != null)
            {
                // The border is drawn with CreateGraphics and does not last. Invalidate repaints
                // the slot so the old highlight goes away.
                DrawPictureContainerBorder(activeContainer, 0, ButtonBorderStyle.None);
                activeContainer.Invalidate();
            }

            if (control == null)
            {
                return;
            }

            DrawPictureContainerBorder(control, 3, ButtonBorderStyle.Solid);
            activeContainer = control;
        }

        /// <summary>
        /// Draws the picture container border.
        /// </summary>
        /// <param name="control">The control which will be drawn.</param>
        /// <param name="borderSize">Size of the border.</param>
        /// <param name="borderStyle">The style of the border.</param>
        private void DrawPictureContainerBorder(Control control, int borderSize, ButtonBorderStyle borderStyle)
        {
            ExamPictureBox pictureBox = (ExamPictureBox)control;
            // Drawing happens outside Paint, so the next repaint of the slot erases this border.
            var g = pictureBox.CreateGraphics();

            ControlPaint.DrawBorder(g, pictureBox.ClientRectangle,
                                        colorScheme.GetControlHighlightColor(),
                                        borderSize,
                                        borderStyle,
                                        colorScheme.GetControlHighlightColor(),
                                        borderSize,
                                        borderStyle,
                                        colorScheme.GetControlHighlightColor(),
                                        borderSize,
                                        borderStyle,
                                        colorScheme.GetControlHighlightColor(),
                                        borderSize,
                                        borderStyle
                                        );

            g.Dispose();
        }

        /// <summary>
        /// Handles the DragDrop event of the Picture control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void PictureBox_DragDrop(object sender, DragEventArgs e)
        {

            ExamPictureBox source, target;
            target = (ExamPictureBox)sender;

            if ((e.Data.GetDataPresent(typeof(ExamPictureBox))))
            {

                source = (ExamPictureBox)e.Data.GetData(typeof(ExamPictureBox));
                // Dropping a slot onto itself does nothing.
                if (!source.Equals(target))
                {
                    SwapPictureBoxImages(source, target);
                }

            }

        }

        /// <summary>
        /// Swaps the picture box images between each other.
        /// </summary>
        /// <param name="pictureBox1">The first picture box.</param>
        /// <param name="pictureBox2">The second picture box.</param>
        private void SwapPictureBoxImages(ExamPictureBox pictureBox1, ExamPictureBox pictureBox2)
        {
            // Two empty slots have nothing to swap. If only one is filled, the image moves and the
            // source slot becomes empty.
            if ((pictureBox1.Image == null) && (pictureBox2.Image == null))
            {
                return;
            }

            // Slot 2's bytes are saved before they are overwritten so that slot 1 can receive
            // them.
            byte[] originalImage = pictureBox2.OriginalImage;

            // Both displayed images are rebuilt from the unrotated bytes. WriteImage then applies
            // each target slot's own rotation, flip and mirror.
            pictureBox2.Image = this.GetPictureBoxImage(pictureBox1.OriginalImage);
            pictureBox2.OriginalImage = pictureBox1.OriginalImage;

            pictureBox1.Image = this.GetPictureBoxImage(originalImage);
            pictureBox1.OriginalImage = originalImage;

            WriteImage(pictureBox1);
            WriteImage(pictureBox2);
        }

        /// <summary>
        /// Gets the image from a byte array.
        /// </summary>
        /// <param name="byteArrayIn">The byte array in.</param>
        /// <returns>Image decpicted from the Byteimage (byteArrayIn)</returns>
        private Image GetPictureBoxImage(byte[] byteArrayIn)
        {
            if (byteArrayIn == null)
            {
                return null;
            }
            else
            {
                // The stream is not disposed. GDI+ needs the stream to stay open for as long as
                // the image is used.
                var stream = new MemoryStream(byteArrayIn);
                return (Bitmap)Image.FromStream(stream);
            }

        }

        /// <summary>
        /// Allows moving an image while it is dragged over a picture box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DragEventArgs"/> instance containing the event data.</param>
        private void PictureBox_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Handles the Paint event of the pictureBox control and draws its border.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
        private void PictureBox_Paint(object sender, PaintEventArgs e)
        {
            Color clr = Color.Gray;
            int size = 1;

            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;

            ControlPaint.DrawBorder(e.Graphics, ((ExamPictureBox)sender).ClientRectangle,
                            clr,
                            size, ButtonBorderStyle.Solid,
                            clr, size, ButtonBorderStyle.Solid,
                            clr, size, ButtonBorderStyle.Solid,
                            clr, size, ButtonBorderStyle.Solid
                            );
        }

        /// <summary>
        /// Gets the ContextMenuStrip to given PictureBox, which Shows
        /// the RulerView and Clear Image in the ContextMenuStrip.
        /// </summary>
        /// <returns>A built ContextMenuStrip for its only friend pictureBox.</returns>
        private ContextMenuStrip GetCtxMenuStrip()
        {
            ContextMenuStrip ctxMenuStrip = new ContextMenuStrip();
            // The first item opens the measuring view and the second clears the slot.
            var rulerItem = ctxMenuStrip.Items.Add(w.ResourceStrings.GetString(9480));
            var clearItem = ctxMenuStrip.Items.Add(w.ResourceStrings.GetString(9506));

            rulerItem.Click += RulerViewMenuItem_Click;
            clearItem.Click += ClearImageMenuItem_Click;
            return ctxMenuStrip;
        }

        /// <summary>
        /// Opens a new Windows form which helps user to draw some lines on the
        /// the captured image.
        /// </summary>
        /// <param name="arg">The picture box whose image is shown.</param>
        private void MivaTo_MarkingTool(object arg)
        {
            var picBox = (ExamPictureBox)arg;

            // Empty slots do not open the measuring view.
            if (picBox.OriginalImage != null)
            {
                try
                {
                    // A fresh full-resolution copy is used, so the view gets the same orientation
                    // as the slot without its reduced size.
                    var image = (Bitmap)GetPictureBoxImage(picBox.OriginalImage);
                    ApplyRotation(image, FindContainer(picBox.Name).GetRotation());
                    ApplyFlip(image, FindContainer(picBox.Name).Flip);
                    ApplyMirror(image, FindContainer(picBox.Name).Mirror);

                    RulerView rv = new RulerView(image);
                    rv.ShowDialog();
                }
                catch (Exception ex)
                {
                    // Failures are only logged, so a bad image does not close the capture screen.
                    SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(9522) + ex.Message);
                    SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(9604) + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the ruler view menu item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RulerViewMenuItem_Click(object sender, EventArgs e)
        {
            // The menu is opened from a picture box, so SourceControl is the slot that was
            // clicked.
            Control sourceControl = ((ContextMenuStrip)((ToolStripItem)sender).GetCurrentParent()).SourceControl;
            MivaTo_MarkingTool(sourceControl);
        }

        /// <summary>
        /// Handles the Click event of the clear image menu item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ClearImageMenuItem_Click(object sender, EventArgs e)
        {
            var dest = ((ExamPictureBox)((ContextMenuStrip)((ToolStripItem)sender).GetCurrentParent()).SourceControl);

            // The skip mark is kept when the image is cleared. A marked slot shows its cross
            // again.
            dest.Image = null;
            dest.OriginalImage = null;

            if (dest.IsSkipped == true)
            {
                dest.DrawCross();
                return;
            }

            dest.DrawNameLabel();
        }

        /// <summary>
        /// Handles the DoubleClick event of the picture box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void PictureBox_DoubleClick(object sender, EventArgs e)
        {
            MivaTo_MarkingTool(sender);
        }

        /// <summary>
        /// Creates a bitmap of the given size with a black background and the
        /// source image drawn at its top left corner.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <param name="width">Width of the new image.</param>
        /// <param name="height">Height of the new image.</param>
        /// <returns>The enlarged image.</returns>
        private Bitmap ExtendBitmap(Bitmap source, int width, int height)
        {
            Bitmap result = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(result);

            try
            {
                graphics.Clear(Color.Black);
                // The source keeps its native size at the top left. Any extra area stays black.
                graphics.DrawImage(source, 0, 0, source.Width, source.Height);
            }
            finally
            {
                if (graphics != null) { graphics.Dispose(); };
            }

            return result;
        }

        /// <summary>
        /// Resizes the image to the given size.
        /// </summary>
        /// <param name="source">The source image.</param>
        /// <param name="width">Width of the new image.</param>
        /// <param name="height">Height of the new image.</param>
        /// <returns>The resized image.</returns>
        private Bitmap ResizeBitmap(Bitmap source, int width, int height)
        {
            Bitmap result = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(result);

            try
            {
                graphics.DrawImage(source, 0, 0, width, height);
            }
            finally
            {
                if (graphics != null) { graphics.Dispose(); };
            }

            return result;
        }

        /// <summary>
        /// Builds one image holding all containers at their layout positions.
        /// </summary>
        /// <returns>The composed image, or null if there is no container.</returns>
        internal Bitmap RenderCompositeImage()
        {
            // Every slot image is shrunk to 60% before it is placed.
            float percent = 0.6f;
            int scale = 0;
            Point minPosition = new Point(int.MaxValue, int.MaxValue);
            Bitmap resultImage = null;
            Graphics graphics = null;

            foreach (LayoutItem item in this.examDefinition.GetItems())
            {
                Bitmap bitmap = null;
                ExamPictureBox pBox = (ExamPictureBox)this.Controls[item.GetName()];

                if (pBox.OriginalImage != null)
                {
                    bitmap = ImageUtil.ScaleDownImageToPercent((Bitmap)GetPictureBoxImage(pBox.OriginalImage), percent);
                }
                else
                {
                    bitmap = ImageUtil.ScaleDownImageToPercent((Bitmap)CreateBlankImage(lastImageSize), percent);
                }

                ApplyRotation(bitmap, FindContainer(pBox.Name).GetRotation());
                ApplyFlip(bitmap, FindContainer(pBox.Name).Flip);
                ApplyMirror(bitmap, FindContainer(pBox.Name).Mirror);

                // The layout-to-pixel factor is fixed by the first slot that gives a positive
                // value. For example, a 2000 px wide capture at 60% is 1200 px, and over a slot
                // 100 wide that gives floor(1200 / 100) = 12. An image narrower than the slot
                // gives 1, not 0, so the slots keep their template size.
                if (scale <= 0)
                {
                    double imageWidth = bitmap.Size.Width;
                    scale = Math.Max(1, (int)Math.Floor(imageWidth / item.GetSize().Width));
                }

                // Template coordinates are multiplied by the same factor, so the relative layout
                // is kept. With scale 12, a slot at (10, 20) is drawn at (120, 240).
                int posXi = item.GetPosition().X * scale;
                int posYi = item.GetPosition().Y * scale;
                int sizeXi = item.GetSize().Width * scale;
                int sizeYi = item.GetSize().Height * scale;

                // Grows the canvas before drawing, because its size is only known after each slot
                // is placed.
                EnsureCanvasSize(ref graphics, ref resultImage, posXi, posYi, sizeXi, sizeYi);

                if (posXi < minPosition.X)
                {
                    minPosition.X = posXi;
                }

                if (posYi < minPosition.Y)
                {
                    minPosition.Y = posYi;
                }

                // Each image is stretched to its scaled slot rectangle, even if its aspect ratio
                // differs.
                bitmap = ResizeBitmap(bitmap, sizeXi, sizeYi);
                graphics.DrawImage(bitmap, new Rectangle(posXi, posYi, sizeXi, sizeYi), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
                bitmap.Dispose();
            }

            if (graphics != null)
            {
                graphics.Dispose();
            }

            // Null only when the template has no items.
            if (resultImage == null)
            {
                return resultImage;
            }

            // The empty margin above and to the left of the nearest slots is cropped away. The
            // smaller of the two offsets is passed as the border width, for example 120 for a
            // minimum position of (120, 240).
            int border = Math.Min(minPosition.X, minPosition.Y);
            Rectangle rect = new Rectangle(minPosition.X, minPosition.Y, resultImage.Width - minPosition.X, resultImage.Height - minPosition.Y);
            resultImage = ImageUtil.CropImage(resultImage, rect, border, Color.Black);

            return resultImage;
        }

        /// <summary>
        /// Makes sure the composed image is large enough to hold the given area,
        /// creating or enlarging it as needed.
        /// </summary>
        /// <param name="graphics">The graphics of the composed image.</param>
        /// <param name="canvas">The composed image.</param>
        /// <param name="x">The left position of the area.</param>
        /// <param name="y">The top position of the area.</param>
        /// <param name="width">The width of the area.</param>
        /// <param name="height">The height of the area.</param>
        private void EnsureCanvasSize(ref Graphics graphics, ref Bitmap canvas, int x, int y, int width, int height)
        {
            if (canvas == null)
            {
                // The first canvas is just large enough for the first slot, measured from the
                // origin, and is filled with black.
                canvas = new Bitmap(x + width, y + height);
                graphics = Graphics.FromImage(canvas);
                graphics.Clear(Color.Black);
            }
            else
            {
                int maxWidth = Math.Max(x + width, canvas.Width);
                int maxHeight = Math.Max(y + height, canvas.Height);

                if ((maxWidth > canvas.Width) || (maxHeight > canvas.Height))
                {
                    // The enlarged copy keeps the old content at the top left and fills new area
                    // with black. The old graphics and bitmap are released, and the graphics are
                    // recreated on the enlarged bitmap.
                    Bitmap extended = ExtendBitmap(canvas, maxWidth, maxHeight);
                    graphics.Dispose();
                    canvas.Dispose();
                    canvas = extended;
                    graphics = Graphics.FromImage(canvas);
                }
            }
        }

        /// <summary>
        /// Collects the images of all containers as storage items.
        /// </summary>
        /// <returns></returns>
        internal List<BelreTo.Data.StorageItem> CollectStorageItems()
        {
            List<BelreTo.Data.StorageItem> storageItems = new List<BelreTo.Data.StorageItem>();

            // With no capture so far, nothing is stored, not even blank images.
            if (lastImageSize.Width == 0 || lastImageSize.Height == 0)
            {
                return storageItems;
            }

            try
            {
                foreach (LayoutItem item in examDefinition.GetItems())
                {
                    Image loadedImage = null;
                    ExamPictureBox pBox = (ExamPictureBox)this.Controls[item.GetName()];

                    if (pBox.OriginalImage != null)
                    {
                        loadedImage = GetPictureBoxImage(pBox.OriginalImage);
                    }
                    else
                    {
                        loadedImage = CreateBlankImage(lastImageSize);
                    }

                    // The same transform order as on screen. The stored image is full resolution,
                    // not the display copy.
                    ApplyRotation(loadedImage, FindContainer(pBox.Name).GetRotation());
                    ApplyFlip(loadedImage, FindContainer(pBox.Name).Flip);
                    ApplyMirror(loadedImage, FindContainer(pBox.Name).Mirror);

                    // A new GUID gives each image a unique storage key.
                    string name = Guid.NewGuid().ToString();
                    DocumentManager.Instance().SetObject(name, BelreTo.Utils.TwUtil.ImageToByte(loadedImage));
                    BelreTo.Data.StorageItem storeItem = new BelreTo.Data.StorageItem(DocumentManager.Instance(), name, null);
                    storageItems.Add(storeItem);

                }
            }
            catch (Exception ex)
            {
                SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(9682) + ex.Message);
                SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(9770) + ex.StackTrace);
                TwMessageBox.Show(w.ResourceStrings.GetString(9854), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            try
            {
                // The composite is built only when the setting is on and at least one slot image
                // was stored. It is always added last.
                if ((MivaToNS.Persistence.SettingsXmlStore.Create().XRaySection.GenerateCompositeImage) && (storageItems.Count > 0))
                {
                    var compositeImage = RenderCompositeImage();

                    if (compositeImage != null)
                    {
                        string name = Guid.NewGuid().ToString();
                        DocumentManager.Instance().SetObject(name, BelreTo.Utils.TwUtil.ImageToByte(compositeImage));
                        BelreTo.Data.StorageItem storeItem = new BelreTo.Data.StorageItem(DocumentManager.Instance(), name, null);
                        storageItems.Add(storeItem);

                        compositeImage.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(9922) + ex.Message);
                SessionStore.GetInstance().LogMessage(w.ResourceStrings.GetString(10016) + ex.StackTrace);
                TwMessageBox.Show(w.ResourceStrings.GetString(10106), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return storageItems;
        }

        /// <summary>
        /// Creates a black image of the given size.
        /// </summary>
        /// <param name="size">The size of the image.</param>
        /// <returns>
        /// Black image
        /// </returns>
        private Image CreateBlankImage(Size size)
        {
            Bitmap bitmap = null;
            Graphics gpx = null;

            // Size must be positive in both directions. CollectStorageItems checks this for
            // lastImageSize, but RenderCompositeImage does not.
            bitmap = new Bitmap(size.Width, size.Height);

            gpx = Graphics.FromImage(bitmap);

            try
            {
                gpx.Clear(Color.Black);
            }

            finally
            {
                if (gpx != null) { gpx.Dispose(); };
            }

            return bitmap;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged
        /// resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ExamPreview
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = w.ResourceStrings.GetString(10180);
            this.Size = new System.Drawing.Size(782, 445);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
