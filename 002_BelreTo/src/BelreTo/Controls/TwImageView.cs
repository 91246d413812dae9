/*
 * Shows an image on a child selectable picture box inside a gray panel, and lets the user zoom,
 * pan, select and paint black censor rectangles over it. LoadImage keeps a BMP copy of the image
 * in a memory stream, replaces the picture box through ClearPictures and SetPreviewImage, and
 * centers it; ResetToOriginal and GetOriginalImage decode that copy again. In fit mode
 * SetFrameProp sizes the box to the panel; otherwise ZoomBase scales it around the cursor using
 * the shared percentage _fZoomFactor, which GetDefZoomPercent steps up or down. The mouse handlers
 * share prevPoint, _onDrawing and onBitmap: a left press starts either a censor rectangle or a
 * drag, moves update it, and release paints the rectangle into the preview bitmap and raises
 * OnCensor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using BelreTo.Styles;
using BelreTo.Utils;
using System.Runtime.CompilerServices;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace BelreTo.Controls
{
    public class TwImageView : TwPanel
    {
        #region minZoomFactor
        /// <summary>
        /// Lower bound that GetDefZoomPercent checks before shrinking; the check comes before the
        /// 10 percent cut, so 2.1 still shrinks to about 1.89.
        /// </summary>
        const int minZoomFactor = 2;
        #endregion

        #region fileds
        /// <summary>
        /// Zoom as a percent of the image's pixel size, so 100 shows it at actual size;
        /// SetFrameProp sets it from the fit ratio and GetDefZoomPercent changes it in steps.
        /// </summary>
        private double _fZoomFactor;
        private ITwStyle _sTheme;
        private TwSelectablePictureBox _previewPicture;
        /// <summary>
        /// Holds the BMP encoding of the image last passed to LoadImage; it is read from position 0
        /// each time it is decoded.
        /// </summary>
        private MemoryStream _originalImageStream;
        private bool _fitToPanel;
        /// <summary>
        /// True while a left-button drag is moving the picture box; MouseDown sets it and MouseUp
        /// clears it.
        /// </summary>
        private bool onBitmap;
        /// <summary>
        /// Drag anchor in picture box coordinates, i.e. the point of the image that should stay
        /// under the cursor.
        /// </summary>
        private Point _newMousePosition;
        /// <summary>
        /// Guards isZooming in ZoomBase.
        /// </summary>
        private Object lockingObject;
        private bool isZooming;
        private ContextMenu _menu;
        /// <summary>
        /// When true, a right click on a selection shows the menu built in SetupCropCM.
        /// </summary>
        public bool ContextMenuEnabled;
        /// <summary>
        /// Picture box client point where the censor rectangle started, in displayed pixels rather
        /// than image pixels.
        /// </summary>
        private Point prevPoint;
        /// <summary>
        /// Start and end corners of the censor rectangle in image pixels; each MouseMove during
        /// drawing updates it and OnCensor handlers receive it.
        /// </summary>
        private KeyValuePair<Point, Point> previousRectangleData;
        /// <summary>
        /// True between a censor press and its release; while set, previewPicture_Paint draws the
        /// live rectangle.
        /// </summary>
        private bool _onDrawing;
        /// <summary>
        /// Size of the last image shown, compared in the PreviewImage setter to decide whether the
        /// frame must be refitted.
        /// </summary>
        private Size _previewSize;
        private bool _useCensorTool;
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwImageView()
        {
            lockingObject = new Object();
            _originalImageStream = new MemoryStream();
            SetupCropCM();
        }

        #region events handlers
        /// <summary>
        /// Each event keeps its handlers in its own EventHandlerList under a static key; the
        /// raising code reads the entry by that key and gets null when nobody subscribed.
        /// </summary>
        private static readonly Object ImageCropEvent = new Object();
        protected EventHandlerList imageCropEventDelegates = new EventHandlerList();

        public event EventHandler<TALBEVANCropEventArgs> OnImageCrop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                imageCropEventDelegates.AddHandler(ImageCropEvent, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                imageCropEventDelegates.RemoveHandler(ImageCropEvent, value);
            }
        }

        private static readonly Object BrushEvent = new Object();
        protected EventHandlerList brushEventDelegates = new EventHandlerList();

        public event EventHandler<TALBEVANBrushEventArgs> OnCensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                brushEventDelegates.AddHandler(BrushEvent, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                brushEventDelegates.RemoveHandler(BrushEvent, value);
            }
        }

        private static readonly Object ImageResizeEvent = new Object();
        protected EventHandlerList imageResizeEventDelegates = new EventHandlerList();

        public event EventHandler OnImageResize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                imageResizeEventDelegates.AddHandler(ImageResizeEvent, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                imageResizeEventDelegates.RemoveHandler(ImageResizeEvent, value);
            }
        }
        #endregion

        #region properties
        public RectangleF SelectionRectangle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new RectangleF(0, 0, 0, 0);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Fit mode turns scrolling off because the picture box is then sized to lie inside the
        /// panel; both modes recompute size and position through SetFrameProp.
        /// </summary>
        public bool FitToPanel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fitToPanel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                AutoScroll = !value;
                _fitToPanel = value;
                SetFrameProp();
            }
        }

        public Image PreviewImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the picture box's background bitmap itself, so drawing on the result (as
                // MouseUp does) changes what is shown; before any image is loaded a new 1x1 bitmap
                // is returned.
                if (_previewPicture != null && _previewPicture.BackgroundImage != null)
                    return (Bitmap)_previewPicture.BackgroundImage;

                return new Bitmap(1, 1);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Ignored until LoadImage has created the picture box.
                if (_previewPicture == null)
                    return;

                _previewPicture.BackgroundImage = TwUtil.Indexed2Image(value, PixelFormat.Format32bppArgb);

                // The frame is refitted only when the size changes, so a same-size edit keeps the
                // current zoom and position.
                if (_previewSize != value.Size)
                    SetFrameProp();

                _previewSize = _previewPicture.BackgroundImage.Size;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetToOriginal()
        {
            // Save in LoadImage leaves the stream positioned at its end, so it is rewound before
            // decoding.
            _originalImageStream.Position = 0;
            // LoadImage re-encodes the decoded copy into a fresh stream and rebuilds the picture
            // box.
            LoadImage(Image.FromStream(_originalImageStream));
        }
        #endregion

        #region public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableSelection(bool enabled)
        {
            if (_previewPicture == null)
                return;

            _previewPicture.SelectionEnabled = enabled;

            if (!enabled)
                _previewPicture.Unselect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelection(RectangleF selectionRect)
        {
            _previewPicture.SetSelectionLocationScaled(selectionRect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rectangle GetSelection()
        {
            // Rounds each value of the scaled selection, e.g. (10.4, 20.6, 99.7, 50.2) becomes
            // (10, 21, 100, 50).
            return Rectangle.Round(_previewPicture.GetSelectionScaled(true));
        }

        /// <summary>
        /// When on, the picture box shows a cross cursor and a left press-drag-release draws a
        /// censor rectangle instead of dragging the image.
        /// </summary>
        public bool UseCensorTool
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _useCensorTool; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_previewPicture != null)
                {
                    if (value == true)
                    {
                        _previewPicture.SetResizeCursor(Cursors.Cross);
                    }
                    else
                    {
                        _previewPicture.SetResizeCursor(Cursors.Default);
                    }
                }

                _useCensorTool = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Image GetOriginalImage()
        {
            _originalImageStream.Position = 0;
            return Image.FromStream(_originalImageStream);
        }

        #endregion

        #region Cropping of image

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadImage(Image image)
        {
            // The incoming image is kept in a new _originalImageStream as BMP, for ResetToOriginal
            // and GetOriginalImage, which decode it from the start.
            _originalImageStream = new MemoryStream();
            image.Save(_originalImageStream, ImageFormat.Bmp);
            // The old picture box is removed and disposed first, so its handlers go with it;
            // SetPreviewImage then builds a new one at the image's pixel size.
            ClearPictures();
            SetPreviewImage(image);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFrameProp()
        {
            if (_previewPicture == null || _previewPicture.BackgroundImage == null)
                return;

            // Fit ratio with a 20 pixel margin: for a 820x620 panel and a 1600x1200 image both
            // ratios are 0.5, and the smaller ratio always wins so the whole image fits.
            double widthRes = (double)(Width - 20) / _previewPicture.BackgroundImage.Width;
            double heightRes = (double)(Height - 20) / _previewPicture.BackgroundImage.Height;

            double zoomFactor = Math.Min(widthRes, heightRes);
            zoomFactor = Math.Round(zoomFactor, 2, MidpointRounding.ToEven);

            if (FitToPanel)
            {
                // Fit mode sets the box size directly, e.g. 1600x1200 at 0.5 becomes 800x600, and
                // the stretched background scales with it.
                int height = Convert.ToInt32(_previewPicture.BackgroundImage.Height * zoomFactor);
                int width = Convert.ToInt32(_previewPicture.BackgroundImage.Width * zoomFactor);
                _previewPicture.Size = new Size(width, height);

                CenterImage();
                Invalidate();
            }
            else
            {
                // Otherwise the ratio becomes a whole percent, e.g. 0.5 gives 50, and ZoomBase
                // applies it.
                _fZoomFactor = (int)(zoomFactor * 100);
                ZoomBase(_fZoomFactor);
                // ZoomBase places the box relative to the cursor, so it is centered again
                // afterwards.
                CenterImage();
            }

            PerformLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResizeImage(int newWidth, int newHeight)
        {
            // Works on the shown bitmap, so censor marks already painted are kept; LoadImage then
            // makes the result the new original, which ResetToOriginal returns from then on.
            Image img = TwUtil.ResizeBitmap((Bitmap)PreviewImage, newWidth, newHeight);
            LoadImage(img);

            EventHandler eh = (EventHandler)imageResizeEventDelegates[ImageResizeEvent];
            if (eh != null)
                eh(this, new EventArgs());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Size GetImageSize()
        {
            // Size of the bitmap, not of the picture box; needs LoadImage to have run first.
            return _previewPicture.BackgroundImage.Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPreviewImage(Image image)
        {
            // The box starts at the image's pixel size with a stretched background, so later size
            // changes in SetFrameProp and ZoomBase scale the displayed image.
            _previewPicture = new TwSelectablePictureBox();
            _previewPicture.SelectionEnabled = false;
            // Selection uses the right button and starts disabled, leaving the left button to
            // dragging and censoring.
            _previewPicture.SelectionMouseButton = MouseButtons.Right;
            _previewPicture.BackgroundImageLayout = ImageLayout.Stretch;
            _previewPicture.Size = image.Size;
            // A clone is passed on, so the caller's image object is not handed to the picture box
            // directly.
            _previewPicture.BackgroundImage = TwUtil.Indexed2Image((Image)image.Clone(), PixelFormat.Format32bppArgb);

            _previewPicture.MouseWheel += previewPicture_MouseWheel;
            _previewPicture.MouseMove += previewPicture_MouseMove;
            _previewPicture.MouseDown += previewPicture_MouseDown;
            _previewPicture.MouseUp += previewPicture_MouseUp;
            _previewPicture.Paint += previewPicture_Paint;
            _previewPicture.OnSelectionRightClick += _previewPicture_OnSelectionRightClick;

            this.Controls.Add(_previewPicture);
            CenterImage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void previewPicture_Paint(object sender, PaintEventArgs e)
        {
            // Draws only on screen during a censor drag; the bitmap itself is changed in MouseUp.
            if (_onDrawing == false)
                return;

            Point cursorPoint = _previewPicture.PointToClient(Cursor.Position);

            DrawRectangle(e.Graphics, PreviewImage.Size, prevPoint, cursorPoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void previewPicture_MouseUp(object sender, MouseEventArgs e)
        {
            if (_previewPicture.SelectionEnabled)
                return;

            // On left release in censor mode both corners are mapped to image pixels and the
            // rectangle is filled black into the preview bitmap itself.
            if (UseCensorTool == true && e.Button == MouseButtons.Left)
            {
                Point start = GetScaledPoint(PreviewImage.Size, prevPoint);
                Point end = GetScaledPoint(PreviewImage.Size, _previewPicture.PointToClient(Cursor.Position));

                Graphics gr = Graphics.FromImage(PreviewImage);
                DrawRectangle(gr, PreviewImage.Size, start, end);

                // Handlers receive the corners from the last MouseMove; a click without movement
                // passes the default (0,0),(0,0) set in MouseDown.
                PerformCensoring();
                _onDrawing = false;
            }
            else if (UseCensorTool == false)
            {
                Cursor = Cursors.Default;
            }

            // Any drag ends on release, whatever the button.
            onBitmap = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformCensoring()
        {
            EventHandler<TALBEVANBrushEventArgs> handler = (EventHandler<TALBEVANBrushEventArgs>)brushEventDelegates[BrushEvent];

            if (handler != null)
                handler(this, new TALBEVANBrushEventArgs(previousRectangleData));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void previewPicture_MouseDown(object sender, MouseEventArgs e)
        {
            if (_previewPicture.SelectionEnabled)
                return;

            // A censor press clears the selection, records the start point, resets the stored
            // corners and starts drawing.
            if (UseCensorTool == true && e.Button == MouseButtons.Left)
            {
                _previewPicture.Unselect();
                prevPoint = _previewPicture.PointToClient(Cursor.Position);
                previousRectangleData = new KeyValuePair<Point, Point>();
                _onDrawing = true;
                return;
            }

            if (e.Button != MouseButtons.Left)
                return;

            // In fit mode the image has no room to move, so no drag starts.
            if (FitToPanel)
                return;

            Cursor = Cursors.NoMove2D;
            _newMousePosition = _previewPicture.PointToClient(Cursor.Position);
            onBitmap = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void previewPicture_MouseMove(object sender, MouseEventArgs e)
        {
            if (_previewPicture.SelectionEnabled)
                return;

            // While drawing, the corners are stored in image pixels and the box is repainted so
            // Paint shows the live rectangle.
            if (_onDrawing)
            {
                Point startP = GetScaledPoint(PreviewImage.Size, prevPoint);
                Point imageP = GetScaledPoint(PreviewImage.Size, _previewPicture.PointToClient(Cursor.Position));

                previousRectangleData = new KeyValuePair<Point, Point>(startP, imageP);
                _previewPicture.Invalidate();
                return;
            }

            if (onBitmap && !FitToPanel)
            {
                // Drag trace: anchor (50,50) and cursor at (60,55) give offsets (-10,-5), so the
                // box moves 10 right and 5 down; the new anchor is again (50,50), keeping the
                // grabbed point under the cursor.
                int XInit = _newMousePosition.X - e.Location.X;
                int YInit = _newMousePosition.Y - e.Location.Y;

                _previewPicture.Location = new Point(_previewPicture.Location.X - XInit,
                                                     _previewPicture.Location.Y - YInit);

                _newMousePosition = new Point(e.Location.X + XInit, e.Location.Y + YInit);
                return;
            }

            // Without a drag, the anchor just follows the cursor.
            _newMousePosition = e.Location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bitmap DrawRectangle(KeyValuePair<Point, Point> data, Bitmap dest)
        {
            Graphics g = null;

            if (dest != null)
                g = Graphics.FromImage(dest);

            DrawRectangle(g, dest.Size, data.Key, data.Value);
            System.GC.Collect();

            return dest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawRectangle(Graphics g, Size ImageSize, Point start, Point end)
        {
            SolidBrush b = new SolidBrush(Color.Black);
            Rectangle rectangle;

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            rectangle = new Rectangle();
            // Corners are normalized so any drag direction works: start (100,80) and end (40,20)
            // give location (40,20) and size 60x60.
            rectangle.Location = new Point(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y));
            rectangle.Size = new Size(Math.Abs(start.X - end.X), Math.Abs(start.Y - end.Y));

            g.FillRectangle(b, rectangle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Point GetScaledPoint(Size imgSize, Point framePoint)
        {

            Point realImagePoint = new Point();

            // Maps box coordinates to image pixels by the ratio of image size to box size, with
            // integer division truncating; a 1600 wide image in an 800 wide box maps x 300 to 600.
            realImagePoint.X = (imgSize.Width * framePoint.X) / _previewPicture.Size.Width;
            realImagePoint.Y = (imgSize.Height * framePoint.Y) / _previewPicture.Size.Height;

            return realImagePoint;
        }
        #endregion

        #region cropping stuff
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupCropCM()
        {
            MenuItem mnuCrop;
            MenuItem mnuCropMax;

            // The menu is shown only through a right click on a selection when ContextMenuEnabled
            // is true; "Crop Image" runs PerformCrop.
            _menu = new ContextMenu();
            mnuCrop = _menu.MenuItems.Add("Crop Image");
            mnuCropMax = _menu.MenuItems.Add("Crop to Maximum");
            mnuCrop.Click += CropMenuItemClick;
            mnuCropMax.Click += mnuCropMax_Click;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CropImage(RectangleF rectangle)
        {
            // Drops the selection and recenters the picture box.
            _previewPicture.Unselect();
            CenterImage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CropMenuItemClick(object sender, EventArgs e)
        {
            PerformCrop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerformCrop()
        {
            RectangleF rect;
            TALBEVANCropEventArgs dte;
            EventHandler eh;
            EventHandler<TALBEVANCropEventArgs> eh2;

            // The selection is read in image coordinates; with no selection nothing happens.
            rect = _previewPicture.GetSelectionScaled(true);
            if (rect == RectangleF.Empty)
                return;

            // The event arguments are built before CropImage, because its Unselect discards the
            // selection.
            dte = new TALBEVANCropEventArgs(rect);
            CropImage(rect);

            // raise the resize event if it is set
            eh = (EventHandler)imageResizeEventDelegates[ImageResizeEvent];
            if (eh != null)
                eh(this, new EventArgs());

            // raise the crop event if it is set
            eh2 = (EventHandler<TALBEVANCropEventArgs>)imageCropEventDelegates[ImageCropEvent];
            if (eh2 != null)
                eh2(this, dte);

            // Sends a Tab keystroke to the active application, moving focus on to the next
            // control.
            SendKeys.Send("{TAB}");
            _previewPicture.Unselect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mnuCropMax_Click(object sender, EventArgs e)
        {
            SendKeys.Send("{TAB}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mnuCrop_Click(object sender, EventArgs e)
        {
            _previewPicture.Unselect();
            SendKeys.Send("{TAB}");

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _previewPicture_OnSelectionRightClick(object sender, EventArgs e)
        {
            if (ContextMenuEnabled)
                _previewPicture.ShowSelectionRightClickContextMenu(_menu);

        }
        #endregion

        /// <summary>
        /// Mouse wheel handler
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void previewPicture_MouseWheel(object sender, MouseEventArgs e)
        {
            // The picture box and the panel both zoom on the wheel, so it works wherever the
            // cursor is.
            PerformMouseWheelZoom(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCursor(Cursor cur)
        {
            _previewPicture.SetResizeCursor(cur);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearPictures()
        {
            if (_previewPicture == null)
                return;

            if (Controls.Contains(_previewPicture))
                Controls.Remove(_previewPicture);

            _previewPicture.Dispose();
        }

        #region ImageViewer zooming stuff
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            PerformMouseWheelZoom(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformMouseWheelZoom(MouseEventArgs e)
        {
            // Mono passes a plain MouseEventArgs, which has nothing to mark handled.
            if (e is HandledMouseEventArgs)
                ((HandledMouseEventArgs)e).Handled = true;

            // 120 is one standard wheel notch; smaller deltas from fine-grained wheels are
            // ignored.
            if (e.Delta >= 120)
            {
                ZoomBase(GetDefZoomPercent(true));
            }
            else if (e.Delta <= -120)
            {
                ZoomBase(GetDefZoomPercent(false));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZoomBase(double zoomPercent)
        {
            // The lock is re-entrant on the same thread, so it is the isZooming flag that turns
            // away a nested zoom call while one is running.
            lock (lockingObject)
            {
                if (isZooming)
                    return;

                isZooming = true;

                // Fit mode ignores zooming.
                if (_previewPicture != null && !FitToPanel)
                {
                    double imgWidth = PreviewImage.Width;
                    double imgHeight = PreviewImage.Height;
                    double pictureFrameHeight = _previewPicture.Height;

                    double zoomRatio = zoomPercent / 100;
                    // The new size comes from the image's pixel size, not the current box size, so
                    // the percent is absolute: 50 on a 1600x1200 image gives 800x600.
                    double imgNewHeight = (int)(imgHeight * zoomRatio);
                    double imgNewWidth = (int)(imgWidth * zoomRatio);
                    double scale = imgNewHeight / pictureFrameHeight;

                    // Sizes at or beyond these bounds are not applied, so zoom stops at very small
                    // and very large sizes.
                    if (imgNewWidth > 32 && imgNewHeight > 32 && imgNewWidth < 24000 && imgNewHeight < 24000)
                    {
                        Point curPos = PointToClient(Cursor.Position);

                        _previewPicture.Size = new Size((int)imgNewWidth, (int)imgNewHeight);

                        // Keeps the point under the cursor fixed: with the box at x 100, the
                        // cursor at 300 and height going from 500 to 550, scale is 1.1 and x
                        // becomes 300 - 200*1.1 = 80, so the point 220 pixels into the box is
                        // again at 300.
                        double XCoords = curPos.X - ((curPos.X - _previewPicture.Location.X) * scale);
                        double YCoords = curPos.Y - ((curPos.Y - _previewPicture.Location.Y) * scale);
                        _previewPicture.Location = new Point((int)XCoords, (int)YCoords);
                    }
                }

                isZooming = false;
            }
        }
        #endregion

        #region centering

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CenterImage()
        {
            int x_offset, y_offset;

            if (_previewPicture == null)
                return;

            // Integer halves of both sizes; a box wider than the panel gets a negative offset,
            // e.g. panel 800 and box 1000 give -100, so it overhangs both sides equally.
            x_offset = (Width / 2) - (_previewPicture.Width / 2);
            y_offset = (Height / 2) - (_previewPicture.Height / 2);

            _previewPicture.Location = new Point(x_offset, y_offset);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Fills the panel area around the picture box with gray.
            e.Graphics.Clear(Color.Gray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Only fit mode follows panel size; a zoomed image keeps its size and position.
            if (FitToPanel)
                SetFrameProp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZoomOut()
        {
            // Uses the same step as the wheel, and ZoomBase still anchors on the current cursor
            // position, even when the cursor is outside the panel.
            ZoomBase(GetDefZoomPercent(false));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZoomIn()
        {
            ZoomBase(GetDefZoomPercent(true));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetDefZoomPercent(bool zoomIn)
        {
            if (zoomIn)
            {
                // Zooming in grows by 10 percent per step until the factor reaches 6400. Zooming
                // out shrinks by 10 percent while it stays above minZoomFactor, so the factor never
                // falls far below 2.
                if (_fZoomFactor < 6400)
                    _fZoomFactor *= 1.1f;
            }
            else if (_fZoomFactor > minZoomFactor)
            {
                _fZoomFactor -= _fZoomFactor * 0.1f;
            }

            // The updated factor is returned so callers pass it straight to ZoomBase.
            return _fZoomFactor;
        }
    }
}
