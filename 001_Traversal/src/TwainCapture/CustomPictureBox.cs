/*
 * A user control that lays a thick rectangle outline over a picture box, marking the image as
 * selected. The outline's colour doubles as the editable flag: red means editable. When the
 * picture box's background image changes, the picture box, its containing control and the outline
 * are resized to fit the image. Callers switch the outline between editable and non-editable, or
 * show and hide it.
 */
using Microsoft.VisualBasic.PowerPacks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace TwainCapture
{
    public class CustomPictureBox : UserControl
    {
        private BitmapInfo bitmapInfo;
        private IContainer components;
        private ShapeContainer shapeContainer1;
        private RectangleShape rectangleShape1;
        protected PictureBox pictureBox1;
        public RectangleShape Rectangle
        {
            get
            {
                return rectangleShape1;
            }
        }
        public BitmapInfo BitmapInfo
        {
            get
            {
                return bitmapInfo;
            }
            set
            {
                bitmapInfo = value;
            }
        }
        public PictureBox PictureBox
        {
            get
            {
                return pictureBox1;
            }
        }
        /// <summary>
        /// Turning editing off only changes the colour and leaves visibility alone, so an outline
        /// shown while editable stays visible in sky blue.
        /// </summary>
        public void SetIsEditable(bool isEditable)
        {
            if (isEditable)
            {
                Rectangle.BorderColor = Color.Red;
                Rectangle.Visible = true;
            }
            else
            {
                Rectangle.BorderColor = Color.SkyBlue;
            }
        }
        /// <summary>
        /// Read from the border colour, so anything that sets the outline to red also makes this
        /// true.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return Rectangle.BorderColor == Color.Red;
            }
        }
        /// <summary>
        /// A 100x80 image gives a 100x80 client area and a 115x95 parent, with the outline at (1,1)
        /// sized 107x87 so it surrounds the picture.
        /// </summary>
        public void SetSize(int width, int height)
        {
            pictureBox1.ClientSize = new Size(width, height);
            pictureBox1.Parent.Size = new Size(width + 15, height + 15);
            Rectangle.SetBounds(1, 1, width + 7, height + 7);
        }
        private void pictureBox1_BackgroundImageChanged(object sender, EventArgs e)
        {
            this.SetSize(pictureBox1.BackgroundImage.Width, pictureBox1.BackgroundImage.Height);
        }
        /// <summary>
        /// Flips visibility, and works whether or not the control is editable.
        /// </summary>
        public void ShowHideSelection()
        {
            Rectangle.Visible = !Rectangle.Visible;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            if (!d.ac.rl(12))
            {
                return;
            }
            shapeContainer1 = new ShapeContainer();
            rectangleShape1 = new RectangleShape();
            pictureBox1 = new PictureBox();
            ((ISupportInitialize)pictureBox1).BeginInit();
            this.SuspendLayout();
            shapeContainer1.Location = new Point(0, 0);
            shapeContainer1.Margin = new Padding(0);
            shapeContainer1.Name = d.ac.rm(1098);
            shapeContainer1.Shapes.AddRange(new Shape[]
            {
                rectangleShape1
            });
            shapeContainer1.Size = new Size(168, 168);
            shapeContainer1.TabIndex = 0;
            shapeContainer1.TabStop = false;
            rectangleShape1.BorderColor = Color.LightSkyBlue;
            rectangleShape1.BorderWidth = 5;
            rectangleShape1.Location = new Point(2, 1);
            rectangleShape1.Name = d.ac.rm(1132);
            rectangleShape1.Size = new Size(160, 160);
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.Location = new Point(4, 4);
            pictureBox1.Margin = new Padding(0);
            pictureBox1.Name = d.ac.rm(1166);
            pictureBox1.Size = new Size(150, 150);
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            pictureBox1.BackgroundImageChanged += new EventHandler(pictureBox1_BackgroundImageChanged);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(pictureBox1);
            this.Controls.Add(shapeContainer1);
            this.Name = d.ac.rm(1192);
            this.Size = new Size(168, 168);
            ((ISupportInitialize)pictureBox1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
