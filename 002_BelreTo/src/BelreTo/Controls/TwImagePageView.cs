/*
 * Shows a scrolling grid of page thumbnails built from PDF, TIFF and other image files, or from
 * bitmaps handed in by callers. Footer buttons select, deselect and delete thumbnails, and Add
 * Selected passes the selection on through OnAddSelected. Adding files first creates a placeholder
 * box per page on the calling thread, then fills in thumbnails: PDF pages and plain images on
 * worker threads, TIFF frames on the calling thread. Every box is named from a running counter and
 * mapped in itemImage to a source key, under which page bytes are kept in DocumentManager.
 * Selection is a list of box names that the paint handler reads to draw highlight borders, and
 * each change to boxes or selection is followed by re-layout, repaint and a status-text update.
 */
namespace BelreTo.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using Forms;
    using Data;
    using Utils;
    using Interface;
    using BelreTo.Properties;

    [Designer(typeof(ParentControlDesigner))]
    public class TwImagePageView : TwPageView
    {
        #region Private Members
        /// <summary>
        /// One placeholder instance per view. IsThumbnailLoaded compares box backgrounds to it by
        /// reference, so a box still showing this exact object counts as not yet loaded.
        /// </summary>
        private readonly Image DefaultThumbnialImage = TALBEVANResources.PDFDefaultImage;
        private readonly Point ADD_IMAGE_BUTTON_POS = new Point(0, 0);
        /// <summary>
        /// Size given to the four footer buttons; AlignHeaderButton spaces them by their width.
        /// </summary>
        private readonly Size ADD_IMAGE_BUTTON_SIZE = new Size(151, 146);
        /// <summary>
        /// Size of every thumbnail box and of the add button; the grid spacing and the column count
        /// are derived from it.
        /// </summary>
        private readonly Size THUMBNAIL_SIZE = new Size(Pdf.DefaultThumbnialWidth, Pdf.DefaultThumbnialHeight);
        /// <summary>
        /// Top margin of the thumbnail grid, in pixels and not DPI-scaled. ResizeViewControl also
        /// adds it to the band kept free for the footer.
        /// </summary>
        private readonly int PIN_THUMBNIAL_POSITION_OFFSET_Y = 120;

        private string _AddDocumentButtonText = Locale.GetString("Thumbnial.Button.AddItems");

        /// <summary>
        /// Dialog filter string, built once in the constructor from localized parts.
        /// </summary>
        private readonly string OPEN_FILE_FILTER;
        /// <summary>
        /// Store for page bytes, keyed by source key. Every add path, the delete methods and the
        /// transform handlers call it, so it must be set before files or images are added.
        /// </summary>
        public IDocumentManager DocumentManager;

        // header
        private TwButton _CheckAllButton = new TwButton();
        private TwButton _ClearAllButton = new TwButton();
        private TwButton _ClearButton = new TwButton();
        private TwButton _DeleteAllButton = new TwButton();
        private TwDevider _ClearDevider = new TwDevider();
        private TwDevider _FileNameDevider = new TwDevider();
        /// <summary>
        /// The four footer buttons in left-to-right order; AlignHeaderButton relies on their
        /// indices.
        /// </summary>
        private List<TwButton> _HeaderButtons = new List<TwButton>();

        private Font _FileNameLabelFont;
        // main
        private TwPanel _ViewControl = new TwPanel();
        /// <summary>
        /// Created in OnHandleCreated and set to null when hidden, so every use checks for null
        /// first.
        /// </summary>
        private PictureBox _AddImageButton;

        /// <summary>
        /// Running number appended to Pdf.ImageFilePrefix to name boxes; it is reset to 0 only when
        /// no boxes remain.
        /// </summary>
        private long _NextBoxNumber = 0;
        /// <summary>
        /// Defaults to false, in which case the add button is disposed right after OnHandleCreated
        /// creates it.
        /// </summary>
        private bool _ImageButtonVisible;
        /// <summary>
        /// Set by CancelLoad and read only by the PDF page workers. Once set, PDF batches started
        /// later in this view stop before loading any page.
        /// </summary>
        private bool _cancelLoad = false;

        /// <summary>
        /// Names of the selected boxes. ImageBox_Paint, the status text and the footer button's
        /// enabled state are all derived from it.
        /// </summary>
        private List<string> _SelectedItem = new List<string>();
        /// <summary>
        /// Maps each box name (prefix plus _NextBoxNumber) to its source key. A source key is a
        /// file path, a file path plus prefix plus page number, or a GUID string from AddImage.
        /// Box names are unique, but several boxes can share one source key.
        /// </summary>
        protected Dictionary<string, string> itemImage = new Dictionary<string, string>();
        /// <summary>
        /// Static lock shared by all instances; it makes reading and advancing a batch's page
        /// counter in LoadPdfPagesThread a single step.
        /// </summary>
        private static object _ThreadSafeObject = new object();
        /// <summary>
        /// Static, synchronized map from a PDF load's batch GUID to the next page number its worker
        /// will take. A worker stops once its entry is gone, so DeleteAll clearing the map ends the
        /// PDF loads of every instance.
        /// </summary>
        private static Hashtable _LoadBatches = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Resolution passed to DocumentManager.ExtractPage and to each PdfImageInfo.
        /// </summary>
        private int _PDFResolution = Pdf.DefaultResolution;

        /// <summary>
        /// Prefix of the status text that UpdateSelectedCounterString builds.
        /// </summary>
        public string SelectedTextKeyword;

        /// <summary>
        /// Anchor of a Shift range. Plain and Ctrl clicks set it, and so does a Shift click when no
        /// anchor exists.
        /// </summary>
        private string _FirstSelectedItem;
        /// <summary>
        /// Other end of a Shift range; plain and Ctrl clicks reset it to an empty string.
        /// </summary>
        private string _LastSelectedItem;

        /// <summary>
        /// Read only in InitializeImageTransformMenu, which runs from OnHandleCreated, so it has to
        /// be true before the handle is created for boxes to get the menu.
        /// </summary>
        public bool EnableImageTransformMenu = false;

        /// <summary>
        /// Null unless the menu was built. AddImageBox assigns it to each new box as it stands, so
        /// boxes added before it exists get no menu.
        /// </summary>
        protected ContextMenu TransformImageContextMenu;
        #endregion

        #region Styles
        /// <summary>
        /// Keys under which the two EventHandlerList stores below keep their subscribers.
        /// </summary>
        private static readonly object eventAddSelected = new object();
        private static readonly object eventImageCounted = new object();

        #endregion

        #region Styles


        public int PDFResolution
        {
            get
            {
                return _PDFResolution;
            }
            set
            {
                _PDFResolution = value;
            }
        }

        /// <summary>
        /// Setting the text also updates the add button, whose Paint handler draws the text at the
        /// button's bottom.
        /// </summary>
        public string AddDocumentButtonText
        {
            get
            {
                return _AddDocumentButtonText;
            }
            set
            {
                _AddDocumentButtonText = value;

                if (_AddImageButton != null)
                {
                    _AddImageButton.Text = _AddDocumentButtonText;
                }
            }
        }

        /// <summary>
        /// Custom event storage: subscribers are combined under eventAddSelected and invoked by
        /// OnAddSelectedHandler.
        /// </summary>
        protected EventHandlerList addSelectedDelegates = new EventHandlerList();

        public event EventHandler<ImagesEventArgs> OnAddSelected
        {
            add
            {
                addSelectedDelegates.AddHandler(eventAddSelected, value);
            }

            remove
            {
                addSelectedDelegates.RemoveHandler(eventAddSelected, value);
            }
        }

        /// <summary>
        /// Subscribers for OnImageCountChanged, invoked by OnImageCountChangedHanlder.
        /// </summary>
        protected EventHandlerList imageCountDelegates = new EventHandlerList();

        public event EventHandler<ImageCountEventArgs> OnImageCountChanged
        {
            add
            {
                imageCountDelegates.AddHandler(eventImageCounted, value);
            }

            remove
            {
                imageCountDelegates.RemoveHandler(eventImageCounted, value);
            }
        }

        /// <summary>
        /// Disposes the add button. Nothing outside OnHandleCreated creates it again.
        /// </summary>
        public void HideAddImageButton()
        {
            if (_AddImageButton != null)
            {
                _AddImageButton.Dispose();
                _AddImageButton = null;
            }
        }

        [
        Browsable(true),
        Category("Style"),
        Description("")
        ]
        public bool ImageButtonVisible
        {
            get
            {
                return _ImageButtonVisible;
            }
            // Only false acts immediately; true takes effect the next time OnHandleCreated builds
            // the button.
            set
            {
                _ImageButtonVisible = value;

                if (!_ImageButtonVisible)
                {
                    HideAddImageButton();
                }
            }
        }

        /// <summary>
        /// Counts mapped boxes, so a file added twice counts twice; the add button is not included.
        /// </summary>
        public int ImageCount
        {
            get
            {
                return itemImage.Count;
            }
            private set { }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Keeps a Fill-docked view pinned at the origin if its location changes.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (this.Dock == DockStyle.Fill)
            {
                this.Location = new Point(0, 0);
            }
        }
        #endregion

        #region Private Method

        #region Override Method
        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            if (this.Dock == DockStyle.Fill)
            {
                this.Location = new Point(0, 0);
            }
        }

        /// <summary>
        /// Starts the Add Selected footer button disabled; CustomFooterButtonEnableChecking enables
        /// it once something is selected.
        /// </summary>
        protected override bool CustomButtonDefaultEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the shared context menu at most once, and only when EnableImageTransformMenu is
        /// true.
        /// </summary>
        protected virtual void InitializeImageTransformMenu()
        {
            MenuItem menuItem1;
            MenuItem menuItem2;
            MenuItem menuItem3;
            MenuItem menuItem4;
            MenuItem menuItem5;

            if (!EnableImageTransformMenu)
            {
                return;
            }

            if (TransformImageContextMenu != null)
            {
                return;
            }

            TransformImageContextMenu = new ContextMenu();
            menuItem1 = TransformImageContextMenu.MenuItems.Add("Rotate Counterclockwise");
            menuItem2 = TransformImageContextMenu.MenuItems.Add("Rotate Clockwise");
            menuItem3 = TransformImageContextMenu.MenuItems.Add("Flip Horizontal");
            menuItem4 = TransformImageContextMenu.MenuItems.Add("Flip Vertical");
            menuItem5 = TransformImageContextMenu.MenuItems.Add("Remove");

            #region AddHandler
            menuItem1.Click += new EventHandler(TransformImageContextMenu_RotateCounterClockwise_Click);
            menuItem2.Click += new EventHandler(TransformImageContextMenu_RotateClockwise_Click);
            menuItem3.Click += new EventHandler(TransformImageContextMenu_FlipHorizontal_Click);
            menuItem4.Click += new EventHandler(TransformImageContextMenu_FlipVertical_Click);
            menuItem5.Click += new EventHandler(TransformImageContextMenu_Remove_Click);
            #endregion
        }

        private void TransformImageContextMenu_Remove_Click(Object sender, EventArgs e)
        {
            // The one menu is shared by all boxes, so SourceControl tells which box it was opened
            // on.
            PictureBox pbImageTransform = (PictureBox)((sender as MenuItem).GetContextMenu().SourceControl);
            int count = _ViewControl.Controls.Count;
            // Walks backwards so RemoveAt does not shift controls not yet visited; box names are
            // unique, so at most one control matches.
            for (int i = _ViewControl.Controls.Count - 1; i >= 0; i--)
            {
                string name = _ViewControl.Controls[i].Name;
                if (name == pbImageTransform.Name)
                {
                    if (itemImage.ContainsKey(name))
                    {
                        itemImage.Remove(name);
                    }
                    if (_SelectedItem.Contains(name))
                    {
                        _SelectedItem.Remove(name);
                    }
                    // Unlike DeleteSelected, this leaves the object stored under the box's key in
                    // DocumentManager.
                    _ViewControl.Controls.RemoveAt(i);
                }
            }
            // Align all image controls
            AlignImageBox();

            // update selected image
            UpdateSelectedCounterString();
            // Repaints the boxes and refreshes the footer button, since the selection may have
            // shrunk.
            InvalidateImageBoxes();
            this.Invalidate(false);

            // The count event fires only if a box was actually removed.
            if (count != _ViewControl.Controls.Count)
            {
                OnImageCountChangedHanlder();
            }
        }


        /// <summary>
        /// Decodes the stored full-size bytes for the box's key, applies the transform, writes the
        /// bytes back under the same key and shows a fresh thumbnail. Other boxes mapped to the
        /// same key share the stored bytes but keep their old thumbnail.
        /// </summary>
        private void TransformImageContextMenu_RotateFlip(PictureBox imageBox, RotateFlipType rotateFlip)
        {
            string key = itemImage[imageBox.Name];
            Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream(DocumentManager.GetObject(key)));

            bitmap.RotateFlip(rotateFlip);

            DocumentManager.DeleteObject(key);
            DocumentManager.SetObject(key, TwUtil.ImageToByte(bitmap));

            // The new thumbnail is only scaled to fit THUMBNAIL_SIZE; it does not get the border
            // that ResizeImageThumbailImage adds to loaded thumbnails.
            imageBox.BackgroundImage = TwUtil.ResizeImageWithAspect(bitmap, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height, PixelFormat.Format16bppRgb555);
        }

        /// <summary>
        /// Same round trip as TransformImageContextMenu_RotateFlip, with the turn done by
        /// TwUtil.RotateBitmap. The click handlers pass 90 for clockwise and -90 for
        /// counterclockwise.
        /// </summary>
        private void TransformImageContextMenu_RotateByDegree(PictureBox imageBox, int degree)
        {
            string key = itemImage[imageBox.Name];
            Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream(DocumentManager.GetObject(key)));

            TwUtil.RotateBitmap(bitmap, degree);
            DocumentManager.DeleteObject(key);
            DocumentManager.SetObject(key, TwUtil.ImageToByte(bitmap));

            imageBox.BackgroundImage = TwUtil.ResizeImageWithAspect(bitmap, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height, PixelFormat.Format16bppRgb555);
        }

        private void TransformImageContextMenu_FlipVertical_Click(Object sender, EventArgs e)
        {
            PictureBox pbImageTransform = (PictureBox)((sender as MenuItem).GetContextMenu().SourceControl);
            // Rotating 180 degrees and then flipping horizontally gives a vertical flip.
            TransformImageContextMenu_RotateFlip(pbImageTransform, RotateFlipType.Rotate180FlipX);
        }

        private void TransformImageContextMenu_FlipHorizontal_Click(object sender, EventArgs e)
        {
            PictureBox pbImageTransform = (PictureBox)((sender as MenuItem).GetContextMenu().SourceControl);
            TransformImageContextMenu_RotateFlip(pbImageTransform, RotateFlipType.RotateNoneFlipX);
        }

        private void TransformImageContextMenu_RotateClockwise_Click(Object sender, EventArgs e)
        {
            PictureBox pbImageTransform = (PictureBox)((sender as MenuItem).GetContextMenu().SourceControl);
            TransformImageContextMenu_RotateByDegree(pbImageTransform, 90);
        }

        private void TransformImageContextMenu_RotateCounterClockwise_Click(object sender, EventArgs e)
        {
            PictureBox pbImageTransform = (PictureBox)((sender as MenuItem).GetContextMenu().SourceControl);
            TransformImageContextMenu_RotateByDegree(pbImageTransform, -90);
        }

        /// <summary>
        /// Builds the add button and the transform menu once the handle exists. While
        /// ImageButtonVisible is still false, the button is disposed again at once.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            InitializeAddImageButton();
            InitializeImageTransformMenu();
        }
        #endregion

        #region InitializeHeaderButton
        /// <summary>
        /// Returns one StorageItem per box in dictionary order, so a file added twice appears
        /// twice.
        /// </summary>
        public List<Data.StorageItem> GetAllImages()
        {
            var result = new List<Data.StorageItem>();

            foreach (string key in itemImage.Keys)
            {
                result.Add(new Data.StorageItem(DocumentManager, itemImage[key], null));
            }
            return result;
        }

        /// <summary>
        /// Despite the names, all buttons and dividers go into the footer panel. Only the four
        /// buttons are listed in _HeaderButtons; AlignHeaderButton positions the dividers relative
        /// to them.
        /// </summary>
        private void InitializeHeaderButton()
        {
            // The base class's custom footer button becomes Add Selected, which raises
            // OnAddSelected for the current selection.
            customFooterButton.Text = "Add Selected";
            customFooterButton.Click += new EventHandler(ImagesSelected);

            #region _CheckAllButton
            _CheckAllButton.Name = "buttonCheckAll";
            _CheckAllButton.Size = ADD_IMAGE_BUTTON_SIZE;
            _CheckAllButton.Text = "Select All";
            _CheckAllButton.ConfirmButtonStyle = false;
            _CheckAllButton.Click += new EventHandler(CheckAll);
            #endregion

            #region _ClearAllButton
            _ClearAllButton.Name = "buttonClearAll";
            _ClearAllButton.Size = ADD_IMAGE_BUTTON_SIZE;
            _ClearAllButton.Text = "Clear Selection";
            _ClearAllButton.ConfirmButtonStyle = false;
            _ClearAllButton.Click += new EventHandler(ClearAll);
            #endregion

            #region _ClearDevider
            _ClearDevider.Orientation = TALBEVANOrientation.Vertical;
            _ClearDevider.BackColor = Color.Silver;
            _ClearDevider.Thickness = 1;
            _ClearDevider.Length = 32;
            #endregion

            #region _ClearButton
            _ClearButton.Name = "buttonClear";
            _ClearButton.Size = ADD_IMAGE_BUTTON_SIZE;
            _ClearButton.Text = "Delete Selected";
            _ClearButton.TextAlign = ContentAlignment.MiddleCenter;
            _ClearButton.ConfirmButtonStyle = false;
            _ClearButton.Click += new EventHandler(Clear);
            #endregion

            #region _DeleteAllButton
            _DeleteAllButton.Name = "buttonConfirm";
            _DeleteAllButton.Size = ADD_IMAGE_BUTTON_SIZE;
            _DeleteAllButton.Text = "Delete All";
            _DeleteAllButton.ConfirmButtonStyle = false;
            _DeleteAllButton.Click += new EventHandler(DeleteAllImages);
            #endregion

            #region _FileNameDevider
            _FileNameDevider.Orientation = TALBEVANOrientation.Vertical;
            _FileNameDevider.BackColor = Color.Silver;
            _FileNameDevider.Thickness = 1;
            _FileNameDevider.Length = 32;
            #endregion

            GetFooterPanel().Controls.Add(_CheckAllButton);
            GetFooterPanel().Controls.Add(_ClearAllButton);
            GetFooterPanel().Controls.Add(_ClearButton);
            GetFooterPanel().Controls.Add(_DeleteAllButton);
            GetFooterPanel().Controls.Add(_ClearDevider);
            GetFooterPanel().Controls.Add(_FileNameDevider);

            // This order sets the indices AlignHeaderButton uses: an extra gap before index 2 and
            // the second divider after index 3.
            _HeaderButtons.Add(_CheckAllButton);
            _HeaderButtons.Add(_ClearAllButton);
            _HeaderButtons.Add(_ClearButton);
            _HeaderButtons.Add(_DeleteAllButton);
        }

        /// <summary>
        /// The panel scrolls its own content, and clicking its empty area clears the selection.
        /// </summary>
        private void InitializeViewControl()
        {
            _ViewControl.AutoScroll = true;
            _ViewControl.Click += new EventHandler(ViewControl_Click);
            this.Controls.Add(_ViewControl);
        }

        /// <summary>
        /// Placed at the origin for now; AlignImageBox later moves it to the cell after the last
        /// thumbnail.
        /// </summary>
        private void InitializeAddImageButton()
        {
            _AddImageButton = new PictureBox();
            _AddImageButton.Name = "pictureBoxAddImage";
            _AddImageButton.Text = _AddDocumentButtonText;
            _AddImageButton.Size = THUMBNAIL_SIZE;
            _AddImageButton.Location = ADD_IMAGE_BUTTON_POS;
            _AddImageButton.BorderStyle = BorderStyle.None;
            _AddImageButton.BackColor = Color.White;
            _AddImageButton.BackgroundImage = TALBEVANResources.ImageZoomIn;
            _AddImageButton.BackgroundImageLayout = ImageLayout.Center;
            _AddImageButton.Paint += new PaintEventHandler(AddImageButton_Paint);
            _AddImageButton.MouseEnter += new EventHandler(AddImagPic_MouseEnter);
            _AddImageButton.MouseLeave += new EventHandler(AddImagPic_MouseLeave);
            _AddImageButton.Click += new EventHandler(OnAddImageButton_Click);
            _ViewControl.Controls.Add(_AddImageButton);

            if (!_ImageButtonVisible)
            {
                HideAddImageButton();
            }
        }
        #endregion


        #region AddImageToList When ParentPanel is Resize or Control Add and Remove
        /// <summary>
        /// Collects an IImageInfo for each selected box, in box-creation order, and hands the list
        /// to OnAddSelected subscribers. Boxes whose key SetImageDocument does not turn into an
        /// IImageInfo are left out.
        /// </summary>
        private void SendImageSelectedEvent()
        {
            List<IImageInfo> imageInfos = new List<IImageInfo>();

            // Dictionary order is not creation order, so the names are sorted by their number
            // first.
            foreach (string key in SortImageOrder(new List<string>(itemImage.Keys)))
            {
                if (_SelectedItem.Contains(key))
                {
                    SetImageDocument(imageInfos, itemImage[key], key);
                }
            }

            OnAddSelectedHandler(imageInfos);
        }

        /// <summary>
        /// Sorts the list in place and returns that same list.
        /// </summary>
        private List<string> SortImageOrder(List<string> keylist)
        {
            keylist.Sort(comparison);
            return keylist;
        }

        private void OnAddSelectedHandler(List<IImageInfo> imageInfos)
        {
            var images = new ImagesEventArgs(imageInfos);
            // The lookup returns the combined delegate, or null when nobody subscribed. The event
            // is raised with a null sender.
            EventHandler<ImagesEventArgs> evt = (EventHandler<ImagesEventArgs>)addSelectedDelegates[eventAddSelected];
            if (evt != null)
            {
                evt(null, images);
            }
        }
        #endregion

        #region method And function

        private void ImagesSelected(object sender, EventArgs e)
        {
            SendImageSelectedEvent();
        }

        private void DeleteAllImages(object sender, EventArgs e)
        {
            DeleteAll();
        }

        private void Clear(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void ClearAll(object sender, EventArgs e)
        {
            DeselectAll();
        }

        private void CheckAll(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// A click on a box goes to the box, so this fires only for clicks on the panel's empty
        /// area.
        /// </summary>
        private void ViewControl_Click(object sender, EventArgs e)
        {
            DeselectAll();
        }
        #endregion

        #endregion

        #region OTHER Override Method
        /// <summary>
        /// Header buttons and panel size are set before the base handler runs, and the boxes are
        /// laid out after it, so AlignImageBox sees the new width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            AlignHeaderButton();
            ResizeViewControl();
            base.OnResize(e);
            AlignImageBox();
        }

        protected override int GetFooterMinimumVisibleWidth()
        {
            return 750;
        }

        /// <summary>
        /// Removes every thumbnail box, deletes each box's stored object from DocumentManager and
        /// resets the counter. The add button survives because only names starting with
        /// Pdf.ImageFilePrefix are removed.
        /// </summary>
        public void DeleteAll()
        {
            bool removed = false;
            // Walks backwards so that RemoveAt does not skip controls.
            for (int i = _ViewControl.Controls.Count - 1; i >= 0; i--)
            {
                if (_ViewControl.Controls[i].Name.StartsWith(Pdf.ImageFilePrefix))
                {
                    string key = itemImage[_ViewControl.Controls[i].Name];
                    DocumentManager.DeleteObject(key);
                    _ViewControl.Controls.RemoveAt(i);
                    removed = true;
                }
            }

            itemImage.Clear();
            // Removing all batch entries ends running PDF workers at their next loop check. The
            // table is static, so this also reaches loads started by other instances.
            _LoadBatches.Clear();
            _NextBoxNumber = 0;

            InvalidateImageBoxes();
            // DeselectAll also repaints and refreshes the status text and the footer button.
            DeselectAll();

            // Align all image controls
            AlignImageBox();

            // The count event fires once, and only if any box was removed.
            if (removed)
            {
                OnImageCountChangedHanlder();
            }
        }

        /// <summary>
        /// Removes the selected boxes, their mapping entries and their stored objects, then lays
        /// out the grid again. Example: with boxes 0 to 4 and boxes 1 and 3 selected, boxes 0, 2
        /// and 4 remain, are packed into the first three cells, and the status shows 0/3.
        /// </summary>
        private void DeleteSelected()
        {
            int i;
            int count = _ViewControl.Controls.Count;
            // deleting
            for (i = _ViewControl.Controls.Count - 1; i >= 0; i--)
            {
                // if ImageBox
                if (_ViewControl.Controls[i].Name.StartsWith(Pdf.ImageFilePrefix))
                {
                    if (_SelectedItem.Contains(_ViewControl.Controls[i].Name))
                    {
                        // The key is read before the mapping entry is removed, because
                        // DeleteObject needs it afterwards.
                        string key = itemImage[_ViewControl.Controls[i].Name];
                        if (itemImage.ContainsKey(_ViewControl.Controls[i].Name))
                        {
                            itemImage.Remove(_ViewControl.Controls[i].Name);
                        }
                        _SelectedItem.Remove(_ViewControl.Controls[i].Name);
                        _ViewControl.Controls.RemoveAt(i);
                        DocumentManager.DeleteObject(key);
                    }
                }
            }

            // Align all image controls
            AlignImageBox();
            UpdateSelectedCounterString();
            InvalidateImageBoxes();
            this.Invalidate(false);

            // The counter is reset only when no boxes remain, so new names cannot clash with
            // surviving ones.
            if (itemImage.Count == 0)
            {
                _NextBoxNumber = 0;
            }

            if (count != _ViewControl.Controls.Count)
            {
                OnImageCountChangedHanlder();
            }
        }

        /// <summary>
        /// Selects every thumbnail box by name; the prefix check leaves out the add button.
        /// </summary>
        private void SelectAll()
        {
            _SelectedItem.Clear();

            // mark all items as selected items
            foreach (Control ctrl in _ViewControl.Controls)
            {
                if (ctrl.Name.StartsWith(Pdf.ImageFilePrefix))
                {
                    _SelectedItem.Add(ctrl.Name);
                }
            }

            InvalidateImageBoxes();
            UpdateSelectedCounterString();
            this.Invalidate(false);
        }

        private void DeselectAll()
        {
            _SelectedItem.Clear();
            InvalidateImageBoxes();
            UpdateSelectedCounterString();
            this.Invalidate(false);
        }

        /// <summary>
        /// Places the four buttons in a row at a scaled y of 15, each at its width times its index
        /// plus a growing gap, with a divider after buttons 1 and 3. Example at scale 1 with
        /// 151-wide buttons: x is 10, 171, 342 and 503. The first divider lands at 171 + 151 + 10 =
        /// 332, in the middle of the 20-pixel gap before button 2, and the second at 664.
        /// </summary>
        private void AlignHeaderButton()
        {
            int offset = 0;
            for (int i = 0; i < _HeaderButtons.Count; i++)
            {
                if (i == 2)
                {
                    offset += TwUtil.GetDPIScaledValue(20);
                    _HeaderButtons[i].Location = new Point(_HeaderButtons[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                    _ClearDevider.Location = new Point(
                        _HeaderButtons[i - 1].Location.X + _HeaderButtons[i - 1].Width + TwUtil.GetDPIScaledValue(10),
                        TwUtil.GetDPIScaledValue(15));
                }
                else if (i == 3)
                {
                    offset += TwUtil.GetDPIScaledValue(10);
                    _HeaderButtons[i].Location = new Point(_HeaderButtons[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                    _FileNameDevider.Location = new Point(
                        _HeaderButtons[i].Location.X + _HeaderButtons[i].Width + TwUtil.GetDPIScaledValue(10),
                        TwUtil.GetDPIScaledValue(15));
                }
                else
                {
                    offset += TwUtil.GetDPIScaledValue(10);
                    _HeaderButtons[i].Location = new Point(_HeaderButtons[i].Width * i + offset, TwUtil.GetDPIScaledValue(15));
                }
            }
        }

        /// <summary>
        /// Sizes the panel to the full width and to the height left below the header and above a
        /// reserved footer band. With the footer visible, the band is 70 + 120 = 190 pixels before
        /// DPI scaling; otherwise it is 0.
        /// </summary>
        private void ResizeViewControl()
        {
            int footerHeight = 0;
            if (GetFooterPanel().Visible)
            {
                footerHeight = 70 + PIN_THUMBNIAL_POSITION_OFFSET_Y;
            }

            _ViewControl.Size = new Size(this.Width, this.Height - GetHeaderHeight() - TwUtil.GetDPIScaledValue(footerHeight));
            _ViewControl.Location = new Point(0, GetHeaderHeight());
        }

        /// <summary>
        /// Number of columns that fit the control's width, each a thumbnail plus 18 scaled pixels.
        /// It can be 0 for a narrow control.
        /// </summary>
        private int GetNumOfColumn()
        {
            return this.Width / (THUMBNAIL_SIZE.Width + TwUtil.GetDPIScaledValue(18));
        }

        /// <summary>
        /// Lays out every thumbnail box in a row-major grid in control-collection order. It then
        /// puts the add button in the next free cell and refreshes the status text.
        /// </summary>
        private void AlignImageBox()
        {
            int numOfImageShow = GetNumOfColumn();

            int column = 0;
            int row = 0;

            // Locations in an autoscrolling panel are relative to the scrolled view, so the scroll
            // is reset to the top before boxes are placed at absolute grid positions.
            _ViewControl.VerticalScroll.Value = 0;

            if (_AddImageButton != null)
            {
                _AddImageButton.Visible = false;
            }

            // Align all image controls
            foreach (Control c in _ViewControl.Controls)
            {
                // Cell (column, row) starts at x = 15 + 15 * column + column * width and y = 120 +
                // 15 * row + row * height, with the 15s DPI-scaled. Example at scale 1 with a 150
                // by 200 thumbnail: column 2, row 1 is at (345, 335).
                if (c.Name.StartsWith(Pdf.ImageFilePrefix))
                {
                    ((PictureBox)c).Location = new Point(
                        TwUtil.GetDPIScaledValue(15) + TwUtil.GetDPIScaledValue(15) * column + column * THUMBNAIL_SIZE.Width,
                        PIN_THUMBNIAL_POSITION_OFFSET_Y + TwUtil.GetDPIScaledValue(15) * row + row * THUMBNAIL_SIZE.Height);
                    column++;
                    // When numOfImageShow is 0, column is reset after every box, so each thumbnail
                    // goes on its own row.
                    if (column >= numOfImageShow)
                    {
                        column = 0;
                        row++;
                    }
                }
            }

            // column and row now point to the cell after the last thumbnail, which is where the add
            // button goes.
            PlaceImageButton(row, column);
            UpdateSelectedCounterString();
            this.Invalidate(false);

            if (_AddImageButton != null)
            {
                _AddImageButton.Visible = true;
            }
        }

        /// <summary>
        /// Raises OnImageCountChanged with the current number of mapped boxes and a null sender.
        /// </summary>
        private void OnImageCountChangedHanlder()
        {
            var img = new ImageCountEventArgs(itemImage.Count);
            EventHandler<ImageCountEventArgs> evt = (EventHandler<ImageCountEventArgs>)imageCountDelegates[eventImageCounted];
            if (evt != null)
            {
                evt(null, img);
            }
        }

        /// <summary>
        /// Example: keyword Pages with 2 of 5 boxes selected gives Pages (2/5).
        /// </summary>
        private void UpdateSelectedCounterString()
        {
            StatusText = SelectedTextKeyword + " (" + _SelectedItem.Count + "/" + itemImage.Count + ")";
        }

        /// <summary>
        /// Uses the same cell formula as the thumbnails in AlignImageBox, so the button follows the
        /// last box.
        /// </summary>
        private void PlaceImageButton(int row, int column)
        {
            if (_AddImageButton != null)
            {
                _AddImageButton.Location = new Point((TwUtil.GetDPIScaledValue(15) + TwUtil.GetDPIScaledValue(15) * column) + column * THUMBNAIL_SIZE.Width,
                    PIN_THUMBNIAL_POSITION_OFFSET_Y + (TwUtil.GetDPIScaledValue(15) * row) + row * THUMBNAIL_SIZE.Height);
            }
        }

        private void AddImagPic_MouseLeave(object sender, EventArgs e)
        {
            _AddImageButton.BackgroundImage = TALBEVANResources.ImageZoomIn;
        }

        /// <summary>
        /// Swaps the button's background to the hover image while the pointer is over it;
        /// MouseLeave restores it.
        /// </summary>
        private void AddImagPic_MouseEnter(object sender, EventArgs e)
        {
            _AddImageButton.BackgroundImage = TALBEVANResources.AddImageButtonHover;
        }

        /// <summary>
        /// Draws a 1-pixel outline in gray at alpha 51 of 255. It then draws the button text
        /// centered in a band starting 28 scaled pixels above the bottom, cut with an ellipsis if
        /// it is too wide.
        /// </summary>
        private void AddImageButton_Paint(object sender, PaintEventArgs e)
        {
            Control button = (PictureBox)sender;
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            Color outlineColor = Color.FromArgb(51, 112, 112, 112);
            SolidBrush drawBrush = new SolidBrush(outlineColor);

            Pen pen = new Pen(drawBrush, TwUtil.GetDPIScaledValue(1));
            try
            {
                g.DrawRectangle(pen, 0, 0, button.Width - TwUtil.GetDPIScaledValue(1), button.Height - TwUtil.GetDPIScaledValue(1));
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
            drawBrush.Dispose();

            SizeF pageFileStrSize = e.Graphics.MeasureString(button.Text, _FileNameLabelFont);

            var pageFileRect = new Rectangle(0, button.Height - TwUtil.GetDPIScaledValue(28), button.Width, (int)pageFileStrSize.Height);

            TextRenderer.DrawText(
                e.Graphics,
                button.Text,
                _FileNameLabelFont,
                pageFileRect,
                outlineColor,
                BackColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
        }

        /// <summary>
        /// Stops the PDF page workers at their next loop check; TIFF and plain-image loading do not
        /// read this flag.
        /// </summary>
        public void CancelLoad()
        {
            _cancelLoad = true;
        }

        /// <summary>
        /// Add Selected is enabled exactly when at least one box is selected.
        /// </summary>
        private void CustomFooterButtonEnableChecking()
        {
            if (_SelectedItem.Count != 0)
            {
                customFooterButton.Enabled = true;
            }
            else
            {
                customFooterButton.Enabled = false;
            }
        }

        #endregion

        #region Private Methods
        #region ItemAdded

        /// <summary>
        /// Turns a box's source key into the matching kind of IImageInfo and appends it. PDF page
        /// keys are tried first, then TIFF frame keys. Any other key becomes a FileImageInfo,
        /// unless it ends with Pdf.RawDataFileExtension, in which case nothing is added. StorageKey
        /// is set only when DocumentManager already holds bytes under the key.
        /// </summary>
        private void SetImageDocument(
            List<IImageInfo> imageInfos, string key, string boxName)
        {
            // Group 1 is the path up to and including Pdf.PdfFileExtension, and group 2 is the
            // digits after the underscore that follows it. Example: a key of the form
            // <path><PdfFileExtension>_12 yields FilePath <path><PdfFileExtension> and PageNum 12.
            string regexpattern_pdf = @"(.*" + Regex.Escape(Pdf.PdfFileExtension) + @")_(\d*)";
            // The TIFF form needs exactly nine digits after the underscore. Both patterns match
            // case-insensitively and anywhere in the key.
            string regexpattern_tif = @"(.+)" + Regex.Escape(Pdf.TifFileExtensionDot) + @"_(\d{9})";
            Regex regex_pdf = new Regex(regexpattern_pdf, RegexOptions.IgnoreCase);
            Regex regex_tif = new Regex(regexpattern_tif, RegexOptions.IgnoreCase);
            Match match_pdf = regex_pdf.Match(key);
            Match match_tif = regex_tif.Match(key);

            if (match_pdf.Success)
            {
                PdfImageInfo pdfImageInfo = new PdfImageInfo(DocumentManager);
                pdfImageInfo.FilePath = match_pdf.Groups[1].Value;
                pdfImageInfo.PageNum = Int32.Parse(match_pdf.Groups[2].Value);
                pdfImageInfo.PDFResolution = PDFResolution;
                pdfImageInfo.DocumentManager = DocumentManager;
                if (DocumentManager.ContainsKey(key))
                {
                    pdfImageInfo.StorageKey = key;
                }
                imageInfos.Add(pdfImageInfo);
            }
            else if (match_tif.Success)
            {
                TiffImageInfo tiffImageInfo = new TiffImageInfo();
                tiffImageInfo.FilePath = match_tif.Groups[1].Value;
                // The captured number is zero-based, like the frame indexes AddTiffPages uses, so
                // 1 is added: 000000004 becomes page 5.
                tiffImageInfo.PageNum = Int32.Parse(match_tif.Groups[2].Value) + 1;
                tiffImageInfo.DocumentManager = DocumentManager;
                if (DocumentManager.ContainsKey(key))
                {
                    tiffImageInfo.StorageKey = key;
                }

                imageInfos.Add(tiffImageInfo);
            }
            else if (!key.ToLower().EndsWith(Pdf.RawDataFileExtension))
            {
                FileImageInfo fileImageInfo = new FileImageInfo();
                fileImageInfo.FilePath = key;
                fileImageInfo.DocumentManager = DocumentManager;
                if (DocumentManager.ContainsKey(key))
                {
                    fileImageInfo.StorageKey = key;
                }
                imageInfos.Add(fileImageInfo);
            }
        }

        /// <summary>
        /// Orders box names by the number after Pdf.ImageFilePrefix, so creation order holds past
        /// one digit: a name ending in 9 sorts before one ending in 10, where string order would
        /// reverse them. Every name passed in must reduce to a number once the prefix is removed.
        /// </summary>
        private static readonly Comparison<string> comparison =
            delegate(string key1, string key2)
            {
                long k1 = 0, k2 = 0;
                key1 = key1.Replace(Pdf.ImageFilePrefix, "");
                key2 = key2.Replace(Pdf.ImageFilePrefix, "");
                k1 = long.Parse(key1);
                k2 = long.Parse(key2);

                if (k1 < k2)
                {
                    return -1;
                }
                else if (k1 > k2)
                {
                    return 1;
                }
                return 0;
            };

        #endregion


        #endregion

        #region AddItem AddItems

        /// <summary>
        /// Lets the user pick several files with the localized filter and adds them only when the
        /// dialog returns OK.
        /// </summary>
        private void OnAddImageButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog imageFileOpenDialog = new OpenFileDialog();
            {
                imageFileOpenDialog.Multiselect = true;
                imageFileOpenDialog.Filter = OPEN_FILE_FILTER;

                if (imageFileOpenDialog.ShowDialog() == DialogResult.OK)
                {
                    AddFiles(imageFileOpenDialog.FileNames);
                }
            }
        }

        /// <summary>
        /// Splits the files by extension and adds PDFs, then TIFFs, then everything else. Only the
        /// last step calls AlignImageBox. It runs even when there are no plain images, so it also
        /// lays out the PDF and TIFF boxes added just before.
        /// </summary>
        public void AddFiles(string[] fileNames)
        {
            ResizeViewControl();

            // Add the PDF page images first
            AddPdfPageThread(FilterOriginalPdf(fileNames));

            AddTiffPageThread(FilterTiff(fileNames));

            AddImageThread(FilterImage(fileNames));
        }

        /// <summary>
        /// Runs on the calling thread despite its name. The first failing PDF ends the loop, and
        /// its error is shown in a message box.
        /// </summary>
        private void AddPdfPageThread(string[] fileNames)
        {
            try
            {
                foreach (string file in fileNames)
                {
                    AddPdf(file);
                }
            }
            catch (Exception ex)
            {
                this.Invoke(new MethodInvoker(delegate { TwMessageBox.Show("Error when Extracting Pages : " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
            }
        }

        /// <summary>
        /// Adds a placeholder box per page, registers a new batch counting from 0, and starts a
        /// worker that fills in the pages.
        /// </summary>
        private void AddPdf(string file)
        {
            Guid batchKey;
            int pageCount;

            AddPdfPageByNum(file);
            Thread.Sleep(100);

            batchKey = Guid.NewGuid();
            _LoadBatches.Add(batchKey, 0);
            pageCount = DocumentManager.GetNumberOfPages(file);

            Thread thread = new Thread(new ParameterizedThreadStart(LoadPdfPagesThread));
            thread.Start(new object[] { file, batchKey, pageCount });
        }

        /// <summary>
        /// Placeholder keys are the file, the prefix and the page number, with pages counted from
        /// 1.
        /// </summary>
        private void AddPdfPageByNum(string file)
        {
            _ViewControl.SuspendLayout();
            var count = DocumentManager.GetNumberOfPages(file);

            for (int i = 1; i <= count; i++)
            {
                AddPageImage(file + Pdf.ImageFilePrefix + i);
            }
            _ViewControl.ResumeLayout();
        }

        /// <summary>
        /// Worker for one PDF. Each pass takes the batch's counter under the lock, advances it, and
        /// loads that page if some box still maps to its key. Example with 3 pages: counter values
        /// 0 to 3 are taken in turn. Value 0 matches no box, since pages start at 1; pages 1 to 3
        /// are loaded; value 4 exceeds the count, so the batch is removed. The loop also ends when
        /// the batch entry disappears or CancelLoad was called, and the document is then released.
        /// </summary>
        private void LoadPdfPagesThread(object parameter)
        {
            Array parameters = (Array)parameter;
            string file = (string)parameters.GetValue(0);
            Guid batchKey = (Guid)parameters.GetValue(1);
            int pageCount = (int)parameters.GetValue(2);

            try
            {
                while (_LoadBatches.ContainsKey(batchKey) && !_cancelLoad)
                {
                    int pageNum = 1;
                    string key = "";
                    lock (_ThreadSafeObject)
                    {
                        pageNum = (int)_LoadBatches[batchKey];
                        key = file + Pdf.ImageFilePrefix + pageNum;
                        _LoadBatches[batchKey] = pageNum + 1;
                    }

                    if (pageNum <= pageCount)
                    {
                        // Pages whose boxes were deleted in the meantime are skipped.
                        if (itemImage.ContainsValue(key))
                        {
                            LoadPdfPage(file, pageNum, key);
                        }
                    }
                    else
                    {
                        _LoadBatches.Remove(batchKey);
                        break;
                    }
                }
                DocumentManager.ReleaseDocument(file);
            }
            catch (Exception ex)
            {
                // A failure ends this batch with only console output, and ReleaseDocument is not
                // reached on that path.
                Console.WriteLine("Error while loading PDF pages: " + ex.Message);
            }
        }

        /// <summary>
        /// Extracts the page at PDFResolution, then fetches a thumbnail-sized rendering and sets it
        /// on every box mapped to this page key.
        /// </summary>
        private void LoadPdfPage(string file, int pageNum, string key)
        {
            DocumentManager.ExtractPage(file, pageNum, PDFResolution);
            MemoryStream thumbnailStream = new MemoryStream(DocumentManager.GetThumbnailFromFile(file, pageNum, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height));
            SetThumbnailImages(FindImageKeys(key), (Bitmap)Image.FromStream(thumbnailStream));
            GC.Collect();
        }

        /// <summary>
        /// Runs on the calling thread, like AddPdfPageThread. The first failing TIFF stops the loop
        /// and shows an error box.
        /// </summary>
        private void AddTiffPageThread(string[] fileNames)
        {
            try
            {
                foreach (string file in fileNames)
                {
                    AddTiff(file);
                }
            }
            catch (Exception ex)
            {
                this.Invoke(new MethodInvoker(delegate { TwMessageBox.Show("Error when Extracting Pages : " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
            }
        }

        /// <summary>
        /// Unlike PDFs and plain images, TIFF frames are both added and loaded synchronously.
        /// </summary>
        private void AddTiff(string file)
        {
            AddTiffPages(file);
            LoadTiffPages(file);
        }

        /// <summary>
        /// The file is opened only to count its page frames and is closed before any box is added.
        /// </summary>
        private void AddTiffPages(string file)
        {
            _ViewControl.SuspendLayout();

            Bitmap image = (Bitmap)Image.FromFile(file);
            var totalNumberOfPages = image.GetFrameCount(FrameDimension.Page);
            image.Dispose();

            for (int i = 0; i < totalNumberOfPages; i++)
            {
                AddPageImage(file + Pdf.ImageFilePrefix + i);
            }

            _ViewControl.ResumeLayout();
        }

        /// <summary>
        /// For each frame, selects it and re-encodes it alone as a TIFF in memory. That copy is
        /// decoded as a single-page bitmap, a 16-bit thumbnail is set on the boxes keyed by file +
        /// prefix + index, and the page bytes are stored in DocumentManager under that key.
        /// </summary>
        private void LoadTiffPages(string file)
        {
            Bitmap tiff = (Bitmap)Image.FromFile(file);
            int totalNumberOfPages = tiff.GetFrameCount(FrameDimension.Page);

            for (int i = 0; i < totalNumberOfPages; i++)
            {
                tiff.SelectActiveFrame(FrameDimension.Page, i);

                MemoryStream pageStream = new MemoryStream();
                tiff.Save(pageStream, ImageFormat.Tiff);

                Bitmap page = (Bitmap)Image.FromStream(pageStream);
                string key = file + Pdf.ImageFilePrefix + i;

                Image thumbnailImage = TwUtil.ResizeBitmap(page, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height, true, PixelFormat.Format16bppRgb555);
                SetThumbnailImages(FindImageKeys(key), thumbnailImage);
                DocumentManager.SetObject(key, TwUtil.ImageToByte(page));

                page.Dispose();
            }

            tiff.Dispose();
        }

        /// <summary>
        /// Adds placeholder boxes keyed by the plain file path, lays out the grid, and starts one
        /// worker for all the files. A worker is started even for an empty list.
        /// </summary>
        private void AddImageThread(string[] fileNames)
        {
            _ViewControl.SuspendLayout();
            foreach (string file in fileNames)
            {
                AddPageImage(file);
            }
            AlignImageBox();
            _ViewControl.ResumeLayout();

            Thread thread = new Thread(new ParameterizedThreadStart(LoadImagesThread));
            thread.Start(fileNames);
        }

        /// <summary>
        /// Worker for plain images. For each file and each box mapped to it, decodes the file,
        /// makes a 32-bit thumbnail, and fills the box on the UI thread if it still shows the
        /// placeholder. Invoke waits for the UI delegate, so the image bytes are stored before
        /// image is disposed. Files that fail to decode are skipped and keep the placeholder.
        /// </summary>
        private void LoadImagesThread(object parameter)
        {
            string[] fileNames = (string[])parameter;

            try
            {
                foreach (string file in fileNames)
                {
                    // One file can back several boxes if it was added more than once. Each
                    // matching box is handled. The boxes are looked up and set on the UI thread,
                    // which adds and removes them meanwhile.
                    foreach (string key in (string[])Invoke(new Func<string, string[]>(FindImageKeys), file))
                    {
                        // The file is decoded again for each box mapped to it.
                        Image image = LoadImage(file);
                        if (image == null)
                        {
                            continue;
                        }

                        Image thumbnailImage = TwUtil.ResizeBitmap((Bitmap)image, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height, true, PixelFormat.Format32bppArgb);

                        Invoke(new MethodInvoker(delegate
                        {
                            // A box removed in the meantime counts as loaded here, so nothing is
                            // set or stored for it.
                            if (!IsThumbnailLoaded(key))
                            {
                                AddImageToPanel(key, thumbnailImage);
                                // Stored under the file path, the same key the boxes map to. With
                                // several boxes for one file, this runs once per filled box.
                                DocumentManager.SetObject(file, TwUtil.ImageToByte(image));
                            }
                        }));

                        image.Dispose();
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                // The view was closed while loading, so there is no UI thread to hand the boxes to.
                Console.WriteLine("Error while loading images: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the file cannot be decoded.
        /// </summary>
        private Image LoadImage(string file)
        {
            try
            {
                return Image.FromFile(file);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while loading image: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Tells whether a box needs no thumbnail. It is true when the box is gone or shows
        /// anything other than the placeholder, and false when the box is empty or still shows the
        /// placeholder instance.
        /// </summary>
        private bool IsThumbnailLoaded(string key)
        {
            if (!_ViewControl.Controls.ContainsKey(key))
            {
                return true;
            }

            PictureBox imageBox = (PictureBox)_ViewControl.Controls[key];
            if (imageBox.BackgroundImage == null)
            {
                return false;
            }

            return imageBox.BackgroundImage != DefaultThumbnialImage;
        }

        /// <summary>
        /// Matches trimmed, lowercased names against Pdf.RawDataFileExtension; these files go down
        /// the PDF path.
        /// </summary>
        private string[] FilterOriginalPdf(string[] fileNames)
        {
            var originalPdfFiles = new List<string>();
            foreach (string file in fileNames)
            {
                if (file.Trim().ToLower().EndsWith(Pdf.RawDataFileExtension))
                {
                    originalPdfFiles.Add(file);
                }
            }
            return originalPdfFiles.ToArray();
        }

        /// <summary>
        /// Both TIFF extension spellings are accepted, compared after trimming and lowercasing.
        /// </summary>
        private string[] FilterTiff(string[] fileNames)
        {
            var tiffFiles = new List<string>();
            foreach (string file in fileNames)
            {
                if (file.Trim().ToLower().EndsWith(Pdf.TifFileExtensionDot) ||
                    file.Trim().ToLower().EndsWith(Pdf.TiffFileExtensionDot))
                {
                    tiffFiles.Add(file);
                }
            }
            return tiffFiles.ToArray();
        }

        /// <summary>
        /// Takes every name the other two filters do not take, so files with any other extension
        /// reach the plain-image path.
        /// </summary>
        private string[] FilterImage(string[] fileNames)
        {
            var imageFiles = new List<string>();
            foreach (string file in fileNames)
            {
                if (file.Trim().ToLower().EndsWith(Pdf.RawDataFileExtension) ||
                    file.Trim().ToLower().EndsWith(Pdf.TiffFileExtensionDot) ||
                    file.Trim().ToLower().EndsWith(Pdf.TifFileExtensionDot))
                {
                    continue;
                }
                imageFiles.Add(file);
            }
            return imageFiles.ToArray();
        }
        #endregion

        #region Image Handling Methods

        /// <summary>
        /// Reverse lookup from a source key to all box names mapped to it, by a linear scan. It
        /// returns an empty array when nothing matches.
        /// </summary>
        private string[] FindImageKeys(string value)
        {
            var keys = new List<string>();
            foreach (string key in itemImage.Keys)
            {
                if (itemImage[key].Equals(value))
                {
                    keys.Add(key);
                }
            }
            return keys.ToArray();
        }

        /// <summary>
        /// Each listed box gets its own bordered copy through AddImageToPanel.
        /// </summary>
        private void SetThumbnailImages(string[] keys, Image thumbnailImage)
        {
            foreach (string key in keys)
            {
                AddImageToPanel(key, thumbnailImage);
            }
        }

        /// <summary>
        /// Sets a bordered copy of the thumbnail as a box's background. It returns quietly if the
        /// box was removed, which lets workers finish after deletions. Each box gets its own clone,
        /// so boxes do not share one bitmap.
        /// </summary>
        private void AddImageToPanel(string boxName, Image thumbnailImage)
        {
            PictureBox imageBox = null;
            Image newImage = null;

            if (!_ViewControl.Controls.ContainsKey(boxName))
            {
                return;
            }

            newImage = (Image)thumbnailImage.Clone();
            newImage = ResizeImageThumbailImage((Bitmap)newImage);

            imageBox = (PictureBox)_ViewControl.Controls[boxName];

            // When this is called from a worker, the assignment is marshalled to the box's UI
            // thread and the call waits for it.
            if (imageBox != null && imageBox.InvokeRequired)
            {
                imageBox.Invoke(new MethodInvoker(delegate
                {
                    imageBox.BackgroundImage = newImage;
                }));
            }
            else
            {
                if (imageBox != null)
                {
                    imageBox.BackgroundImage = newImage;
                }
            }
        }

        /// <summary>
        /// Makes a canvas 2 pixels larger each way, draws a light-gray 1-pixel rectangle, and draws
        /// the image unscaled at (1, 1), clipped to 2 pixels less than its size. Example: a 100 by
        /// 80 image gives a 102 by 82 bitmap, with the rectangle spanning (0, 0) to (99, 79) and
        /// image pixels in (1, 1) to (98, 78).
        /// </summary>
        private Bitmap ResizeImageThumbailImage(Bitmap image)
        {
            Bitmap newImage = new Bitmap(image.Width + 2, image.Height + 2);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                using (Pen p = new Pen(Brushes.LightGray, 1))
                {
                    g.DrawRectangle(p, 0, 0, image.Width - 1, image.Height - 1);
                }

                g.DrawImageUnscaledAndClipped(image, new Rectangle(+1, +1, image.Width - 2, image.Height - 2));
            }
            GC.Collect();
            return newImage;
        }

        /// <summary>
        /// Adds a caller-supplied bitmap as one box. Its full bytes go into DocumentManager under a
        /// fresh GUID key and its thumbnail is shown at once, so no worker is involved; the grid is
        /// then laid out again.
        /// </summary>
        public void AddImage(System.Drawing.Bitmap image)
        {
            Image thumbImage;
            string key;

            ResizeViewControl();

            thumbImage = TwUtil.ResizeBitmap(image, THUMBNAIL_SIZE.Width, THUMBNAIL_SIZE.Height, true, PixelFormat.Format32bppArgb);

            key = Guid.NewGuid().ToString();

            DocumentManager.SetObject(key, TwUtil.ImageToByte(image));

            AddImageToList(key, thumbImage);
            AlignImageBox();
        }

        /// <summary>
        /// Adds a box showing the shared placeholder, which a worker replaces later.
        /// </summary>
        private void AddPageImage(string key)
        {
            AddImageToList(key, DefaultThumbnialImage);
        }

        /// <summary>
        /// Creates the box and maps its name to the source key. The count event fires for every
        /// box, so a 10-page PDF raises it 10 times.
        /// </summary>
        private void AddImageToList(string key, Image thumb)
        {
            string boxName;

            boxName = AddImageBox(thumb);
            itemImage.Add(boxName, key);
            OnImageCountChangedHanlder();
        }

        /// <summary>
        /// Builds one thumbnail box with click, double-click and paint handlers and the shared
        /// context menu, adds it to the panel, and returns its name. The caller must record the
        /// name in itemImage.
        /// </summary>
        private string AddImageBox(Image thumbnail)
        {
            PictureBox imageBox;
            imageBox = new PictureBox();
            {
                // The name embeds the running _NextBoxNumber, so names stay unique until DeleteAll
                // or an emptying DeleteSelected resets the counter.
                imageBox.Name = Pdf.ImageFilePrefix + _NextBoxNumber;
                imageBox.Size = THUMBNAIL_SIZE;
                imageBox.BackgroundImage = thumbnail;
                imageBox.BackgroundImageLayout = ImageLayout.Center;
                imageBox.BorderStyle = BorderStyle.None;
                imageBox.BackColor = Color.White;
                imageBox.Click += new System.EventHandler(this.ClickImage);
                imageBox.DoubleClick += new EventHandler(ImageBox_DoubleClick);
                imageBox.Paint += new PaintEventHandler(ImageBox_Paint);
                imageBox.ContextMenu = TransformImageContextMenu;
                // add pictureBox to panel
                _ViewControl.Controls.Add(imageBox);
            }
            // Incremented after the name is taken, so boxes are numbered 0, 1, 2 and so on.
            _NextBoxNumber++;

            return imageBox.Name;
        }

        /// <summary>
        /// Draws a 3-pixel highlight border on selected boxes. Unselected boxes get a zero-width
        /// border, so nothing is drawn for them.
        /// </summary>
        private void ImageBox_Paint(object sender, PaintEventArgs e)
        {
            PictureBox imageBox = (PictureBox)sender;
            Color SelectedColor = TwStyle.GetControlHighlightColor();
            int borderWidth = 0;

            if (_SelectedItem.Contains(imageBox.Name))
            {
                borderWidth = 3;
            }

            ControlPaint.DrawBorder(e.Graphics, imageBox.ClientRectangle,
                SelectedColor, borderWidth, ButtonBorderStyle.Solid,
                SelectedColor, borderWidth, ButtonBorderStyle.Solid,
                SelectedColor, borderWidth, ButtonBorderStyle.Solid,
                SelectedColor, borderWidth, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Updates the selection from a left click. A plain click selects only this box and makes
        /// it the anchor. Ctrl toggles the box and moves the anchor. Shift selects the range from
        /// the anchor, or only sets the anchor if none exists. Ctrl+Shift counts as a plain click,
        /// because the modifier checks test for equality.
        /// </summary>
        private void ClickImage(object sender, EventArgs e)
        {
            // The event arguments are cast to MouseEventArgs, and clicks with any button other
            // than left are ignored.
            if (((MouseEventArgs)e).Button != MouseButtons.Left)
            {
                return;
            }

            string name = ((Control)sender).Name;

            if (Control.ModifierKeys == Keys.Control)
            {
                _FirstSelectedItem = name;
                _LastSelectedItem = "";

                if (_SelectedItem.Contains(name))
                {
                    _SelectedItem.Remove(name);
                }
                else
                {
                    _SelectedItem.Add(name);
                }
            }
            else if (Control.ModifierKeys == Keys.Shift)
            {
                if (_FirstSelectedItem == null || _FirstSelectedItem.Length <= 0)
                {
                    _FirstSelectedItem = name;
                }
                else
                {
                    _LastSelectedItem = name;
                }

                // A range needs both ends set, and it replaces the whole selection.
                if (_FirstSelectedItem != null && _FirstSelectedItem.Length > 0 &&
                    _LastSelectedItem != null && _LastSelectedItem.Length > 0)
                {
                    _SelectedItem.Clear();
                    SelectRange();
                }
            }
            else
            {
                _FirstSelectedItem = name;
                _LastSelectedItem = "";
                _SelectedItem.Clear();
                _SelectedItem.Add(name);
            }

            InvalidateImageBoxes();
            UpdateSelectedCounterString();
            this.Invalidate(false);
        }

        /// <summary>
        /// Walks the panel's controls in order, starting at whichever bound comes first and adding
        /// controls through the other bound. Example: with boxes 0 to 5, anchor 4 and last 1, box 1
        /// starts the range, 2 and 3 follow, and 4 is added and ends it, giving 1 to 4. When both
        /// bounds are the same box, only that box is added.
        /// </summary>
        private void SelectRange()
        {
            bool inRange = false;
            foreach (Control c in _ViewControl.Controls)
            {
                bool isBound = _FirstSelectedItem.Equals(c.Name) || _LastSelectedItem.Equals(c.Name);

                if (inRange)
                {
                    _SelectedItem.Add(c.Name);
                    if (isBound)
                    {
                        break;
                    }
                }
                else if (isBound)
                {
                    inRange = !_FirstSelectedItem.Equals(_LastSelectedItem);
                    _SelectedItem.Add(c.Name);
                }
            }
        }

        /// <summary>
        /// A double-click selects just this box and at once raises OnAddSelected with it; derived
        /// classes can override this.
        /// </summary>
        protected virtual void ImageBox_DoubleClick(object sender, EventArgs e)
        {
            _SelectedItem.Clear();
            _SelectedItem.Add(((Control)sender).Name);
            InvalidateImageBoxes();
            UpdateSelectedCounterString();
            this.Invalidate(false);
            SendImageSelectedEvent();
        }

        /// <summary>
        /// Repaints every control in the panel so ImageBox_Paint reflects the selection, then
        /// updates the Add Selected button.
        /// </summary>
        private void InvalidateImageBoxes()
        {
            foreach (Control c in _ViewControl.Controls)
            {
                c.Invalidate(false);
            }
            CustomFooterButtonEnableChecking();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Builds the filter string, the label font for the add button, the panel and the footer
        /// buttons. The add button and the context menu wait for OnHandleCreated.
        /// </summary>
        public TwImagePageView()
        {
            // The parts are joined with |, the separator OpenFileDialog.Filter uses between
            // descriptions and patterns.
            OPEN_FILE_FILTER = Locale.GetString("OpenFileDialogFilter.AllFile") + @"|" +
                                Locale.GetString("OpenFileDialogFilter.Adobe") + Locale.GetString("OpenFileDialogFilter.PdfFile") + @"|" + 
                                Locale.GetString("OpenFileDialogFilter.Tiff") + Locale.GetString("OpenFileDialogFilter.TiffFile") + @"|" +
                                Locale.GetString("OpenFileDialogFilter.Image") + Locale.GetString("OpenFileDialogFilter.ImageFiles");

            _FileNameLabelFont = new Font(TwStyle.GetFontFamily(), 9);

            InitializeViewControl();
            InitializeHeaderButton();
        }
        #endregion
    }
}
