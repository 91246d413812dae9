/*
 * Lets the user draw a rectangular selection over a picture box, then move or resize it with eight
 * handles, and converts it between control coordinates and background-image coordinates. On mouse
 * down, the anchor found by CheckResizeSide during hover is frozen, and the box is snapshotted
 * into preResizeLocation. OnMouseMove then rebuilds the box from that snapshot plus the cursor's
 * offset from the press point. OnMouseUp clears the anchor, or raises the right-click event when
 * the release lands inside a real selection. After each geometry change, the handle rectangles are
 * repositioned by UpdateSelectionRectangles and OnPaint redraws them. All mouse handling is
 * skipped while SelectionEnabled is false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelreTo.Controls
{
    public class TwSelectablePictureBox : System.Windows.Forms.PictureBox
    {
        #region Custom properties

        /// <summary>
        /// Flags, so a corner handle sets two side bits (Top | Left for the top-left corner); Move
        /// is a separate bit for dragging the whole box.
        /// </summary>
        [Flags]
        enum ResizeAnchors
        {
            None = 0,
            Top = 1,
            Right = 2,
            Bottom = 4,
            Left = 8,
            Move = 16
        }

        /// <summary>
        /// Client point of the last press while selection is enabled; every drag delta in
        /// OnMouseMove is measured from here.
        /// </summary>
        Point mouseDownLocation;
        RectangleF topMiddleResizeRectangle;
        RectangleF topRightResizeRectangle;
        RectangleF rightMiddleResizeRectangle;
        RectangleF bottomRightResizeRectangle;
        RectangleF bottomMiddleResizeRectangle;
        RectangleF bottomLeftResizeRectangle;
        RectangleF leftMiddleResizeRectangle;
        RectangleF topLeftResizeRectangle;
        /// <summary>
        /// Current selection in control client coordinates; a zero width or height means nothing is
        /// selected and OnPaint draws nothing.
        /// </summary>
        RectangleF selectionBox;
        /// <summary>
        /// Control size recorded at the previous size change; OnSizeChanged divides the new size by
        /// it to rescale the box.
        /// </summary>
        Size selectionOriginalSize;

        /// <summary>
        /// Anchor under the cursor while hovering, set by CheckResizeSide and reset to None on
        /// mouse up.
        /// </summary>
        ResizeAnchors pictureBoxResizeAnchor = ResizeAnchors.None;

        readonly Size selectionBoxFixedSize;
        readonly Size resizeHandleSize;

        Brush selectionLineBrush;
        Brush selectionDotBrush;
        Brush selectedBrush;
        /// <summary>
        /// Client point of the last right-button release inside the selection; the context menu
        /// opens here.
        /// </summary>
        Point mouseClickLocation = new Point();
        /// <summary>
        /// True between press and release; it stops CheckResizeSide from changing the anchor
        /// mid-drag.
        /// </summary>
        bool mouseDownOnPic = false;
        /// <summary>
        /// Snapshot of the box at the press (or on hover over the box); moves and resizes are
        /// applied to this, not to the live box, so deltas don't accumulate.
        /// </summary>
        RectangleF preResizeLocation;

        #endregion Custom Properties

        /// <summary>
        /// Sets default brushes (black lines, white handles, a white fill at alpha 64), the left
        /// button for new selections, and the default cursor for off-box hovering.
        /// </summary>
        public TwSelectablePictureBox()
        {
            selectionLineBrush = new SolidBrush(Color.Black);
            selectionDotBrush = new SolidBrush(Color.White);
            selectedBrush = new SolidBrush(Color.FromArgb(64, Color.White));
            selectionRightClickEventDelegates = new EventHandlerList();
            SelectionMouseButton = MouseButtons.Left;
            defaultResizeCursor = Cursors.Default;
        }

        #region Custom Events
        /// <summary>
        /// One static key shared by all instances; each instance keeps its own handlers under it in
        /// its own EventHandlerList.
        /// </summary>
        static readonly object selectionRightClickEventKey = new object();

        /// <summary>
        /// Gets or Sets the mouse button used to create a selection
        /// </summary>
        public MouseButtons SelectionMouseButton { get; internal set; }

        /// <summary>
        /// The handler is stored in an EventHandlerList under a static key.
        /// </summary>
        public event EventHandler OnSelectionRightClick
        {
            // Handlers added under the same key are combined, so several subscribers all run on a
            // right-click.
            add { selectionRightClickEventDelegates.AddHandler(TwSelectablePictureBox.selectionRightClickEventKey, value); }
            remove { selectionRightClickEventDelegates.RemoveHandler(TwSelectablePictureBox.selectionRightClickEventKey, value); }
        }

        #endregion Custom Events

        #region Custom methods and sub procedures
        /// <summary>
        /// Opens the menu at the point saved by the last right-button release inside the selection.
        /// </summary>
        internal void ShowSelectionRightClickContextMenu(ContextMenu contextMenu)
        {
            contextMenu.Show(this, mouseClickLocation);
        }

        /// <summary>
        /// Returns the rectangle area of the selected portion of the PictureBox in the original 
        /// Image size
        /// </summary>
        /// <param name="IsOriginalImageScale">TRUE to scale image selection to Background image</param>
        internal RectangleF GetSelectionScaled(bool IsOriginalImageScale)
        {
            /// Use the ratio of the background image size to the size of the PictureBox
            /// to calculate the difference in scale.
            double originalHeightScale, originalWidthScale;

            // Without scaling, or with no background image, the box is returned in control
            // coordinates unchanged.
            if (!IsOriginalImageScale || BackgroundImage == null)
                return selectionBox;

            // Example: an 800x600 image in a 400x300 control gives a scale of 2 on both axes, so
            // the selection (100,50,200,150) becomes (200,100,400,300).
            originalWidthScale = (double)BackgroundImage.Size.Width / Width;
            originalHeightScale = (double)BackgroundImage.Size.Height / Height;

            return new RectangleF((float)(selectionBox.Location.X * originalWidthScale), 
                                    (float)(selectionBox.Location.Y * originalHeightScale), 
                                    (float)(selectionBox.Size.Width * originalWidthScale), 
                                    (float)(selectionBox.Size.Height * originalHeightScale));
        }

        /// <summary>
        /// Sets the location and size of the active box area on the picture box
        /// </summary>
        /// <param name="location">The location to place the selection box</param>
        internal void SetSelectionLocation(RectangleF location)
        {
            // Only the box is replaced; handles move on the next UpdateSelectionRectangles, and
            // the control repaints on the next Invalidate.
            selectionBox = location;
        }

        /// <summary>
        /// Hides the active box area on the picture box
        /// </summary>
        internal void Unselect()
        {
            // A zero-size box makes OnPaint skip all selection drawing.
            selectionBox = new RectangleF(0f, 0f, 0f, 0f);
            Invalidate();
        }

        /// <summary>
        /// Gets the location and size of the active box area on the picture box in the original
        /// Image scale
        /// </summary>
        public RectangleF GetSelectionRectangleF()
        {
            // Returns image coordinates when a background image is set, and control coordinates
            // otherwise.
            return GetSelectionScaled(true);
        }

        /// <summary>
        /// Sets the location and size of the active box area from a rectangle in the original
        /// Image scale
        /// </summary>
        /// <param name="location">The location to place the selection box</param>
        internal void SetSelectionLocationScaled(RectangleF location)
        {
            // The scaled box must be followed by a handle update and a repaint, or the handles
            // would stay at the old position.
            selectionBox = scaleSelectionToPictureBox(location);
            UpdateSelectionRectangles();
            Invalidate();
        }

        /// <summary>
        /// Inverse of GetSelectionScaled: it multiplies by control size over image size. It reads
        /// BackgroundImage with no null fallback, so an image must be set before calling.
        /// </summary>
        private RectangleF scaleSelectionToPictureBox(RectangleF location)
        {
            /// Use the ratio of the size of the PictureBox to the background image size
            /// to calculate the difference in scale.
            double originalHeightScale, originalWidthScale;

            // Example: a 400x300 control over an 800x600 image gives 0.5, so the image rectangle
            // (200,100,400,300) maps to (100,50,200,150).
            originalWidthScale = (double)Width / BackgroundImage.Size.Width;
            originalHeightScale = (double)Height / BackgroundImage.Size.Height;

            return new RectangleF((float)(location.Location.X * originalWidthScale),
                                    (float)(location.Location.Y * originalHeightScale),
                                    (float)(location.Size.Width * originalWidthScale),
                                    (float)(location.Size.Height * originalHeightScale));
        }

        #endregion Custom methods and sub procedures

        #region Backbone methods

        /// <summary>
        /// Overrides paint method
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g;

            // The base paints the image first, so the selection is drawn over it.
            base.OnPaint(pe);

            if (selectionBox.Width > 0f && selectionBox.Height > 0f)
            {
                g = pe.Graphics;
                // Outline lines go first; the translucent fill and then the handle squares are
                // painted over them.
                DrawRectangleLines(g);

                g.FillRectangle(selectedBrush, selectionBox);
                g.FillRectangle(selectionDotBrush, topLeftResizeRectangle);
                g.FillRectangle(selectionDotBrush, topMiddleResizeRectangle);
                g.FillRectangle(selectionDotBrush, topRightResizeRectangle);
                g.FillRectangle(selectionDotBrush, rightMiddleResizeRectangle);
                g.FillRectangle(selectionDotBrush, bottomRightResizeRectangle);
                g.FillRectangle(selectionDotBrush, bottomMiddleResizeRectangle);
                g.FillRectangle(selectionDotBrush, bottomLeftResizeRectangle);
                g.FillRectangle(selectionDotBrush, leftMiddleResizeRectangle);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            /// Scale the box along with the picture box, so that it keeps covering the
            /// same part of the image.
            double originalHeightScale, originalWidthScale;
            Size currentSize;

            base.OnSizeChanged(e);

            // The box is rescaled only if a selection exists, so an empty box stays empty.
            if (selectionBox.Size != new Size(0, 0))
            {
                currentSize = Size;
                // Example: a control going from 400x300 to 800x600 doubles the box's position and
                // size, so it keeps covering the same image area.
                originalWidthScale = (double)currentSize.Width / selectionOriginalSize.Width;
                originalHeightScale = (double)currentSize.Height / selectionOriginalSize.Height;

                selectionBox = new RectangleF((float)(selectionBox.X * originalWidthScale),
                                              (float)(selectionBox.Y * originalHeightScale),
                                              (float)(selectionBox.Width * originalWidthScale),
                                              (float)(selectionBox.Height * originalHeightScale));
                UpdateSelectionRectangles();
                Invalidate();
            }

            // Recorded on every size change, including when there is no selection, so the next
            // rescale uses the latest size.
            selectionOriginalSize = Size;
        }

        /// <summary>
        /// Mouse move over the picture box
        /// </summary>
        /// <param name="e">Mouse Event args</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            /// Use the mouse down location to calculate the cursor distance moved to the current
            /// mouse position.  We resize the selection by modifying its location and size
            /// relative to the selection as it was on mouse down.

            Point mouseCurrentPosition;
            // True when the anchor frozen at press includes any side bit, meaning a handle drag
            // rather than a move or a new selection.
            bool resizingSide;

            if (SelectionEnabled)
            {
                mouseCurrentPosition = e.Location;
                // Updates the hover anchor and cursor; during a press it returns at once, so the
                // frozen anchor governs the drag.
                CheckResizeSide(mouseCurrentPosition);

                resizingSide = HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Top)
                    || HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Bottom)
                    || HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Right)
                    || HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Left);

                // Handle and move drags only respond to the left button, whatever
                // SelectionMouseButton is.
                if (resizingSide && e.Button == MouseButtons.Left)
                {
                    float diffLeft = 0f;
                    float diffTop = 0f;
                    float resizeWidth = 0f;
                    float resizeHeight = 0f;

                    if (HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Top))
                    {
                        // Top edge: pressing at y=100 and moving to y=80 gives diffTop -20 and
                        // resizeHeight +20, so the top rises 20 pixels while the bottom stays put.
                        diffTop = mouseCurrentPosition.Y - mouseDownLocation.Y;
                        resizeHeight = mouseDownLocation.Y - mouseCurrentPosition.Y;
                    }
                    else if (HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Bottom))
                    {
                        // Bottom edge: only the height changes, by the vertical offset; the top
                        // stays where it was.
                        resizeHeight = mouseCurrentPosition.Y - mouseDownLocation.Y;
                    }

                    if (HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Right))
                    {
                        resizeWidth = mouseCurrentPosition.X - mouseDownLocation.X;
                    }
                    else if (HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Left))
                    {
                        // Left edge mirrors the top: x moves with the cursor and width changes by
                        // the opposite amount, so the right edge stays fixed.
                        diffLeft = mouseCurrentPosition.X - mouseDownLocation.X;
                        resizeWidth = mouseDownLocation.X - mouseCurrentPosition.X;
                    }

                    // Built from the press-time snapshot, so each move event replaces the geometry
                    // rather than adding to it.
                    selectionBox.Location = new PointF(preResizeLocation.X + diffLeft, preResizeLocation.Y + diffTop);
                    selectionBox.Size = new SizeF(preResizeLocation.Size.Width + resizeWidth, preResizeLocation.Size.Height + resizeHeight);
                }
                else if (HasAnchor(pictureBoxResizeAnchorAtPress, ResizeAnchors.Move) && e.Button == MouseButtons.Left)
                {
                    // Move keeps the snapshot's size and only shifts its origin by the cursor
                    // offset.
                    float diffLeft = mouseCurrentPosition.X - mouseDownLocation.X;
                    float diffTop = mouseCurrentPosition.Y - mouseDownLocation.Y;

                    selectionBox.Location = new PointF(preResizeLocation.X + diffLeft, preResizeLocation.Y + diffTop);
                }
                else if (e.Button == SelectionMouseButton && (pictureBoxResizeAnchorAtPress == ResizeAnchors.None || !selectionBox.Contains(e.Location)))
                {
                    // A drag that began away from the box follows the cursor, inward too. Min and
                    // Abs let the drag go in any direction and still give a top-left origin and a
                    // positive size.
                    selectionBox.Location = new Point(Math.Min(mouseDownLocation.X, mouseCurrentPosition.X), Math.Min(mouseDownLocation.Y, mouseCurrentPosition.Y));
                    // Example: a press at (50,40) with the cursor at (20,70) gives origin (20,40)
                    // and size 30x30.
                    selectionBox.Size = new Size(Math.Abs(mouseDownLocation.X - mouseCurrentPosition.X), Math.Abs(mouseDownLocation.Y - mouseCurrentPosition.Y));
                }

                // Handles and the repaint are refreshed on every move while enabled, even when no
                // drag branch ran.
                UpdateSelectionRectangles();
                Invalidate();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Mouse down on the selection box returns a location of the mouse for the beginning of the new size of the box
        /// </summary>
        /// <param name="e">Mouse Event Args for location</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDownOnPic = true;

            if (SelectionEnabled)
            {
                // Only the selection button snapshots the box; with no handle or box under the
                // cursor it also starts a new selection, collapsing the old box to zero size.
                if (SelectionMouseButton == e.Button)
                {
                    preResizeLocation = selectionBox;

                    if (pictureBoxResizeAnchor == ResizeAnchors.None)
                    {
                        Cursor = Cursors.Cross;
                        selectionBox.Size = new SizeF(0f, 0f);
                    }
                }

                // The anchor is frozen for any button, so OnMouseMove knows which kind of drag
                // this press started.
                pictureBoxResizeAnchorAtPress = pictureBoxResizeAnchor;
                mouseDownLocation = e.Location;
                this.Invalidate();
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Mouse up to complete the resize event
        /// </summary>
        /// <param name="e">Mouse Event Args for location</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            float areaToCheck;
            EventHandler handler;

            mouseDownOnPic = false;

            if (SelectionEnabled)
            {
                // A right-button release inside a selection larger than one square pixel raises
                // the event and returns early, skipping the anchor reset below.
                if (e.Button == MouseButtons.Right)
                {
                    areaToCheck = selectionBox.Width * selectionBox.Height;

                    if (selectionBox.Contains(e.Location) && areaToCheck > 1f)
                    {
                        mouseClickLocation = e.Location;
                        // The delegate stored under the key is null when no handler is attached,
                        // hence the check before invoking.
                        handler = (EventHandler)selectionRightClickEventDelegates[TwSelectablePictureBox.selectionRightClickEventKey];

                        if (handler != null)
                            handler.Invoke("", e);

                        base.OnMouseUp(e);
                        return;
                    }
                }

                // After a normal release, the snapshot matches the final box, and hovering
                // restarts with no anchor.
                preResizeLocation = selectionBox;
                pictureBoxResizeAnchor = ResizeAnchors.None;
            }

            base.OnMouseUp(e);
        }

        #endregion Backbone methods

        #region Properties
        /// <summary>
        /// Stores subscribers of OnSelectionRightClick; created in the constructor.
        /// </summary>
        protected EventHandlerList selectionRightClickEventDelegates;

        #endregion Properties

        #region Global variables

        /// <summary>
        /// Cursor shown when the pointer is over neither a handle nor the box; set by
        /// SetResizeCursor.
        /// </summary>
        Cursor defaultResizeCursor;
        /// <summary>
        /// Gates all selection handling in the mouse overrides; off by default, so the control acts
        /// as a plain picture box until enabled.
        /// </summary>
        internal bool SelectionEnabled = false;

        #endregion Global variables

        #region PictureBox Resizing Routines

        /// <summary>
        /// Anchor captured at mouse down, read by OnMouseMove for the whole drag.
        /// </summary>
        ResizeAnchors pictureBoxResizeAnchorAtPress;

        /// <summary>
        /// Reports the hover anchor, which is non-None while the cursor is over a handle or the box
        /// and no release has cleared it.
        /// </summary>
        internal bool IsResizeAnchorSet()
        {
            if (pictureBoxResizeAnchor != ResizeAnchors.None)
                return true;

            return false;
        }

        bool HasAnchor(ResizeAnchors anchors, ResizeAnchors anchor)
        {
            // True if any bit of anchor is set in anchors; for single-bit arguments, that means
            // the flag is present.
            return (anchors & anchor) != 0;
        }

        void CheckResizeSide(Point mouseLocation)
        {
            /// Keep the current anchor while a mouse button is held down on the picture box
            if (mouseDownOnPic)
                return;

            // Checked in order, first match wins: corners and edge handles come before the box
            // body, so a point on both a handle and the box resizes rather than moves.
            if (topLeftResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNWSE;
                pictureBoxResizeAnchor = ResizeAnchors.Top | ResizeAnchors.Left;
            }
            else if (bottomRightResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNWSE;
                pictureBoxResizeAnchor = ResizeAnchors.Right | ResizeAnchors.Bottom;
            }
            else if (bottomMiddleResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNS;
                pictureBoxResizeAnchor = ResizeAnchors.Bottom;
            }
            else if (bottomLeftResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNESW;
                pictureBoxResizeAnchor = ResizeAnchors.Bottom | ResizeAnchors.Left;
            }
            else if (leftMiddleResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeWE;
                pictureBoxResizeAnchor = ResizeAnchors.Left;
            }
            else if (rightMiddleResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeWE;
                pictureBoxResizeAnchor = ResizeAnchors.Right;
            }
            else if (topRightResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNESW;
                pictureBoxResizeAnchor = ResizeAnchors.Top | ResizeAnchors.Right;
            }
            else if (topMiddleResizeRectangle.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeNS;
                pictureBoxResizeAnchor = ResizeAnchors.Top;
            }
            else if (selectionBox.Contains(mouseLocation))
            {
                Cursor = Cursors.SizeAll;
                pictureBoxResizeAnchor = ResizeAnchors.Move;
                // Hovering over the body also takes a snapshot, so a move that starts here begins
                // from the current box.
                preResizeLocation = selectionBox;
            }
            else
            {
                // Off the selection, the anchor is cleared, and the next press with the selection
                // button starts a new box.
                pictureBoxResizeAnchor = ResizeAnchors.None;
                Cursor = defaultResizeCursor;
            }
        }

        /// <summary>
        /// Places the resize handles around the selection box
        /// </summary>
        public void UpdateSelectionRectangles()
        {
            // Each handle is centred on its point of the box (corner or edge midpoint) by
            // subtracting half the handle's own size; only locations change, never handle sizes.
            topLeftResizeRectangle.Location = new PointF(selectionBox.Location.X - topLeftResizeRectangle.Size.Width / 2f,
                                                         selectionBox.Location.Y - topLeftResizeRectangle.Size.Height / 2f);

            topMiddleResizeRectangle.Location = new PointF(selectionBox.Location.X + selectionBox.Size.Width / 2f - topMiddleResizeRectangle.Size.Width / 2f,
                                                           selectionBox.Location.Y - topMiddleResizeRectangle.Size.Height / 2f);

            topRightResizeRectangle.Location = new PointF(selectionBox.Location.X + selectionBox.Size.Width - topRightResizeRectangle.Size.Width / 2f,
                                                          selectionBox.Location.Y - topRightResizeRectangle.Size.Height / 2f);

            rightMiddleResizeRectangle.Location = new PointF(selectionBox.Location.X + selectionBox.Size.Width - rightMiddleResizeRectangle.Width / 2f,
                                                             selectionBox.Location.Y + selectionBox.Size.Height / 2f - rightMiddleResizeRectangle.Height / 2f);

            bottomRightResizeRectangle.Location = new PointF(selectionBox.Location.X + selectionBox.Size.Width - bottomRightResizeRectangle.Width / 2f,
                                                             selectionBox.Location.Y + selectionBox.Size.Height - bottomRightResizeRectangle.Height / 2f);

            bottomMiddleResizeRectangle.Location = new PointF(selectionBox.Location.X + selectionBox.Size.Width / 2f - bottomMiddleResizeRectangle.Width / 2f,
                                                              selectionBox.Location.Y + selectionBox.Size.Height - bottomMiddleResizeRectangle.Height / 2f);

            bottomLeftResizeRectangle.Location = new PointF(selectionBox.Location.X - bottomLeftResizeRectangle.Width / 2f,
                                                            selectionBox.Location.Y + selectionBox.Size.Height - bottomLeftResizeRectangle.Height / 2f);

            leftMiddleResizeRectangle.Location = new PointF(selectionBox.Location.X - leftMiddleResizeRectangle.Width / 2f,
                                                            selectionBox.Location.Y + selectionBox.Size.Height / 2f - leftMiddleResizeRectangle.Height / 2f);
        }
        #endregion PictureBox Resizing Routines

        #region Painting
        /// <summary>
        /// Draws one segment between the centres of two handle rectangles; the outline is built
        /// from these segments rather than drawn as a rectangle.
        /// </summary>
        void DrawRectangleLines(Graphics graphics, Pen pen, RectangleF rectangleIn, RectangleF rectangleOut)
        {
            PointF lineStart, lineEnd;

            lineStart = new PointF(rectangleIn.Location.X + rectangleIn.Width / 2f, rectangleIn.Location.Y + rectangleIn.Height / 2f);
            lineEnd = new PointF(rectangleOut.Location.X + rectangleOut.Width / 2f, rectangleOut.Location.Y + rectangleOut.Height / 2f);

            graphics.DrawLine(pen, lineStart, lineEnd);
        }

        void DrawRectangleLines(Graphics graphics)
        {
            // Created per paint and disposed at the end, so no pen is kept between repaints.
            Pen pen = new Pen(selectionLineBrush, 1.5f);

            // Segments run handle to handle around the perimeter, tracing the selection's outline
            // through the edge midpoints.
            DrawRectangleLines(graphics, pen, topLeftResizeRectangle, topMiddleResizeRectangle);
            DrawRectangleLines(graphics, pen, topMiddleResizeRectangle, topMiddleResizeRectangle);
            DrawRectangleLines(graphics, pen, topMiddleResizeRectangle, topRightResizeRectangle);
            DrawRectangleLines(graphics, pen, topRightResizeRectangle, rightMiddleResizeRectangle);
            DrawRectangleLines(graphics, pen, rightMiddleResizeRectangle, bottomRightResizeRectangle);
            DrawRectangleLines(graphics, pen, bottomRightResizeRectangle, bottomMiddleResizeRectangle);
            DrawRectangleLines(graphics, pen, bottomMiddleResizeRectangle, bottomLeftResizeRectangle);
            DrawRectangleLines(graphics, pen, leftMiddleResizeRectangle, bottomLeftResizeRectangle);
            DrawRectangleLines(graphics, pen, topLeftResizeRectangle, leftMiddleResizeRectangle);

            pen.Dispose();
        }
    
        #endregion

        /// <summary>
        /// Stores the off-box cursor and applies it at once, so it shows before the next hover
        /// check.
        /// </summary>
        internal void SetResizeCursor(Cursor cursor)
        {
            defaultResizeCursor = cursor;
            this.Cursor = defaultResizeCursor;
        }
    }
}
