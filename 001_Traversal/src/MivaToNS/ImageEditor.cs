/*
 * Implements an image-editing dialog. The source image is kept as a BMP copy in memory, and a
 * 32bpp working bitmap receives the destructive edits: crop, resize, rotate and censor rectangles.
 * Brightness, contrast, gamma, output format, colour removal and deskew are applied only when the
 * preview is rebuilt from that bitmap. Each user edit first pushes an undo entry carrying the
 * previous control values and a callback, then applies the change. _storedSettings is the snapshot
 * those previous values are read from, and it is refreshed after each push and each undo.
 * _suppressHistory is raised while the code sets controls itself, so the handlers those
 * assignments fire record nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BelreTo.Forms;
using BelreTo.Controls;
using BelreTo.Styles;
using BelreTo.Utils;
using MivaTo;
using System.IO;
using System.Drawing.Imaging;
using MivaToNS.Editor.History;
using System.Collections.Generic;
using System.ComponentModel;
using MivaToNS.Properties.NewResources;
using MivaToNS.Settings;
using MivaToNS.Util;
using MivaToNS.Persistence;
using Traversal;
using ExamResources;


namespace MivaToNS
{
    public partial class ImageEditor : TwForm, ILocalization
    {
        /// <summary>
        /// Created by InitializeLocalization on each call; only its language setting is read here.
        /// </summary>
        SettingsXmlStore _settingsStore;
        ITwStyle _style;

        /// <summary>
        /// Undo stack of edit entries; its OnReplayStart hook is LoadWorkingImage.
        /// </summary>
        StackWalker _history;
        /// <summary>
        /// Control values as they stood before the edit now being handled; null until the image
        /// constructor stores the first snapshot.
        /// </summary>
        SettingsState _storedSettings;

        /// <summary>
        /// Holds the BMP-encoded original; OriginalImage writes to it and decodes from it.
        /// </summary>
        MemoryStream _originalStream;
        Image _workingImage;
        /// <summary>
        /// While true, the value-change, format and censor handlers return without adding history
        /// entries.
        /// </summary>
        bool _suppressHistory;
        List<KeyValuePair<Point, Point>> _rects;

        IContainer components;
        TableLayoutPanel _layoutPanel;
        TwImageView imageViewer1;
        Panel _settingsPanel;
        Label _sizeHeaderLbl;
        Label _formatHeaderLbl;
        Label _adjustHeaderLbl;
        TwTrackBar _gammaTrackBar;
        TwTrackBar _contrastTrackBar;
        TwTrackBar _brightnessTrackBar;
        Label _gammaLbl;
        Label _contrastLbl;
        Label _brightnessLbl;
        Label _deskewLbl;
        TwCheckBox _fitToPanelCheckBox;
        TwNumInputBoxNew deskewNumericUpDown;
        TwComboBox _outputFormatComboBox;
        Label _removeColorLbl;
        TwTrackBar _removeColorTrackBar;
        Label _heightLbl;
        TwNumInputBoxNew _ukRectangleFrameSizeHeight;
        Label _widthLbl;
        TwNumInputBoxNew _ukRectangleFrameSizeWidth;
        TwCheckBox _keepRatioCheckBox;
        TwButton _resizeButton;
        TwButton _cancelButton;
        TwButton _undoButton;
        TwButton _applyButton;
        TwButton _okButton;
        TwTrackBar _unusedTrackBar;
        PictureBox _zoomIn;
        PictureBox _zoomOut;
        PictureBox _goLeft;
        PictureBox _goRight;
        Label _censorLbl;
        TwToggleSwitch _censorToggle;
        Label _toggleValueLbl;

        /// <summary>
        /// Builds and wires the controls only; no image stream or settings snapshot exists until
        /// the image constructor runs.
        /// </summary>
        public ImageEditor()
        {
            InitializeCustom();
        }

        /// <summary>
        /// Opens the editor on the given image, fitted to the panel, with the output format taken
        /// from the image's pixel format.
        /// </summary>
        public ImageEditor(Image image) : this()
        {
            // The stream must exist before OriginalImage is set, because the setter saves into it.
            _originalStream = new MemoryStream();
            OriginalImage = image;
            LoadWorkingImage();
            imageViewer1.LoadImage(WorkingImage);
            // Setting the format combo fires its handler, which would call Retrieve on a
            // _storedSettings that is still null; suppression skips that.
            _suppressHistory = true;
            UpdateSettings(image.PixelFormat);
            _suppressHistory = false;
            // This first snapshot is the baseline that the first edit's undo entry restores.
            StoreCurrentSettings();
            UpdatePreviewImage();
            ResetSizeValues(this, EventArgs.Empty);
            // Called directly so the viewer's fit mode, icon layout and selection state match the
            // checkbox's starting value.
            _fitToPanelCheckBox_OnValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The designer part, the history with its replay start, and the handlers the designer
        /// code does not wire.
        /// </summary>
        void InitializeCustom()
        {
            InitializeComponent();
            SetTwStyle(new f.ColorScheme());
            KeyPreview = true;
            _history = new StackWalker();
            _history.OnReplayStart = LoadWorkingImage;
            // Starts disabled because the history is empty.
            _undoButton.Enabled = false;
            imageViewer1.ContextMenuEnabled = true;
            // Attached only after InitializeComponent, so the designer's initial control values
            // create no history entries.
            _brightnessTrackBar.OnValueChanged += brightnessTrackBar_ValueChanged;
            _contrastTrackBar.OnValueChanged += contrastTrackBar_ValueChanged;
            _gammaTrackBar.OnValueChanged += gammaTrackBar_ValueChanged;
            _removeColorTrackBar.OnValueChanged += removeColorTrackBar_ValueChanged;
            _outputFormatComboBox.SelectedIndexChanged += _outputFormatComboBox_SelectedIndexChanged;
            deskewNumericUpDown.ValueChanged += deskewNumericUpDown_ValueChanged;
            _fitToPanelCheckBox.OnValueChanged += _fitToPanelCheckBox_OnValueChanged;
            _ukRectangleFrameSizeWidth.ValueChanged += _ukRectangleFrameSizeWidth_ValueChanged;
            _ukRectangleFrameSizeHeight.ValueChanged += _ukRectangleFrameSizeHeight_ValueChanged;
            imageViewer1.OnCensor += imageViewer1_OnCensor;
            imageViewer1.OnImageCrop += imageViewer1_OnImageCrop;
            imageViewer1.OnImageResize += ResetSizeValues;
            _goLeft.Paint += DrawIconBorder;
            _zoomIn.Paint += DrawIconBorder;
            _zoomOut.Paint += DrawIconBorder;
            _goRight.Paint += DrawIconBorder;
        }

        #region ILocalization Members

        public bool IsLocalizationEnabled
        {
            get;
            set;
        }

        public void InitializeLocalization()
        {
            _settingsStore = SettingsXmlStore.Create();
            if (IsLocalizationEnabled)
                LanguageManager.ApplyLocalization(this, _settingsStore.GeneralSection.Language);
        }

        #endregion

        /// <summary>
        /// Searches the installed GDI+ encoders in order for an exact MIME type match, such as
        /// "image/jpeg". It prints each encoder's type to the console on the way and returns null
        /// if none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                Console.WriteLine(encoders[j].MimeType);
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Bucket memory stream
        /// </summary>
        Image OriginalImage
        {
            set
            {
                // Encodes the given image into the stream, so later reads decode this copy rather
                // than the passed object.
                value.Save(_originalStream, ImageFormat.Bmp);
            }

            get
            {
                // Each read decodes a new Image; GDI+ needs the stream to stay open while such an
                // image is in use.
                return Image.FromStream(_originalStream);
            }
        }

        /// <summary>
        /// The setter converts every assigned image to 32bpp ARGB. Until something is assigned, the
        /// getter converts a fresh copy of the original on each call and does not keep it.
        /// </summary>
        Bitmap WorkingImage
        {
            set
            {
                _workingImage = TwUtil.Indexed2Image(value, PixelFormat.Format32bppArgb);
            }

            get
            {
                Bitmap bm;

                bm = (Bitmap)_workingImage;

                if (bm == null)
                {
                    bm = (Bitmap)TwUtil.Indexed2Image(OriginalImage, PixelFormat.Format32bppArgb);
                }

                return bm;
            }
        }

        /// <summary>
        /// Discards all destructive edits by rebuilding WorkingImage from the original.
        /// </summary>
        void LoadWorkingImage()
        {
            WorkingImage = (Bitmap)OriginalImage;
        }

        /// <summary>
        /// Draws a one-pixel light grey frame inside each icon box. Width and height are reduced by
        /// 1 because DrawRectangle includes the far edge: a 60×42 box gets a frame from 0,0 to
        /// 59,41.
        /// </summary>
        void DrawIconBorder(object sender, PaintEventArgs e)
        {
            Control box;

            box = (Control)sender;

            //draw border
            e.Graphics.DrawRectangle(new Pen(Brushes.LightGray), 0, 0, box.Size.Width - 1, box.Size.Height - 1);
        }

        /// <summary>
        /// Records the eight controls whose earlier values undo entries need. The change handlers
        /// call Retrieve on it before AddHistoryEntry stores the new values.
        /// </summary>
        void StoreCurrentSettings()
        {
            if (_storedSettings == null)
            {
                _storedSettings = new SettingsState();
            }
            _storedSettings.Store(_brightnessTrackBar);
            _storedSettings.Store(_contrastTrackBar);
            _storedSettings.Store(_gammaTrackBar);
            _storedSettings.Store(deskewNumericUpDown);
            _storedSettings.Store(_outputFormatComboBox);
            _storedSettings.Store(_removeColorTrackBar);
            _storedSettings.Store(_ukRectangleFrameSizeHeight);
            _storedSettings.Store(_ukRectangleFrameSizeWidth);
        }

        /// <summary>
        /// The designer bounds deskew to -1000..1000; the sign flag in Minimum's decimal bits makes
        /// it negative. Convert.ToInt32 turns the stored value into the int that IntAction takes.
        /// </summary>
        void deskewNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            int oldValue;

            if (_suppressHistory == true)
                return;

            // _storedSettings still holds the value from the last store, so Retrieve yields the
            // deskew value from before this edit.
            oldValue = Convert.ToInt32(_storedSettings.Retrieve(deskewNumericUpDown));
            AddHistoryEntry(new CanvasHistoryEntry(new HistoryEntryBase.IntAction(SetDeskewValue), oldValue));
            UpdatePreviewImage();
        }

        /// <summary>
        /// Records one undoable step. The entry receives a clone of _storedSettings while it still
        /// holds the values from before this change. StoreCurrentSettings then copies the current
        /// control values in. Swapping these two steps would give the entry the new state instead
        /// of the previous one.
        /// </summary>
        void AddHistoryEntry(IUndoableSettings entry)
        {
            entry.SetSettingsState((SettingsState)_storedSettings.Clone());
            _history.PushItem(entry);
            StoreCurrentSettings();
            _undoButton.Enabled = true;
        }

        /// <summary>
        /// Uses the same entry type and callback as the remove-colour handler. Both record the
        /// previous format index and remove-colour value together, so undoing either change
        /// restores both controls through SetOutputFormat.
        /// </summary>
        void _outputFormatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressHistory == false)
            {
                AddHistoryEntry(new ZoomHistoryEntry(new HistoryEntryBase.IntPairAction(SetOutputFormat), (int)_storedSettings.Retrieve(_outputFormatComboBox), (int)_storedSettings.Retrieve(_removeColorTrackBar)));
                UpdatePreviewImage();
            }
        }

        void removeColorTrackBar_ValueChanged(object sender, TALBEVANTrackBarEventArgs e)
        {
            if (_suppressHistory == false)
            {
                AddHistoryEntry(new ZoomHistoryEntry(new HistoryEntryBase.IntPairAction(SetOutputFormat), (int)_storedSettings.Retrieve(_outputFormatComboBox), (int)_storedSettings.Retrieve(_removeColorTrackBar)));
                UpdatePreviewImage();
            }
        }

        /// <summary>
        /// Maps the pixel format's category to a combo index: BW gives 0 with remove-colour
        /// enabled, Gray gives 1 and Color gives 2, both with it disabled. Any other category
        /// leaves the combo unchanged.
        /// </summary>
        void UpdateSettings(PixelFormat pixelFormat)
        {
            ImageType imageType;
            imageType = ImageUtil.GetImageType(pixelFormat);

            switch (imageType)
            {
                case ImageType.BW:
                    _outputFormatComboBox.SelectedIndex = 0;
                    _removeColorTrackBar.Enabled = true;
                    break;
                case ImageType.Gray:
                    _outputFormatComboBox.SelectedIndex = 1;
                    _removeColorTrackBar.Enabled = false;
                    break;
                case ImageType.Color:
                    _outputFormatComboBox.SelectedIndex = 2;
                    _removeColorTrackBar.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Gamma, contrast and brightness follow one pattern: record the slider's previous value
        /// with its setter as the undo callback, then rebuild the preview.
        /// </summary>
        void gammaTrackBar_ValueChanged(object sender, TALBEVANTrackBarEventArgs e)
        {
            if (_suppressHistory == false)
            {
                AddHistoryEntry(new FlipHistoryEntry(new HistoryEntryBase.IntAction(SetGammaValue), (int)_storedSettings.Retrieve(_gammaTrackBar)));
                UpdatePreviewImage();
            }
        }

        void contrastTrackBar_ValueChanged(object sender, TALBEVANTrackBarEventArgs e)
        {
            if (_suppressHistory == false)
            {
                AddHistoryEntry(new CropHistoryEntry(new HistoryEntryBase.IntAction(SetContrastValue), (int)_storedSettings.Retrieve(_contrastTrackBar)));
                UpdatePreviewImage(); 
            }
        }

        void brightnessTrackBar_ValueChanged(object sender, TALBEVANTrackBarEventArgs e)
        {
            if (_suppressHistory == false)
            {
                AddHistoryEntry(new ScaleHistoryEntry(new HistoryEntryBase.IntAction(SetBrightnessValue), (int)_storedSettings.Retrieve(_brightnessTrackBar)));
                UpdatePreviewImage();
            }
        }

        /// <summary>
        /// The selected index picks the localized format text passed to ProcessImage and whether
        /// remove-colour is usable. An index outside 0..2, such as -1 with nothing selected, passes
        /// an empty string and leaves the slider's enabled state unchanged.
        /// </summary>
        void UpdatePreviewImage()
        {
            string outputFormat;
            int outputFormatIndex;

            outputFormat = "";
            outputFormatIndex = _outputFormatComboBox.SelectedIndex;
            if (outputFormatIndex == 0)
            {
                outputFormat = UtilityNS.GetText(TXT.ImageBWOutputFormat);
                _removeColorTrackBar.Enabled = true;
            }
            else if (outputFormatIndex == 1)
            {
                outputFormat = UtilityNS.GetText(TXT.ImageGrayOutputFormat);
                _removeColorTrackBar.Enabled = false;
            }
            else if (outputFormatIndex == 2)
            {
                outputFormat = UtilityNS.GetText(TXT.ImageColorOutputFormat);
                _removeColorTrackBar.Enabled = false;
            }

            // Brightness, contrast, gamma, format and colour removal are applied first, and deskew
            // is applied to that result. The source is always WorkingImage, so the preview never feeds
            // back into later edits.
            imageViewer1.PreviewImage = ImageUtil.ProcessImage(WorkingImage, _brightnessTrackBar.Value, _contrastTrackBar.Value, _gammaTrackBar.Value, outputFormat, _removeColorTrackBar.Value);
            imageViewer1.PreviewImage = MivaToNS.Util.DeskewUtil.Deskew((Bitmap)imageViewer1.PreviewImage, (float)deskewNumericUpDown.Value);
            // Forces a collection because each rebuild allocates new bitmaps.
            GC.Collect();
            UpdateSelection();
        }

        /// <summary>
        /// A right-drag selects (and 'Crop Image' on its menu crops) while the picture is fitted to
        /// the panel and the censor brush is off: the viewer stops panning and censoring while
        /// selection is on, and does not pan or zoom in fit mode.
        /// </summary>
        void UpdateSelection()
        {
            imageViewer1.EnableSelection(_fitToPanelCheckBox.Value && !_censorToggle.Value);
        }

        /// <summary>
        /// Runs from the checkbox and once from the constructor. After the viewer's layout pass,
        /// the icon row is recentred and selection re-evaluated, since selection depends on fit
        /// mode.
        /// </summary>
        void _fitToPanelCheckBox_OnValueChanged(object sender, EventArgs e)
        {
            imageViewer1.FitToPanel = _fitToPanelCheckBox.Value;
            imageViewer1.PerformLayout();
            AdjustDynamicDesign();
            UpdateSelection();
        }

        void imageViewer1_OnCensor(object sender, TALBEVANBrushEventArgs e)
        {
            if (_suppressHistory == true)
            {
                return;
            }
            // The rectangle is recorded before it is drawn, and it is burned into WorkingImage rather
            // than only overlaid on the preview.
            AddHistoryEntry(new PointSelectionEntry(new HistoryEntryBase.PointPairAction(DrawSelectedRectangle), e.Path));
            DrawSelectedRectangle(e.Path);
        }

        /// <summary>
        /// Draw a rectangle overlay over a certain part of the image.
        /// </summary>
        /// <param name="pointPair"></param>
        void DrawSelectedRectangle(KeyValuePair<Point, Point> pointPair)
        {
            // The result goes through the WorkingImage setter, so it is converted to 32bpp ARGB
            // like every other edit.
            WorkingImage = this.imageViewer1.DrawRectangle(pointPair, WorkingImage);
        }

        private void imageViewer1_OnImageCrop(object sender, TALBEVANCropEventArgs e)
        {
            // Cropping replaces WorkingImage. The size boxes are refreshed after the preview so they
            // show the cropped dimensions.
            AddHistoryEntry(new PanHistoryEntry(new HistoryEntryBase.RectangleAction(CropWorkingImage), e.Data));
            CropWorkingImage(e.Data);
            UpdatePreviewImage();
            _ukRectangleFrameSizeHeight.Value = WorkingImage.Height;
            _ukRectangleFrameSizeWidth.Value = WorkingImage.Width;
        }

        /// <summary>
        /// Also the callback stored with each crop's history entry, together with the crop
        /// rectangle.
        /// </summary>
        void CropWorkingImage(RectangleF rect)
        {
            WorkingImage = ImageUtil.CropImage(WorkingImage, rect);
        }

        internal Image GetPreviewImage()
        {
            return imageViewer1.PreviewImage;
        }

        /// <summary>
        /// Also attached to the viewer's OnImageResize, so the boxes follow the size the viewer
        /// reports rather than WorkingImage.
        /// </summary>
        void ResetSizeValues(object sender, EventArgs e)
        {
            _ukRectangleFrameSizeHeight.Value = imageViewer1.GetImageSize().Height;
            _ukRectangleFrameSizeWidth.Value = imageViewer1.GetImageSize().Width;
        }

        /// <summary>
        /// With Keep ratio on, editing the width recomputes the height from the viewer's image
        /// proportions. The height handler is detached during that assignment so it cannot
        /// recompute the width in turn, and it is reattached afterwards. The height handler mirrors
        /// this.
        /// </summary>
        void _ukRectangleFrameSizeWidth_ValueChanged(object sender, EventArgs e)
        {
            if (_keepRatioCheckBox.Value == false)
                return;

            _ukRectangleFrameSizeHeight.ValueChanged -= new EventHandler(_ukRectangleFrameSizeHeight_ValueChanged);
            _ukRectangleFrameSizeHeight.Value = TwUtil.GetProportionalHeight((int)_ukRectangleFrameSizeWidth.Value, imageViewer1.GetImageSize());
            _ukRectangleFrameSizeHeight.ValueChanged += new EventHandler(_ukRectangleFrameSizeHeight_ValueChanged);
        }

        void _ukRectangleFrameSizeHeight_ValueChanged(object sender, EventArgs e)
        {
            if (_keepRatioCheckBox.Value == false)
                return;

            _ukRectangleFrameSizeWidth.ValueChanged -= new EventHandler(_ukRectangleFrameSizeWidth_ValueChanged);
            _ukRectangleFrameSizeWidth.Value = TwUtil.GetProportionalWidth((int)_ukRectangleFrameSizeHeight.Value, imageViewer1.GetImageSize());
            _ukRectangleFrameSizeWidth.ValueChanged += new EventHandler(_ukRectangleFrameSizeWidth_ValueChanged);
        }

        void _applyButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records the target width and height with ChangeImageSize as the callback, resizes
        /// WorkingImage, then rebuilds the preview at the new size.
        /// </summary>
        void _resizeButton_Click(object sender, EventArgs e)
        {
            AddHistoryEntry(new RotateHistoryEntry(new HistoryEntryBase.IntPairAction(ChangeImageSize), (int)_ukRectangleFrameSizeWidth.Value, (int)_ukRectangleFrameSizeHeight.Value));
            ChangeImageSize((int)_ukRectangleFrameSizeWidth.Value, (int)_ukRectangleFrameSizeHeight.Value);
            UpdatePreviewImage();
        }

        void ChangeImageSize(int width, int height)
        {
            WorkingImage = ImageUtil.ResizeBitmap(WorkingImage, width, height, false);
        }

        /// <summary>
        /// These setters are the history callbacks. Assigning a control raises its change handler,
        /// which is why undo runs them with _suppressHistory set.
        /// </summary>
        void SetDeskewValue(int value)
        {
            deskewNumericUpDown.Value = value;
        }

        void SetBrightnessValue(int value)
        {
            _brightnessTrackBar.Value = value;
        }

        void SetContrastValue(int value)
        {
            _contrastTrackBar.Value = value;
        }

        void SetGammaValue(int value)
        {
            _gammaTrackBar.Value = value;
        }

        void SetOutputFormat(int formatIndex, int removeColorValue)
        {
            _outputFormatComboBox.SelectedIndex = formatIndex;
            _removeColorTrackBar.Value = removeColorValue;
        }

        private void _undoButton_Click(object sender, EventArgs e)
        {
            // Set for the whole undo so that the Set* callbacks the undone entry runs do not add
            // new history entries. It must be cleared at the end, or later edits would stop being
            // recorded.
            _suppressHistory = true;
            _history.Undo();
            // Stays enabled only while entries remain.
            _undoButton.Enabled = _history.HasItems();
            UpdatePreviewImage();
            // Brings _storedSettings in line with the restored controls, so the next edit's Retrieve
            // calls return these values rather than the ones from before the undo.
            StoreCurrentSettings();
            // Rereads the boxes from the restored image. With Keep ratio on, each assignment can
            // also recompute the other box, and the height is assigned last.
            _ukRectangleFrameSizeWidth.Value = WorkingImage.Width;
            _ukRectangleFrameSizeHeight.Value = WorkingImage.Height;
            _suppressHistory = false;
        }

        /// <summary>
        /// Sets the result before closing, so the caller of ShowDialog can tell OK from Cancel.
        /// </summary>
        private void _cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        #region " event handlers "

        /// <summary>
        /// The hover handlers swap each icon between its normal and hover picture.
        /// </summary>
        void _goRight_MouseEnter(object sender, EventArgs e)
        {
            _goRight.BackgroundImage = MivaToMain.Properties.Resources.RotateRightHover;
        }

        void _goRight_MouseLeave(object sender, EventArgs e)
        {
            _goRight.BackgroundImage = MivaToMain.Properties.Resources.RotateRight;
        }

        /// <summary>
        /// The history entry holds this rotation, so the undo replay turns the image the same way
        /// again.
        /// </summary>
        void _goRight_Click(object sender, EventArgs e)
        {
            AddHistoryEntry(new LockedHistoryEntry(new HistoryEntryBase.VoidAction(RotateImageRight)));
            RotateImageRight();
        }

        /// <summary>
        /// Mirror of the right-rotate click: the entry stores the left rotation.
        /// </summary>
        void _goLeft_Click(object sender, EventArgs e)
        {
            AddHistoryEntry(new LockedHistoryEntry(new HistoryEntryBase.VoidAction(RotateImageLeft)));
            RotateImageLeft();
        }

        /// <summary>
        /// Rotates by 90; the left rotation uses -90. It then rebuilds the preview, recentres the
        /// icon row and rereads both size boxes from the rotated image.
        /// </summary>
        void RotateImageRight()
        {
            WorkingImage = TwUtil.RotateBitmap(WorkingImage, 90);
            UpdatePreviewImage();
            AdjustDynamicDesign();
            _ukRectangleFrameSizeHeight.Value = WorkingImage.Height;
            _ukRectangleFrameSizeWidth.Value = WorkingImage.Width;
        }

        void RotateImageLeft()
        {
            WorkingImage = TwUtil.RotateBitmap(WorkingImage, -90);
            UpdatePreviewImage();
            AdjustDynamicDesign();
            _ukRectangleFrameSizeHeight.Value = WorkingImage.Height;
            _ukRectangleFrameSizeWidth.Value = WorkingImage.Width;
        }

        void _goLeft_MouseEnter(object sender, EventArgs e)
        {
            _goLeft.BackgroundImage = MivaToMain.Properties.Resources.RotateLeftHover;
        }

        void _goLeft_MouseLeave(object sender, EventArgs e)
        {
            _goLeft.BackgroundImage = MivaToMain.Properties.Resources.RotateLeft;
        }

        void _zoomIn_MouseEnter(object sender, EventArgs e)
        {
            _zoomIn.BackgroundImage = MivaToMain.Properties.Resources.ZoomInHover;
        }

        void _zoomIn_MouseLeave(object sender, EventArgs e)
        {
            _zoomIn.BackgroundImage = MivaToMain.Properties.Resources.ZoomIn;
        }

        void _zoomOut_MouseEnter(object sender, EventArgs e)
        {
            _zoomOut.BackgroundImage = MivaToMain.Properties.Resources.ZoomOutHover;
        }

        void _zoomOut_MouseLeave(object sender, EventArgs e)
        {
            _zoomOut.BackgroundImage = MivaToMain.Properties.Resources.ZoomOut;
        }

        void _zoomIn_Click(object sender, EventArgs e)
        {
            imageViewer1.ZoomIn();
            AdjustDynamicDesign();
        }

        void _zoomOut_Click(object sender, EventArgs e)
        {
            imageViewer1.ZoomOut();
            AdjustDynamicDesign();
        }

        /// <summary>
        /// Centres the four icons side by side with no gap at a DPI-scaled height of 32. For a
        /// viewer 681 wide and icons 60 wide: 681/2 = 340 and 4*60/2 = 120, so x = 220. The icons
        /// sit at 220, 280, 340 and 400, a row spanning 220..460 around the centre 340.
        /// </summary>
        void AdjustDynamicDesign()
        {
            int x, y;

            x = imageViewer1.Width / 2 - 4 * _zoomOut.Width / 2;
            y = TwUtil.GetDPIScaledValue(32);

            _goLeft.Location = new Point(x, y);
            _zoomIn.Location = new Point(x + _zoomOut.Width, y);
            _zoomOut.Location = new Point(x + _zoomOut.Width * 2, y);
            _goRight.Location = new Point(x + _zoomOut.Width * 3, y);

            // The icons are direct children of the form, alongside ContainterForm, so they are
            // raised to stay drawn above it.
            _goLeft.BringToFront();
            _zoomIn.BringToFront();
            _zoomOut.BringToFront();
            _goRight.BringToFront();
        }

        /// <summary>
        /// Localization runs at load rather than in the constructor, and the icons get their first
        /// placement once sizes are known.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            InitializeLocalization();
            AdjustDynamicDesign();
        }

        private void ImageEditor_Resize(object sender, EventArgs e)
        {
            AdjustDynamicDesign();
        }

        private void ImageEditor_SizeChanged(object sender, EventArgs e)
        {
            AdjustDynamicDesign();
        }

        /// <summary>
        /// One last collection as the dialog closes, to free the bitmaps the edits allocated.
        /// </summary>
        private void ImageEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            GC.Collect();
        }

        /// <summary>
        /// Turning the brush on turns selection off and shows a cross cursor; the label shows one
        /// of two localized strings for the state.
        /// </summary>
        void _censorToggle_OnValueChanged(object sender, EventArgs e)
        {
            imageViewer1.UseCensorTool = _censorToggle.Value;
            UpdateSelection();
            if (_censorToggle.Value == false)
            {
                imageViewer1.SetCursor(System.Windows.Forms.Cursors.Default);
                _toggleValueLbl.Text = ExamStrings.UiText36;
            }
            else
            {
                imageViewer1.SetCursor(System.Windows.Forms.Cursors.Cross);
                _toggleValueLbl.Text = ExamStrings.UiText35;
            }
        }

        /// <summary>
        /// Reaches the form first because KeyPreview is set. Ctrl+Z clicks Undo. R and L rotate
        /// whatever the modifiers, since only KeyCode is tested and Ctrl+R fails only the first
        /// test. Each rotation records a history entry. Handled stays false, so the key also goes
        /// on to the focused control.
        /// </summary>
        private void ImageEditor_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            if (e.Control && e.KeyCode == Keys.Z)
            {
                _undoButton.PerformClick();
            }
            else if (e.KeyCode == Keys.R)
            {
                _goRight_Click(null, null);
            }
            else if (e.KeyCode == Keys.L)
            {
                _goLeft_Click(null, null);
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer components if any exist, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out two columns: the viewer fills the rest, and the settings panel is a fixed 260
        /// wide. The four icon boxes belong to the form itself. Brightness and contrast run
        /// -100..100, gamma 0..400 starting at 100, remove-colour -128..128, the size boxes up to
        /// 32000, and Fit to panel starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageEditor));
            TwDefaultStyle twDefaultStyle1 = new TwDefaultStyle();
            TwDefaultStyle twDefaultStyle2 = new TwDefaultStyle();
            TwDefaultStyle twDefaultStyle3 = new TwDefaultStyle();
            TwDefaultStyle twDefaultStyle4 = new TwDefaultStyle();
            TwDefaultStyle twDefaultStyle5 = new TwDefaultStyle();
            this._layoutPanel = new TableLayoutPanel();
            this.imageViewer1 = new TwImageView();
            this._settingsPanel = new Panel();
            this._toggleValueLbl = new Label();
            this._censorToggle = new TwToggleSwitch();
            this._censorLbl = new Label();
            this._okButton = new TwButton();
            this._cancelButton = new TwButton();
            this._undoButton = new TwButton();
            this._applyButton = new TwButton();
            this._resizeButton = new TwButton();
            this._keepRatioCheckBox = new TwCheckBox();
            this._heightLbl = new Label();
            this._ukRectangleFrameSizeHeight = new TwNumInputBoxNew();
            this._widthLbl = new Label();
            this._ukRectangleFrameSizeWidth = new TwNumInputBoxNew();
            this._removeColorLbl = new Label();
            this._removeColorTrackBar = new TwTrackBar();
            this._outputFormatComboBox = new TwComboBox();
            this._deskewLbl = new Label();
            this._fitToPanelCheckBox = new TwCheckBox();
            this.deskewNumericUpDown = new TwNumInputBoxNew();
            this._gammaLbl = new Label();
            this._contrastLbl = new Label();
            this._brightnessLbl = new Label();
            this._gammaTrackBar = new TwTrackBar();
            this._contrastTrackBar = new TwTrackBar();
            this._brightnessTrackBar = new TwTrackBar();
            this._sizeHeaderLbl = new Label();
            this._formatHeaderLbl = new Label();
            this._adjustHeaderLbl = new Label();
            this._goLeft = new PictureBox();
            this._goRight = new PictureBox();
            this._zoomOut = new PictureBox();
            this._zoomIn = new PictureBox();
            this._unusedTrackBar = new TwTrackBar();
            this.ContainterForm.SuspendLayout();
            this._layoutPanel.SuspendLayout();
            this._settingsPanel.SuspendLayout();
            ((ISupportInitialize)(this._ukRectangleFrameSizeHeight)).BeginInit();
            ((ISupportInitialize)(this._ukRectangleFrameSizeWidth)).BeginInit();
            ((ISupportInitialize)(this.deskewNumericUpDown)).BeginInit();
            ((ISupportInitialize)(this._goLeft)).BeginInit();
            ((ISupportInitialize)(this._goRight)).BeginInit();
            ((ISupportInitialize)(this._zoomOut)).BeginInit();
            ((ISupportInitialize)(this._zoomIn)).BeginInit();
            this.SuspendLayout();
            // 
            // ContainterForm
            // 
            this.ContainterForm.ClientSize = new Size(941, 727);
            this.ContainterForm.Controls.Add(this._layoutPanel);
            // 
            // _layoutPanel
            // 
            this._layoutPanel.BackColor = SystemColors.ActiveBorder;
            this._layoutPanel.ColumnCount = 2;
            this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260F));
            this._layoutPanel.Controls.Add(this.imageViewer1, 0, 0);
            this._layoutPanel.Controls.Add(this._settingsPanel, 1, 0);
            this._layoutPanel.Dock = DockStyle.Fill;
            this._layoutPanel.Location = new Point(0, 0);
            this._layoutPanel.Margin = new Padding(0);
            this._layoutPanel.Name = "_layoutPanel";
            this._layoutPanel.RowCount = 1;
            this._layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._layoutPanel.Size = new Size(941, 727);
            this._layoutPanel.TabIndex = 1;
            // 
            // imageViewer1
            // 
            this.imageViewer1.AutoScroll = true;
            this.imageViewer1.BackColor = SystemColors.AppWorkspace;
            this.imageViewer1.BackgroundImageLayout = ImageLayout.Center;
            this.imageViewer1.Dock = DockStyle.Fill;
            this.imageViewer1.FitToPanel = false;
            this.imageViewer1.Location = new Point(0, 0);
            this.imageViewer1.Margin = new Padding(0);
            this.imageViewer1.Name = "imageViewer1";
            this.imageViewer1.PreviewImage = ((Image)(resources.GetObject("imageViewer1.PreviewImage")));
            this.imageViewer1.SelectionRectangle = ((RectangleF)(resources.GetObject("imageViewer1.SelectionRectangle")));
            this.imageViewer1.Size = new Size(681, 727);
            this.imageViewer1.TabIndex = 0;
            this.imageViewer1.UseCensorTool = false;
            // 
            // _settingsPanel
            // 
            this._settingsPanel.BackColor = SystemColors.ButtonFace;
            this._settingsPanel.Controls.Add(this._toggleValueLbl);
            this._settingsPanel.Controls.Add(this._censorToggle);
            this._settingsPanel.Controls.Add(this._censorLbl);
            this._settingsPanel.Controls.Add(this._okButton);
            this._settingsPanel.Controls.Add(this._cancelButton);
            this._settingsPanel.Controls.Add(this._undoButton);
            this._settingsPanel.Controls.Add(this._applyButton);
            this._settingsPanel.Controls.Add(this._resizeButton);
            this._settingsPanel.Controls.Add(this._keepRatioCheckBox);
            this._settingsPanel.Controls.Add(this._heightLbl);
            this._settingsPanel.Controls.Add(this._ukRectangleFrameSizeHeight);
            this._settingsPanel.Controls.Add(this._widthLbl);
            this._settingsPanel.Controls.Add(this._ukRectangleFrameSizeWidth);
            this._settingsPanel.Controls.Add(this._removeColorLbl);
            this._settingsPanel.Controls.Add(this._removeColorTrackBar);
            this._settingsPanel.Controls.Add(this._outputFormatComboBox);
            this._settingsPanel.Controls.Add(this._deskewLbl);
            this._settingsPanel.Controls.Add(this._fitToPanelCheckBox);
            this._settingsPanel.Controls.Add(this.deskewNumericUpDown);
            this._settingsPanel.Controls.Add(this._gammaLbl);
            this._settingsPanel.Controls.Add(this._contrastLbl);
            this._settingsPanel.Controls.Add(this._brightnessLbl);
            this._settingsPanel.Controls.Add(this._gammaTrackBar);
            this._settingsPanel.Controls.Add(this._contrastTrackBar);
            this._settingsPanel.Controls.Add(this._brightnessTrackBar);
            this._settingsPanel.Controls.Add(this._sizeHeaderLbl);
            this._settingsPanel.Controls.Add(this._formatHeaderLbl);
            this._settingsPanel.Controls.Add(this._adjustHeaderLbl);
            this._settingsPanel.Dock = DockStyle.Fill;
            this._settingsPanel.Location = new Point(681, 0);
            this._settingsPanel.Margin = new Padding(0);
            this._settingsPanel.Name = "_settingsPanel";
            this._settingsPanel.Size = new Size(260, 727);
            this._settingsPanel.TabIndex = 1;
            // 
            // _toggleValueLbl
            // 
            this._toggleValueLbl.AutoSize = true;
            this._toggleValueLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._toggleValueLbl.Location = new Point(87, 279);
            this._toggleValueLbl.Name = "_toggleValueLbl";
            this._toggleValueLbl.Size = new Size(24, 13);
            this._toggleValueLbl.TabIndex = 27;
            this._toggleValueLbl.Text = "Off";
            // 
            // _censorToggle
            // 
            this._censorToggle.BackColor = SystemColors.ButtonFace;
            this._censorToggle.Font = new Font("Segoe UI", 9F);
            this._censorToggle.Location = new Point(26, 269);
            this._censorToggle.Name = "_censorToggle";
            this._censorToggle.Size = new Size(54, 32);
            this._censorToggle.TabIndex = 26;
            this._censorToggle.Value = false;
            this._censorToggle.OnValueChanged += new EventHandler(this._censorToggle_OnValueChanged);
            // 
            // _censorLbl
            // 
            this._censorLbl.AutoSize = true;
            this._censorLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._censorLbl.Location = new Point(23, 253);
            this._censorLbl.Name = "_censorLbl";
            this._censorLbl.Size = new Size(67, 13);
            this._censorLbl.TabIndex = 25;
            this._censorLbl.Text = "Censor tool";
            // 
            // _okButton
            // 
            this._okButton.BackColor = Color.FromArgb(0, 120, 215);
            this._okButton.ConfirmButtonStyle = true;
            this._okButton.FlatAppearance.BorderSize = 0;
            this._okButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            this._okButton.FlatStyle = FlatStyle.Flat;
            this._okButton.Font = new Font("Segoe UI", 9F);
            this._okButton.ForeColor = Color.White;
            this._okButton.Location = new Point(23, 679);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(217, 32);
            this._okButton.TabIndex = 24;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = false;
            this._okButton.Click += new EventHandler(this._ok_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.BackColor = Color.Silver;
            this._cancelButton.ConfirmButtonStyle = false;
            this._cancelButton.FlatAppearance.BorderSize = 0;
            this._cancelButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            this._cancelButton.FlatStyle = FlatStyle.Flat;
            this._cancelButton.Font = new Font("Segoe UI", 9F);
            this._cancelButton.ForeColor = Color.Black;
            this._cancelButton.Location = new Point(137, 640);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(103, 32);
            this._cancelButton.TabIndex = 23;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new EventHandler(this._cancel_Click);
            // 
            // _undoButton
            // 
            this._undoButton.BackColor = Color.Silver;
            this._undoButton.ConfirmButtonStyle = false;
            this._undoButton.FlatAppearance.BorderSize = 0;
            this._undoButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            this._undoButton.FlatStyle = FlatStyle.Flat;
            this._undoButton.Font = new Font("Segoe UI", 9F);
            this._undoButton.ForeColor = Color.Black;
            this._undoButton.Location = new Point(23, 640);
            this._undoButton.Name = "_undoButton";
            this._undoButton.Size = new Size(103, 32);
            this._undoButton.TabIndex = 22;
            this._undoButton.Text = "Undo";
            this._undoButton.UseVisualStyleBackColor = true;
            this._undoButton.Click += new EventHandler(this._undoButton_Click);
            // 
            // _applyButton
            // 
            this._applyButton.BackColor = Color.Silver;
            this._applyButton.ConfirmButtonStyle = false;
            this._applyButton.FlatAppearance.BorderSize = 0;
            this._applyButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            this._applyButton.FlatStyle = FlatStyle.Flat;
            this._applyButton.Font = new Font("Segoe UI", 9F);
            this._applyButton.ForeColor = Color.Black;
            this._applyButton.Location = new Point(137, 598);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new Size(103, 32);
            this._applyButton.TabIndex = 21;
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = true;
            this._applyButton.Click += new EventHandler(this._applyButton_Click);
            // 
            // _resizeButton
            // 
            this._resizeButton.BackColor = Color.Silver;
            this._resizeButton.ConfirmButtonStyle = false;
            this._resizeButton.FlatAppearance.BorderSize = 0;
            this._resizeButton.FlatAppearance.MouseOverBackColor = Color.Silver;
            this._resizeButton.FlatStyle = FlatStyle.Flat;
            this._resizeButton.Font = new Font("Segoe UI", 9F);
            this._resizeButton.ForeColor = Color.Black;
            this._resizeButton.Location = new Point(23, 598);
            this._resizeButton.Name = "_resizeButton";
            this._resizeButton.Size = new Size(103, 32);
            this._resizeButton.TabIndex = 20;
            this._resizeButton.Text = "Resize";
            this._resizeButton.UseVisualStyleBackColor = true;
            this._resizeButton.Click += new EventHandler(this._resizeButton_Click);
            // 
            // _keepRatioCheckBox
            // 
            this._keepRatioCheckBox.BackColor = SystemColors.ButtonFace;
            this._keepRatioCheckBox.Font = new Font("Segoe UI", 9F);
            this._keepRatioCheckBox.Location = new Point(21, 540);
            this._keepRatioCheckBox.Name = "_keepRatioCheckBox";
            this._keepRatioCheckBox.Size = new Size(131, 32);
            this._keepRatioCheckBox.TabIndex = 19;
            this._keepRatioCheckBox.Text = "Keep ratio";
            this._keepRatioCheckBox.Value = false;
            // 
            // _heightLbl
            // 
            this._heightLbl.AutoSize = true;
            this._heightLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._heightLbl.Location = new Point(132, 479);
            this._heightLbl.Name = "_heightLbl";
            this._heightLbl.Size = new Size(42, 13);
            this._heightLbl.TabIndex = 18;
            this._heightLbl.Text = "Height";
            // 
            // _ukRectangleFrameSizeHeight
            // 
            this._ukRectangleFrameSizeHeight.BackColor = Color.White;
            this._ukRectangleFrameSizeHeight.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._ukRectangleFrameSizeHeight.Location = new Point(135, 499);
            this._ukRectangleFrameSizeHeight.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this._ukRectangleFrameSizeHeight.Name = "_ukRectangleFrameSizeHeight";
            this._ukRectangleFrameSizeHeight.Size = new Size(103, 32);
            this._ukRectangleFrameSizeHeight.TabIndex = 17;
            // 
            // _widthLbl
            // 
            this._widthLbl.AutoSize = true;
            this._widthLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._widthLbl.Location = new Point(23, 479);
            this._widthLbl.Name = "_widthLbl";
            this._widthLbl.Size = new Size(39, 13);
            this._widthLbl.TabIndex = 16;
            this._widthLbl.Text = "Width";
            // 
            // _ukRectangleFrameSizeWidth
            // 
            this._ukRectangleFrameSizeWidth.BackColor = Color.White;
            this._ukRectangleFrameSizeWidth.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._ukRectangleFrameSizeWidth.Location = new Point(26, 499);
            this._ukRectangleFrameSizeWidth.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this._ukRectangleFrameSizeWidth.Name = "_ukRectangleFrameSizeWidth";
            this._ukRectangleFrameSizeWidth.Size = new Size(100, 32);
            this._ukRectangleFrameSizeWidth.TabIndex = 15;
            // 
            // _removeColorLbl
            // 
            this._removeColorLbl.AutoSize = true;
            this._removeColorLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._removeColorLbl.Location = new Point(23, 392);
            this._removeColorLbl.Name = "_removeColorLbl";
            this._removeColorLbl.Size = new Size(50, 13);
            this._removeColorLbl.TabIndex = 14;
            this._removeColorLbl.Text = "Remove color";
            // 
            // _removeColorTrackBar
            // 
            this._removeColorTrackBar.Location = new Point(23, 404);
            this._removeColorTrackBar.MaxValue = 128;
            this._removeColorTrackBar.MinValue = -128;
            this._removeColorTrackBar.Name = "_removeColorTrackBar";
            this._removeColorTrackBar.Size = new Size(221, 32);
            this._removeColorTrackBar.Style = twDefaultStyle1;
            this._removeColorTrackBar.TabIndex = 13;
            this._removeColorTrackBar.Value = 0;
            // 
            // _outputFormatComboBox
            // 
            this._outputFormatComboBox.BackColor = Color.Silver;
            this._outputFormatComboBox.BackgroundImageLayout = ImageLayout.None;
            this._outputFormatComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            this._outputFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._outputFormatComboBox.Font = new Font("Segoe UI", 9F);
            this._outputFormatComboBox.ForeColor = SystemColors.ControlText;
            this._outputFormatComboBox.FormattingEnabled = true;
            this._outputFormatComboBox.ItemHeight = 26;
            this._outputFormatComboBox.Items.AddRange(new object[] {
                UtilityNS.GetText(TXT.ImageBWOutputFormat),
                UtilityNS.GetText(TXT.ImageGrayOutputFormat),
                UtilityNS.GetText(TXT.ImageColorOutputFormat)});
            this._outputFormatComboBox.Location = new Point(23, 346);
            this._outputFormatComboBox.Name = "_outputFormatComboBox";
            this._outputFormatComboBox.Size = new Size(217, 32);
            this._outputFormatComboBox.TabIndex = 12;
            // 
            // _deskewLbl
            // 
            this._deskewLbl.AutoSize = true;
            this._deskewLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._deskewLbl.Location = new Point(23, 193);
            this._deskewLbl.Name = "_deskewLbl";
            this._deskewLbl.Size = new Size(77, 13);
            this._deskewLbl.TabIndex = 11;
            this._deskewLbl.Text = "Deskew";
            // 
            // _fitToPanelCheckBox
            // 
            this._fitToPanelCheckBox.BackColor = SystemColors.ButtonFace;
            this._fitToPanelCheckBox.Font = new Font("Segoe UI", 9F);
            this._fitToPanelCheckBox.Location = new Point(129, 208);
            this._fitToPanelCheckBox.Name = "_fitToPanelCheckBox";
            this._fitToPanelCheckBox.Size = new Size(101, 32);
            this._fitToPanelCheckBox.TabIndex = 10;
            this._fitToPanelCheckBox.Text = "Fit to panel";
            this._fitToPanelCheckBox.Value = true;
            // 
            // deskewNumericUpDown
            // 
            this.deskewNumericUpDown.BackColor = Color.White;
            this.deskewNumericUpDown.BorderStyle = BorderStyle.FixedSingle;
            this.deskewNumericUpDown.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.deskewNumericUpDown.Location = new Point(26, 209);
            this.deskewNumericUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.deskewNumericUpDown.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.deskewNumericUpDown.Name = "deskewNumericUpDown";
            this.deskewNumericUpDown.Size = new Size(90, 32);
            this.deskewNumericUpDown.TabIndex = 9;
            // 
            // _gammaLbl
            // 
            this._gammaLbl.AutoSize = true;
            this._gammaLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._gammaLbl.Location = new Point(23, 143);
            this._gammaLbl.Name = "_gammaLbl";
            this._gammaLbl.Size = new Size(61, 13);
            this._gammaLbl.TabIndex = 8;
            this._gammaLbl.Text = "Gamma";
            // 
            // _contrastLbl
            // 
            this._contrastLbl.AutoSize = true;
            this._contrastLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._contrastLbl.Location = new Point(23, 96);
            this._contrastLbl.Name = "_contrastLbl";
            this._contrastLbl.Size = new Size(51, 13);
            this._contrastLbl.TabIndex = 7;
            this._contrastLbl.Text = "Contrast";
            // 
            // _brightnessLbl
            // 
            this._brightnessLbl.AutoSize = true;
            this._brightnessLbl.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this._brightnessLbl.Location = new Point(23, 44);
            this._brightnessLbl.Name = "_brightnessLbl";
            this._brightnessLbl.Size = new Size(62, 13);
            this._brightnessLbl.TabIndex = 6;
            this._brightnessLbl.Text = "Brightness";
            // 
            // _gammaTrackBar
            // 
            this._gammaTrackBar.Location = new Point(23, 154);
            this._gammaTrackBar.MaxValue = 400;
            this._gammaTrackBar.MinValue = 0;
            this._gammaTrackBar.Name = "_gammaTrackBar";
            this._gammaTrackBar.Size = new Size(221, 32);
            this._gammaTrackBar.Style = twDefaultStyle2;
            this._gammaTrackBar.TabIndex = 5;
            this._gammaTrackBar.Value = 100;
            // 
            // _contrastTrackBar
            // 
            this._contrastTrackBar.Location = new Point(23, 107);
            this._contrastTrackBar.MaxValue = 100;
            this._contrastTrackBar.MinValue = -100;
            this._contrastTrackBar.Name = "_contrastTrackBar";
            this._contrastTrackBar.Size = new Size(221, 32);
            this._contrastTrackBar.Style = twDefaultStyle3;
            this._contrastTrackBar.TabIndex = 4;
            this._contrastTrackBar.Value = 0;
            // 
            // _brightnessTrackBar
            // 
            this._brightnessTrackBar.Location = new Point(23, 59);
            this._brightnessTrackBar.MaxValue = 100;
            this._brightnessTrackBar.MinValue = -100;
            this._brightnessTrackBar.Name = "_brightnessTrackBar";
            this._brightnessTrackBar.Size = new Size(221, 32);
            this._brightnessTrackBar.Style = twDefaultStyle4;
            this._brightnessTrackBar.TabIndex = 3;
            this._brightnessTrackBar.Value = 0;
            // 
            // _sizeHeaderLbl
            // 
            this._sizeHeaderLbl.AutoSize = true;
            this._sizeHeaderLbl.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._sizeHeaderLbl.Location = new Point(16, 447);
            this._sizeHeaderLbl.Name = "_sizeHeaderLbl";
            this._sizeHeaderLbl.Size = new Size(73, 17);
            this._sizeHeaderLbl.TabIndex = 2;
            this._sizeHeaderLbl.Text = "Size";
            // 
            // _formatHeaderLbl
            // 
            this._formatHeaderLbl.AutoSize = true;
            this._formatHeaderLbl.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._formatHeaderLbl.Location = new Point(16, 316);
            this._formatHeaderLbl.Name = "_formatHeaderLbl";
            this._formatHeaderLbl.Size = new Size(119, 17);
            this._formatHeaderLbl.TabIndex = 1;
            this._formatHeaderLbl.Text = "Output format";
            // 
            // _adjustHeaderLbl
            // 
            this._adjustHeaderLbl.AutoSize = true;
            this._adjustHeaderLbl.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._adjustHeaderLbl.Location = new Point(16, 11);
            this._adjustHeaderLbl.Name = "_adjustHeaderLbl";
            this._adjustHeaderLbl.Size = new Size(86, 17);
            this._adjustHeaderLbl.TabIndex = 0;
            this._adjustHeaderLbl.Text = "Adjustments";
            // 
            // _goLeft
            // 
            this._goLeft.BackColor = Color.White;
            this._goLeft.BackgroundImage = MivaToMain.Properties.Resources.RotateLeft;
            this._goLeft.BackgroundImageLayout = ImageLayout.Stretch;
            this._goLeft.Location = new Point(222, 658);
            this._goLeft.Name = "_goLeft";
            this._goLeft.Size = new Size(60, 42);
            this._goLeft.TabIndex = 3;
            this._goLeft.TabStop = false;
            this._goLeft.Click += new EventHandler(this._goLeft_Click);
            this._goLeft.MouseEnter += new EventHandler(this._goLeft_MouseEnter);
            this._goLeft.MouseLeave += new EventHandler(this._goLeft_MouseLeave);
            // 
            // _goRight
            // 
            this._goRight.BackColor = Color.White;
            this._goRight.BackgroundImage = MivaToMain.Properties.Resources.RotateRight;
            this._goRight.BackgroundImageLayout = ImageLayout.Stretch;
            this._goRight.Location = new Point(429, 658);
            this._goRight.Margin = new Padding(0);
            this._goRight.Name = "_goRight";
            this._goRight.Size = new Size(60, 42);
            this._goRight.TabIndex = 2;
            this._goRight.TabStop = false;
            this._goRight.Click += new EventHandler(this._goRight_Click);
            this._goRight.MouseEnter += new EventHandler(this._goRight_MouseEnter);
            this._goRight.MouseLeave += new EventHandler(this._goRight_MouseLeave);
            // 
            // _zoomOut
            // 
            this._zoomOut.BackColor = Color.White;
            this._zoomOut.BackgroundImage = MivaToMain.Properties.Resources.ZoomOut;
            this._zoomOut.BackgroundImageLayout = ImageLayout.Stretch;
            this._zoomOut.Location = new Point(360, 658);
            this._zoomOut.Name = "_zoomOut";
            this._zoomOut.Size = new Size(60, 42);
            this._zoomOut.TabIndex = 1;
            this._zoomOut.TabStop = false;
            this._zoomOut.Click += new EventHandler(this._zoomOut_Click);
            this._zoomOut.MouseEnter += new EventHandler(this._zoomOut_MouseEnter);
            this._zoomOut.MouseLeave += new EventHandler(this._zoomOut_MouseLeave);
            // 
            // _zoomIn
            // 
            this._zoomIn.BackColor = Color.White;
            this._zoomIn.BackgroundImage = MivaToMain.Properties.Resources.ZoomIn;
            this._zoomIn.BackgroundImageLayout = ImageLayout.Stretch;
            this._zoomIn.Location = new Point(291, 658);
            this._zoomIn.Name = "_zoomIn";
            this._zoomIn.Size = new Size(60, 42);
            this._zoomIn.TabIndex = 0;
            this._zoomIn.TabStop = false;
            this._zoomIn.Click += new EventHandler(this._zoomIn_Click);
            this._zoomIn.MouseEnter += new EventHandler(this._zoomIn_MouseEnter);
            this._zoomIn.MouseLeave += new EventHandler(this._zoomIn_MouseLeave);
            // 
            // _unusedTrackBar
            // 
            this._unusedTrackBar.Location = new Point(21, 118);
            this._unusedTrackBar.MaxValue = 128;
            this._unusedTrackBar.MinValue = -128;
            this._unusedTrackBar.Name = "_unusedTrackBar";
            this._unusedTrackBar.Size = new Size(221, 32);
            this._unusedTrackBar.Style = twDefaultStyle5;
            this._unusedTrackBar.TabIndex = 4;
            this._unusedTrackBar.Value = 0;
            // 
            // ImageEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(943, 761);
            this.Controls.Add(this._goLeft);
            this.Controls.Add(this._goRight);
            this.Controls.Add(this._zoomOut);
            this.Controls.Add(this._zoomIn);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "ImageEditor";
            this.ShowIcon = false;
            this.ShowTitleBar = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Image editor";
            this.FormClosing += new FormClosingEventHandler(this.ImageEditor_FormClosing);
            this.Load += new EventHandler(this.Form_Load);
            this.SizeChanged += new EventHandler(this.ImageEditor_SizeChanged);
            this.KeyDown += new KeyEventHandler(this.ImageEditor_KeyDown);
            this.Resize += new EventHandler(this.ImageEditor_Resize);
            this.Controls.SetChildIndex(this._zoomIn, 0);
            this.Controls.SetChildIndex(this._zoomOut, 0);
            this.Controls.SetChildIndex(this._goRight, 0);
            this.Controls.SetChildIndex(this._goLeft, 0);
            this.Controls.SetChildIndex(this.ContainterForm, 0);
            this.ContainterForm.ResumeLayout(false);
            this._layoutPanel.ResumeLayout(false);
            this._settingsPanel.ResumeLayout(false);
            this._settingsPanel.PerformLayout();
            ((ISupportInitialize)(this._ukRectangleFrameSizeHeight)).EndInit();
            ((ISupportInitialize)(this._ukRectangleFrameSizeWidth)).EndInit();
            ((ISupportInitialize)(this.deskewNumericUpDown)).EndInit();
            ((ISupportInitialize)(this._goLeft)).EndInit();
            ((ISupportInitialize)(this._goRight)).EndInit();
            ((ISupportInitialize)(this._zoomOut)).EndInit();
            ((ISupportInitialize)(this._zoomIn)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
