/*
 * The main capture window offers three tabs: a live camera view, an existing X-ray exam and an
 * exam template, with a thumbnail strip and import buttons below. Captures come from the living
 * camera window's capture button, a joystick button or a capture-source message, which go through
 * CaptureImage, and from clicks on the preview, which call its two branches directly; either the
 * camera manager takes a photo or the frame painted in the picture box is taken.
 * HandleReceivedImage saves each image and then imports it at once or adds it as a thumbnail.
 * ImportImages hands a list to the storage importer, and ResetAfterImport then clears and hides
 * the form in continuous mode or closes it. The static camera manager, the settings loaded in the
 * constructor and the doExit flag tie these paths together, and a user close imports what the
 * shown tab holds unless a non-continuous import already closed the form.
 */
namespace MivaToNS
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Drawing;
   using System.IO;
   using System.Windows.Forms;
   using System;

   using Camera;
   using DocumentManagement;
   using ExamResources;
   using JoystickInput;
   using Storage;
   using TwainCapture2;
   using WindowEffects;

   using BelreTo.Forms;
   using BelreTo.Controls;
   using BelreTo.Data;
   using BelreTo.Utils;
   using TwCameraLib;
   using MivaTo;
   using MivaToMain;
   using MivaToMain.Camera;
   using MivaToMain.Dialogs;
   using MivaToMain.Properties;
   using MivaToMain.Tabs.XRayExam;

   using MivaToNS.Persistence;
   using MivaToNS.Settings;

   public class TwainCapture : TwTabForm
   {
      /// <summary>
      /// Tab page names. UpdateMainWindow, the side button switch and the closing import compare
      /// the selected tab's Name against these, and sideButtonImageList uses them as image keys.
      /// </summary>
      private const string CameraTab = "CameraTab";
      private const string ExamTab = "ExamTab";
      private const string MountTab = "MountTab";

      /// <summary>
      /// Tab captions. SaveLastUsedTab stores a caption rather than a name, and TabExist maps the
      /// caption back to a page name on the next start.
      /// </summary>
      private const string CameraTabText = "Camera";
      private const string ExamTabText = "Existing Exam";
      private const string MountTabText = "Exam Template";

      /// <summary>
      /// Keys that TwainCapture_SideButtonClick receives as its sender and switches on.
      /// </summary>
      private const string SettingsButton = "SettingsButton";
      private const string AboutButton = "AboutButton";
      private const string RegisterButton = "RegisterButton";
      private const string HelpButton = "HelpTooltip";
      private const string WebsiteButton = "WebsiteButton";

      /// <summary>
      /// The tab the caller asked for. None lets InitializeDefaultTab choose from the settings.
      /// </summary>
      private DialogSwitch pre_show;
      /// <summary>
      /// Static, so every instance shares one camera manager. InitializeCaptureMethod replaces it
      /// on each ShowLiveCameraImage, and TakePhoto reads it back.
      /// </summary>
      private static IImageSource CamManager;
      /// <summary>
      /// Floating live camera window, created on the first ShowLiveCameraImage. It stays null until
      /// then, so the handlers outside its own events check for null first.
      /// </summary>
      private VideoExamDialog livingWindow;
      /// <summary>
      /// Settings loaded once in InitializeVariables. SaveSideBarState, SaveLastUsedTab and
      /// HandleReceivedImage create their own store instead of using this one.
      /// </summary>
      private SettingsXmlStore _setting;
      private TwainSource twainSource = new TwainSource();

      private bool doExit = true;

      /// <summary>
      /// When true, ResetAfterImport hides the form and starts a new import session instead of
      /// closing it, and closing the form ends the session.
      /// </summary>
      public bool IsContinousMode { get; internal set; }
      /// <summary>
      /// Set true in InitializeForm. When false, InitializeLocalization skips the language pass.
      /// </summary>
      public bool IsLocalizationEnabled { get; set; }

      private readonly List<int> nonImportableTabIndexes = new List<int>() { 1, 2 };

      private List<string> LocalizableNames { get; } = new List<string>()
      {
         "TwainCaptureMainForm",
         "SideButtonImageList",
         "SideButtonTooltipImageList"
      };

      private IContainer components;
      private ImageList sideBottomImageList;
      private TabPage cameraTabPage;
      private TabPage examTabPage;
      private TableLayoutPanel bottomLayoutPanel;
      private Panel importButtonPanel;
      private TwDevider buttonDivider;
      private TwFlatButton btnImportAll;
      private TwFlatButton btnImportSelected;
      private TwImageListView thumbnailList;
      private PictureBox displayPictureBox;
      private NotifyIcon notifyIcon;
      private XRayControl Template;
      private DxCameraControl cameraControl;
      private TabPage mountTabPage;
      private XRayMountControl mountPosition;
      private ImageList sideButtonImageList;

      /// <summary>
      /// None makes the settings decide the starting tab.
      /// </summary>
      public TwainCapture() : this(DialogSwitch.None)
      {
      }

      /// <summary>
      ///    Opens on the tab the caller asks for.
      /// </summary>
      public TwainCapture(DialogSwitch preShow)
      {
         // Stored before the initialization calls because InitializeVariables reads it to pick the
         // tab.
         pre_show = preShow;
         InitializeComponent();

         InitializeForm();
      }

      /// <summary>
      /// Returns null until InitializeCaptureMethod has run, and that happens only through
      /// ShowLiveCameraImage.
      /// </summary>
      internal static IImageSource GetCameraManager()
      {
         return CamManager;
      }

      private static void SetCameraManager(IImageSource value)
      {
         CamManager = value;
      }

      #region initialization ============================================================================================================================

      private void InitializeForm()
      {
         IsLocalizationEnabled = true;

         FlatTabControl.ShowTabItems = false;

         thumbnailList.DocumentManager = DocumentManager.Instance();

         // Handlers are attached before InitializeVariables selects the starting tab. A selection
         // that changes the index therefore already reaches FlatTabControl_SelectedIndexChanged
         // and UpdateMainWindow.
         OnCollapsed += TwainCapture_Collapsed;
         OnSideButtonClick += TwainCapture_SideButtonClick;
         Resize += TwainCapture_Resize;
         LocationChanged += TwainCapture_LocationChanged;
         VisibleChanged += TwainCapture_VisibleChanged;
         FormClosing += TwainCapture_FormClosing;
         FlatTabControl.SelectedIndexChanged += FlatTabControl_SelectedIndexChanged;

         // The exam and template controls are given the same import-all button, so one button
         // serves whichever of the two tabs is shown.
         Template.ImportAllButton = btnImportAll;
         mountPosition.ImportAllButton = btnImportAll;

         thumbnailList.OnItemEditClick += thumbnailList_OnItemEditClick;
         thumbnailList.OnItemDoubleClick += thumbnailList_OnItemDoubleClick;
         thumbnailList.OnItemCountChanged += thumbnailList_OnItemCountChanged;
         thumbnailList.OnItemSelectedChanged += thumbnailList_OnItemSelectedChanged;

         SessionStore.GetInstance().LogMessage("Initializing settings");

         InitializeVariables();

         SessionStore.GetInstance().LogMessage("Initializing capture source");

         // Started after the settings load. From here capture-source messages may arrive at any
         // time, and TwainSource_MessageReceived moves them to the UI thread.
         InitializeTwainSource();

         // Initialize style
         SetTwStyle(new f.ColorScheme());

         // Dispose detaches this handler from the shared monitor.
         JoystickMonitor.GetInstance().StateChanged += JoystickMonitor_StateChanged;
         JoystickMonitor.GetInstance().RefreshDevices();

         // Restores the side bar state that SaveSideBarState writes whenever the bar collapses.
         CollapseSideBar(_setting.TabSection.SideBarCollapsed);
      }

      private void InitializeVariables()
      {
         // Must run before anything below that reads _setting, including InitializeIcon and the
         // tab selection.
         _setting = SettingsXmlStore.Create();

         InitializeIcon();

         // pre_show is the tab the caller asked for; None selects the default or last tab.
         if (pre_show != DialogSwitch.None)
            SelectDialogTab();
         else
            InitializeDefaultTab();
      }

      private void TwainCapture_Load(object sender, EventArgs e)
      {
         // Both calls run at Load and read the _setting loaded in the constructor.
         InitializeLocalization();
         InitializeTransparency();
      }

      #region initialize strings ------------------------------------------------------------------------------------------------------------------

      public void InitializeLocalization()
      {
         if (IsLocalizationEnabled)
            LanguageManager.ApplyLocalization(this, _setting.GeneralSection.Language);
      }

      #endregion initialize strings

      #region initialize color style --------------------------------------------------------------------------------------------------------------

      /// <summary>
      ///    Apply the configured transparency to the form.
      /// </summary>
      private void InitializeTransparency()
      {
         // ShowLiveCameraImage applies the same alpha to the living window when it creates it.
         if (_setting.TabSection.EnableTransparency)
            LayeredWindow.SetOpacity(Handle, _setting.TabSection.TransparencyAlpha);
      }

      #endregion initialize color style

      #region initialize capture method -----------------------------------------------------------------------------------------------------------

      private void InitializeCaptureMethod()
      {
         // With acceleration, the DirectX manager renders into cameraControl and captures go
         // through TakePhoto. Otherwise the DirectShow manager gets no control, and captures read
         // the frame that Cam_ImageReceived painted into displayPictureBox. Each call replaces the
         // shared manager.
         if (_setting.CameraSection.UseHardwareAcceleration)
            SetCameraManager(CameraRegistry.GetCameraManager(CameraManagerType.DirectX, cameraControl));
         else
            SetCameraManager(CameraRegistry.GetCameraManager(CameraManagerType.DirectShow, null));
      }

      #endregion initialize capture method

      /// <summary>
      ///    Listen to the capture source messages.
      /// </summary>
      private void InitializeTwainSource()
      {
         // The handler is attached before Start, so messages from the first moment reach it.
         twainSource.MessageReceived += TwainSource_MessageReceived;
         twainSource.Start();
      }

      #endregion initialization

      /// <summary>
      ///    Process a button press of the joystick.
      /// </summary>
      private void JoystickMonitor_StateChanged()
      {
         // The joystick monitor raises this from its poll timer's tick, on the UI thread, so the
         // tab control is read directly before capturing.
         if (FlatTabControl.SelectedTab.Name.Equals(CameraTab))
            CaptureImage();
      }

      /// <summary>
      ///    Capture a message of the capture source while the camera tab is shown.
      /// </summary>
      /// <param name="code">
      ///    The message code.
      /// </param>
      private void TwainSource_MessageReceived(int code)
      {
         // The capture source raises its messages on its own thread; the tab control and the
         // picture box are read on the UI thread.
         if (InvokeRequired)
         {
            // Invoke blocks the capture-source thread until the call finishes on the UI thread.
            // The return then stops the off-thread pass from touching controls.
            Invoke(new Action<int>(TwainSource_MessageReceived), code);
            return;
         }

         // Only this one code triggers a capture, and only while the camera tab is shown. Every
         // other code, and every other tab, is ignored.
         if (FlatTabControl.SelectedTab.Name.Equals(CameraTab) && code == 67)
            CaptureImage();
      }

      /// <summary>
      ///    Capture an image with the configured capture method.
      /// </summary>
      private void CaptureImage()
      {
         // On the accelerated path, TakePhoto returns nothing here; images reach
         // HandleReceivedImage through LivingWindow_ImageCaptured. Without acceleration, the
         // current frame is taken straight from the picture box.
         if (_setting.CameraSection.UseHardwareAcceleration)
            TakePhoto();
         else
            CaptureShownFrame();
      }

      private void thumbnailList_OnItemSelectedChanged(object sender, EventArgs e)
      {
         // Keeps the import buttons in step with the list; both start disabled in
         // InitializeComponent.
         btnImportSelected.Enabled = thumbnailList.SelectedItems.Count > 0;
      }

      private void thumbnailList_OnItemCountChanged(object sender, EventArgs e)
      {
         btnImportAll.Enabled = thumbnailList.Items.Count > 0;
      }

      /// <summary>
      ///    Restore to the default tab.
      /// </summary>
      private void InitializeDefaultTab()
      {
         try
         {
            var defaultTab = _setting.TabSection.DefaultTab;
            var lastUsed = _setting.TabSection.LastUsed;

            // Order of preference is the last used tab when RememberLastUsed is on, then the
            // default tab, then the first tab. For example, the saved LastUsed "Existing Exam" is
            // no page name, so TabExist finds it by caption and turns it into "ExamTab" before
            // SelectTab.
            if (_setting.TabSection.RememberLastUsed && TabExist(ref lastUsed))
            {
               FlatTabControl.SelectTab(lastUsed);
            }
            else if (TabExist(ref defaultTab))
            {
               FlatTabControl.SelectTab(defaultTab);
            }
            else if (FlatTabControl.TabCount > 0)
            {
               //select first tab if the last tab or default tab doesnt exist
               FlatTabControl.SelectTab(0);
            }

            // With no selected tab, an error box is shown instead of the layout update.
            if (FlatTabControl.SelectedTab != null)
               UpdateMainWindow(FlatTabControl.SelectedTab.Name);
            else
               TwMessageBox.Show(ExamStrings.UiText40, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
         catch (Exception ex)
         {
            // The exception is logged and then rethrown, so a failure here ends the constructor.
            SessionStore.GetInstance().LogMessage("Tab selection error : " + ex.Message + " : " + ex.StackTrace);
            throw ex;
         }
      }

      /// <summary>
      ///    Select the tab requested by the dialog mode.
      /// </summary>
      private void SelectDialogTab()
      {
         try
         {
            // The indexes follow the order in which InitializeComponent adds the pages: 0 camera,
            // 1 exam, 2 template. Any other DialogSwitch value leaves the selection as it is.
            switch (pre_show)
            {
               case DialogSwitch.Camera:
                  FlatTabControl.SelectTab(0);
                  break;

               case DialogSwitch.XRay:
                  FlatTabControl.SelectTab(1);
                  break;

               case DialogSwitch.XRayTemplate:
                  FlatTabControl.SelectTab(2);
                  break;
            }
         }
         catch (Exception ex)
         {
            SessionStore.GetInstance().LogMessage("Tab selection error : " + ex.Message + " : " + ex.StackTrace);
            throw ex;
         }
      }

      /// <summary>
      ///    Check whether a tab exists by its name or caption. A matching caption is
      ///    replaced by the name of its tab.
      /// </summary>
      private bool TabExist(ref string name)
      {
         // The value is tried first as a page Name, then as a substring of each caption. On a
         // caption match, ref hands back the real page name. Because Contains is a substring test,
         // the first page whose caption contains the value wins.
         if (FlatTabControl.TabPages.ContainsKey(name))
            return true;

         foreach (TabPage page in FlatTabControl.TabPages)
         {
            if (page.Text.Contains(name))
            {
               name = page.Name;
               return true;
            }
         }

         return false;
      }

      private void InitializeIcon()
      {
         // A null, empty or missing icon path does nothing, and the form keeps its built-in icon.
         if (_setting.GeneralSection.IconFile != null && _setting.GeneralSection.IconFile.Length > 0 && File.Exists(_setting.GeneralSection.IconFile))
         {
            try
            {
               var ico = Icon.ExtractAssociatedIcon(_setting.GeneralSection.IconFile);

               var size = Icon.Size;

               if (size.Height > 32 || size.Width > 32)
               {
                  SessionStore.GetInstance().LogMessage("Icon is larger than 32 pixels");
               }
               else
               {
                  Icon = ico;
               }
            }
            catch (Exception ex)
            {
               // Extraction failures are logged and the built-in icon stays.
               SessionStore.GetInstance().LogMessage("This file does not contain icon : " + ex.Message);
            }
         }
      }

      #region fullscreen handling =====================================================================================================================

      /// <summary>
      ///    Callback function when the live camera window gets collapsed.
      /// </summary>
      /// <param name="sender">       The <see cref="VideoExamDialog"/>.</param>
      /// <param name="e">            The <see cref="CollapsedEventArgs"/> instance containing the event data.</param>
      private void LivingWindow_Collapsed(object sender, CollapsedEventArgs e)
      {
         // After the living window collapses, it is moved back to the form's corner.
         ShowCameraLivePreview();
      }

      /// <summary>
      ///    Store the state of the side bar when it gets collapsed.
      /// </summary>
      private void TwainCapture_Collapsed(object sender, EventArgs e)
      {
         SaveSideBarState();
      }

      private void SaveSideBarState()
      {
         // Loads a fresh store and saves only this flag through it.
         var settings = SettingsXmlStore.Create();
         settings.TabSection.SideBarCollapsed = IsSideBarCollapsed;
         settings.SaveSettings();
      }

      #endregion

      /// <summary>
      ///    Place the live camera window in the top right corner of the form.
      /// </summary>
      private void ShowCameraLivePreview()
      {
         // Before the first ShowLiveCameraImage there is no window to place.
         if (livingWindow == null)
         {
            return;
         }

         if (livingWindow.Visible)
         {
            Point location = Location;
            // Example: a form at (100, 50) that is 1152 wide, a living window 300 wide and scaled
            // offsets of 10 and 40 give (942, 90). Placement happens only while the window is
            // visible.
            Point newlocation = new Point(location.X + Width - livingWindow.Width - TwUtil.GetDPIScaledValue(10), location.Y + TwUtil.GetDPIScaledValue(40));
            livingWindow.Location = newlocation;
         }

         livingWindow.BringToFront();
      }

      private void TwainCapture_Resize(object sender, EventArgs e)
      {
         // Resize, move and visibility changes all re-place the living window so it follows the
         // form.
         ShowCameraLivePreview();
      }

      private void TwainCapture_VisibleChanged(object sender, EventArgs e)
      {
         ShowCameraLivePreview();

         // if current tab is the camera tab, show the live camera
         if (FlatTabControl.SelectedTab != null && FlatTabControl.SelectedTab.Name.Equals(CameraTab) && Visible)
         {
            // Showing the form again on the camera tab reopens the live window, which
            // ResetAfterImport hides in continuous mode.
            ShowLiveCameraImage();
         }
      }

      /// <summary>
      ///    Handler on when the form location changed.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="EventArgs" /> instance containing the event data.
      /// </param>
      private void TwainCapture_LocationChanged(object sender, EventArgs e)
      {
         ShowCameraLivePreview();
      }

      /// <summary>
      ///    Control the side bar button of the form.
      /// </summary>
      /// <param name="sender">
      ///    The key of the clicked button.
      /// </param>
      /// <param name="e">
      ///    The <see cref="EventArgs" /> instance containing the event data.
      /// </param>
      private void TwainCapture_SideButtonClick(object sender, EventArgs e)
      {
         // The sender is the key of the clicked button, not a control. Dialog buttons and the
         // camera tab return early and keep the living window; every other key, the template tab
         // included, falls through and hides it.
         var tag = (string)sender;
         switch (tag)
         {
            case SettingsButton:
               setting_Click();
               return;

            case AboutButton:
               about_Click();
               return;

            case RegisterButton:
               showRegistrationDialog();
               return;

            case HelpButton:
               ShowHelp();
               return;

            case WebsiteButton:
               OpenWebsite();
               return;

            case CameraTab:
               ShowLiveCameraImage();
               return;

            case ExamTab:
               // In single-capture mode, the exam tab records XRaySingleMode in ErrorState and
               // closes the form. Without that mode, it only falls through to hide the living
               // window.
               if (_setting.GeneralSection.SingleCaptureMode)
               {
                  ErrorState.DialogMode = DialogSwitch.XRaySingleMode;
                  Close();
               }
               break;
         }

         if (livingWindow != null)
         {
            livingWindow.Hide();
         }
      }

      /// <summary>
      ///    Handle the setting button and general stuff.
      /// </summary>
      private void setting_Click()
      {
         // Each dialog is created fresh and shown modal to this form, centred on it.
         var form = new SettingDialog()
         {
            StartPosition = FormStartPosition.CenterParent
         };

         form.ShowDialog(this);
      }

      /// <summary>
      ///    Handle the about button.
      /// </summary>
      private void about_Click()
      {
         var form = new AboutDialog()
         {
            StartPosition = FormStartPosition.CenterParent
         };

         form.ShowDialog(this);
      }

      /// <summary>
      ///    Show the registration dialog.
      /// </summary>
      private void showRegistrationDialog()
      {
         var form = new RegistrationDialog()
         {
            StartPosition = FormStartPosition.CenterParent
         };

         form.ShowDialog(this);
      }

      /// <summary>
      ///    Show the help.
      /// </summary>
      private void ShowHelp()
      {
         var location = Helper.GetExecutingPath();
         var moduleName = Application.ProductName;
         // Builds "<executing path>\<product name>", with no extension added, and passes it to
         // Help.ShowHelp.
         var filePath = $@"{location}\{moduleName}";
         Help.ShowHelp(this, filePath);
      }

      /// <summary>
      ///    Open the link of the website button.
      /// </summary>
      private void OpenWebsite()
      {
         try
         {
            // If the link fails to open, an error box is shown instead of throwing.
            Process.Start(ExamStrings.UiText51);
         }
         catch (Exception ex)
         {
            TwMessageBox.Show(ExamStrings.UiText09 + "\n" + "Error: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      /// <summary>
      ///    Live view the camera image.
      /// </summary>
      private void ShowLiveCameraImage()
      {
         // Runs on every visit to the camera tab. The capture manager and preview layout follow
         // the current setting each time, while the living window and its event wiring are made
         // only once.
         InitializeCaptureMethod();
         UpdatePreviewLayout();

         if (livingWindow == null)
         {
            livingWindow = new VideoExamDialog();
            // The window receives the manager only here, at creation. Later
            // InitializeCaptureMethod calls replace the static manager without passing the new one
            // to the window.
            livingWindow.SetCamera(GetCameraManager());

            livingWindow.OnCollapsed += LivingWindow_Collapsed;
            livingWindow.OnCaptureClicked += LivingWindow_CaptureClicked;
            livingWindow.OnImageCaptured += LivingWindow_ImageCaptured;
            livingWindow.OnImageReceived += Cam_ImageReceived;
            // When the camera stops, the picture box is emptied. CaptureShownFrame then finds no
            // image, and HandleReceivedImage logs an empty one.
            livingWindow.OnCameraStop += ClearBackgroundImage;

            if (_setting.TabSection.EnableTransparency)
            {
               LayeredWindow.SetOpacity(livingWindow.Handle, _setting.TabSection.TransparencyAlpha);
            }
         }

         if (!livingWindow.Visible)
         {
            // Shown as a window owned by this form.
            livingWindow.Show(this);
         }

         ShowCameraLivePreview();
      }

      /// <summary>
      ///    Show either the hardware accelerated camera control or the picture box.
      /// </summary>
      private void UpdatePreviewLayout()
      {
         // Both controls fill the tab, so only visibility decides which one shows.
         if (_setting.CameraSection.UseHardwareAcceleration)
         {
            cameraControl.Dock = DockStyle.Fill;
            cameraControl.Visible = true;
            displayPictureBox.Dock = DockStyle.Fill;
            displayPictureBox.Visible = false;
         }
         else
         {
            cameraControl.Dock = DockStyle.Fill;
            cameraControl.Visible = false;
            displayPictureBox.Dock = DockStyle.Fill;
            displayPictureBox.Visible = true;
         }
      }

      private void LivingWindow_CaptureClicked(object sender, EventArgs e)
      {
         CaptureImage();
      }

      private void TakePhoto()
      {
         // The cast needs the shared manager to be a Camera.CameraCapture. A failed cast, a null
         // manager or a camera error is only logged.
         try
         {
            ((Camera.CameraCapture)GetCameraManager()).TakePhoto();
         }
         catch (Exception ex)
         {
            SessionStore.GetInstance().LogMessage("Taking photo failed : " + ex.Message);
         }
      }

      /// <summary>
      ///    Handler of image received.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="ImageEventArgs" /> instance containing the event data.
      /// </param>
      private void LivingWindow_ImageCaptured(object sender, ImageEventArgs e)
      {
         HandleReceivedImage((Bitmap)e.Data);
      }

      private void CaptureShownFrame()
      {
         // Reads the frame that Cam_ImageReceived last painted, or null after
         // ClearBackgroundImage.
         HandleReceivedImage((Bitmap)displayPictureBox.BackgroundImage);
      }

      private void HandleReceivedImage(Bitmap receivedBitmap)
      {
         try
         {
            // A null or zero-sized bitmap is logged and dropped.
            if (receivedBitmap != null && receivedBitmap.Width > 0 && receivedBitmap.Height > 0)
            {
               // Every valid image is saved to the session first, whether it is then imported or
               // kept as a thumbnail.
               SessionStore.GetInstance().SaveImage(receivedBitmap);

               // Reads a freshly created settings store here, not _setting.
               if (SettingsXmlStore.Create().CameraSection.UseCaptureAutoImport)
               {
                  List<StorageItem> imported;

                  // A new GUID is the storage key, so each captured image gets its own
                  // DocumentManager entry.
                  var key = Guid.NewGuid().ToString();

                  DocumentManager.Instance().SetObject(key, TwUtil.ImageToByte(receivedBitmap));

                  imported = new List<StorageItem>
                  {
                     new StorageItem(DocumentManager.Instance(), key, null)
                  };

                  // The import shows dialogs and closes or hides the form, so it runs on the UI
                  // thread, like the thumbnails below.
                  Invoke((MethodInvoker)delegate { ImportImages(imported, false, false); });
               }
               else
               {
                  // thumbnail images
                  thumbnailList.Invoke((MethodInvoker)delegate { thumbnailList.AddImage(receivedBitmap); });
                  // The list scrolls after the add so the newest thumbnail shows. Control.Invoke
                  // runs at once on the owning thread, so these calls also work when
                  // CaptureShownFrame calls in from the UI thread.
                  thumbnailList.Invoke(new MethodInvoker(ScrollThumbnailsToEnd));
               }
            }
            else
            {
               SessionStore.GetInstance().LogMessage("Empty image received");
            }
         }
         catch (Exception ex)
         {
            // Any failure in saving, importing or adding is logged, and the image is dropped.
            SessionStore.GetInstance().LogMessage("Error inside thread : " + ex.Message);
            SessionStore.GetInstance().LogMessage("Thread error stack : " + ex.StackTrace);
         }
      }

      private void ClearBackgroundImage()
      {
         displayPictureBox.BackgroundImage = null;
      }

      /// <summary>
      ///    Handles the ImageReceived event of the cam control.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="ImageEventArgs" /> instance containing the event data.
      /// </param>
      private void Cam_ImageReceived(object sender, ImageEventArgs e)
      {
         try
         {
            // Follows the preview layout chosen in the living window, then overrides it. For any
            // layout except Stretch, a frame larger than the box on either side switches to Zoom:
            // 1280×720 into a 422×435 box with Center becomes Zoom, while 320×240 stays Center.
            if (livingWindow.GetPreviewImageLayout() != displayPictureBox.BackgroundImageLayout)
            {
               displayPictureBox.BackgroundImageLayout = livingWindow.GetPreviewImageLayout();
            }

            if (displayPictureBox.BackgroundImageLayout != ImageLayout.Stretch &&
                (e.Data.Height > displayPictureBox.Height || e.Data.Width > displayPictureBox.Width))
            {
               displayPictureBox.BackgroundImageLayout = ImageLayout.Zoom;
            }

            // The frame object is kept as the background, and CaptureShownFrame later reads it
            // back.
            displayPictureBox.BackgroundImage = e.Data;
         }
         catch (Exception ex)
         {
            SessionStore.GetInstance().LogMessage("Image display error : " + ex.Message);
         }
      }

      private void displayPictureBox_Click(object sender, EventArgs e)
      {
         // Clicks on either preview capture only once the living window exists. The picture box
         // takes the shown frame, and the camera control asks for a photo.
         if (livingWindow != null)
         {
            CaptureShownFrame();
         }
      }

      private void cameraControl_Click(object sender, EventArgs e)
      {
         if (livingWindow != null)
         {
            TakePhoto();
         }
      }

      private void ScrollThumbnailsToEnd()
      {
         thumbnailList.ScrollToEnd();
      }

      /// <summary>
      ///    Double click on a thumbnail opens the editor.
      /// </summary>
      /// <param name="sender">
      /// </param>
      /// <param name="e">
      /// </param>
      private void thumbnailList_OnItemDoubleClick(object sender, TwImageEventArgs e)
      {
         // A double click and the edit command both open the same editor.
         editImageOnThumbnail(e);
      }

      /// <summary>
      ///    Callback for editing selected photo.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="TwImageEventArgs" /> instance containing the event data.
      /// </param>
      private void thumbnailList_OnItemEditClick(object sender, TwImageEventArgs e)
      {
         editImageOnThumbnail(e);
      }

      private void editImageOnThumbnail(TwImageEventArgs thumbnailImage)
      {
         try
         {
            // getImage prefers the storage key over the file path and returns null when neither is
            // usable.
            var editForm = new ImageEditor(getImage(thumbnailImage));
            editForm.StartPosition = FormStartPosition.CenterParent;
            // Only an OK result replaces the thumbnail with the editor's preview image. Errors
            // show a message box.
            if (editForm.ShowDialog(this) == DialogResult.OK)
            {
               // Update the image thumbnail
               thumbnailList.SetImage(thumbnailImage.ImageId, editForm.GetPreviewImage());
            }
         }
         catch (Exception exception)
         {
            TwMessageBox.Show(ExamStrings.UiText09 + "\n" + "Error: " + exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      private Image getImage(TwImageEventArgs imageKey)
      {
         if (!string.IsNullOrEmpty(imageKey.StorageKey))
         {
            // The stream stays open because Image.FromStream needs it for the life of the image.
            return Image.FromStream(new MemoryStream(DocumentManager.Instance().GetObject(imageKey.StorageKey)));
         }

         if (File.Exists(imageKey.FileFullPath))
            return Image.FromFile(imageKey.FileFullPath);

         return null;
      }

      /// <summary>
      ///    handle what to display when switching between the tabs.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="EventArgs" /> instance containing the event data.
      /// </param>
      private void FlatTabControl_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Fires for user switches and for SelectTab calls made after InitializeForm wired it.
         UpdateMainWindow(FlatTabControl.SelectedTab.Name);
      }

      /// <summary>
      ///    Update the main windows depending of current tab.
      /// </summary>
      /// <param name="tabTag">
      ///    The current tab name.
      /// </param>
      private void UpdateMainWindow(string tabTag)
      {
         SessionStore.GetInstance().LogMessage("Selected tab : " + tabTag);

         // Change the shown layout depending on the tab
         if (tabTag == CameraTab)
         {
            // Each tab cancels the sensor of the X-ray controls it does not show. The camera tab
            // cancels both, the exam tab the template's, and the template tab the exam's.
            mountPosition.CancelSensor();
            Template.CancelSensor();

            // Entering the camera tab opens or refreshes the live window.
            ShowLiveCameraImage();
         }
         else if (tabTag == ExamTab)
         {
            mountPosition.CancelSensor();
         }
         else if (tabTag == MountTab)
         {
            Template.CancelSensor();
         }

         // Indexes 1 and 2 are the exam and mount tabs by their TabIndex: their thumbnails are not
         // imported. The list must follow any change in tab order.
         if (nonImportableTabIndexes.Contains(FlatTabControl.SelectedIndex))
         {
            SessionStore.GetInstance().LogMessage("Tab is not handled : " + tabTag);
         }
      }

      #region event handler ============================================================================================================================

      /// <summary>
      ///    Callback function on importing all photos.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="EventArgs" /> instance containing the event data.
      /// </param>
      private void btnImportAll_Click(object sender, EventArgs e)
      {
         // Matches the tab by Contains on its name and needs the form to be visible. A hidden form
         // or any other tab imports the thumbnails, and NoPrompt applies only to the two X-ray
         // tabs.
         if (FlatTabControl.SelectedTab != null && FlatTabControl.SelectedTab.Name.Contains(ExamTab) && Visible)
         {
            ImportImages(Template.GetCapturedImages(), false, _setting.XRaySection.NoPrompt);
         }
         else if (FlatTabControl.SelectedTab != null && FlatTabControl.SelectedTab.Name.Contains(MountTab) && Visible)
         {
            ImportImages(mountPosition.GetImagesToImport(), false, _setting.XRaySection.NoPrompt);
         }
         else
         {
            ImportImages(thumbnailList.Items, false, false);
         }
      }

      /// <summary>
      ///    Import selected images.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="EventArgs" /> instance containing the event data.
      /// </param>
      private void btnImportSelected_Click(object sender, EventArgs e)
      {
         // hideForm is false, so the import ends in ResetAfterImport closing or hiding the form.
         ImportImages(thumbnailList.SelectedItems, false, false);
      }

      /// <summary>
      ///    Handler of form closing event.
      /// </summary>
      /// <param name="sender">
      ///    The sender.
      /// </param>
      /// <param name="e">
      ///    The <see cref="FormClosingEventArgs" /> instance containing the event data.
      /// </param>
      private void TwainCapture_FormClosing(object sender, FormClosingEventArgs e)
      {
         try
         {
            SessionStore.GetInstance().LogMessage("Deleting temporary files if any");

            // Temporary files are removed before any closing import runs.
            Helper.DeleteTempFolder();

            Template.CancelSensor();
            mountPosition.CancelSensor();

            // The closing import only runs when the user closes the window and doExit is set;
            // ResetAfterImport clears doExit after any import so that closing does not import twice.
            if (e.CloseReason == CloseReason.UserClosing && doExit)
            {
               SessionStore.GetInstance().LogMessage("Checking selected tab to know whether to import all images or not to");

               // With no selected tab, or a hidden form, the thumbnails are imported. hideForm is
               // true throughout this block, so ResetAfterImport does not call Close again.
               if (FlatTabControl.SelectedTab == null || !Visible)
               {
                  ImportImages(thumbnailList.Items, true, false);
               }
               else if (FlatTabControl.SelectedTab.Name.Contains(ExamTab))
               {
                  ImportImages(Template.GetCapturedImages(), true, _setting.XRaySection.NoPrompt);
               }
               else if (FlatTabControl.SelectedTab.Name.Contains(MountTab))
               {
                  ImportImages(mountPosition.GetImagesToImport(), true, _setting.XRaySection.NoPrompt);
               }
               else
               {
                  ImportImages(thumbnailList.Items, true, false);
               }
            }

            // EndSession runs whether or not the closing import happened.
            if (IsContinousMode)
            {
               ImportService.GetInstance().EndSession();
            }

            SessionStore.GetInstance().LogMessage("Cam Manager shutting down");

            if (livingWindow != null)
            {
               // The camera is stopped before its window is closed.
               livingWindow.StopCamera();
               livingWindow.Close();
            }

            // Saves the tab's caption through GetTabText, which InitializeDefaultTab reads back as
            // LastUsed on the next start.
            SaveLastUsedTab(FlatTabControl.SelectedTab.Name);

            SessionStore.GetInstance().LogMessage("Closing finished");
         }
         catch (Exception exception)
         {
            // Any failure is logged and recorded in ErrorState; the close itself is not cancelled.
            SessionStore.GetInstance().LogMessage("Closing Error : " + exception.Message);

            ErrorState.EmailReadyErr = true;
            ErrorState.SetCompleteErr(exception);
         }
      }

      private void SaveLastUsedTab(string tabName)
      {
         var settings = SettingsXmlStore.Create();
         settings.TabSection.LastUsed = GetTabText(tabName);
         settings.SaveSettings();
      }

      /// <summary>
      /// Any name other than the exam or template tab maps to the camera caption.
      /// </summary>
      private string GetTabText(string tabName)
      {
         if (tabName == ExamTab)
            return ExamTabText;

         if (tabName == MountTab)
            return MountTabText;

         return CameraTabText;
      }

      #endregion event handler

      #region thumbnail methods ========================================================================================================================

      /// <summary>
      ///    Handle what to do with image captured. Normally upload the image to X-Ray.
      /// </summary>
      /// <param name="images">
      ///    The images to be handled.
      /// </param>
      /// <param name="hideForm">
      ///    Whether the form is already being hidden or closed.
      /// </param>
      /// <param name="isNoPrompt">Whether to prompt message</param>
      private void ImportImages(List<StorageItem> images, bool hideForm, bool isNoPrompt = false)
      {
         // An empty list shows a notice when the import came from a button, and returns silently
         // while closing. In both cases ResetAfterImport is skipped, so doExit and the session
         // stay as they were.
         if (images.Count <= 0)
         {
            // no images
            if (hideForm)
            {
               return;
            }

            TwMessageBox.Show(ExamStrings.UiText21, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
         }

         try
         {
            // The settings file path goes along with the list, and the caller decides NoPrompt.
            StorageImporter.GetInstance().Import(images, Helper.GetSettingsFilePath(), isNoPrompt);
         }
         catch (Exception e)
         {
            // The failure is logged and recorded, and the reset below still runs.
            SessionStore.GetInstance().LogMessage("Upload Images Error : " + e.Message + "  Error Stack : " + e.StackTrace);
            ErrorState.EmailReadyErr = true;
            ErrorState.SetCompleteErr(e);
         }

         ResetAfterImport(hideForm);
      }

      /// <summary>
      ///    Reset the capture after an import. In continuous mode the captured
      ///    images are cleared and the form is hidden, otherwise the form is closed.
      /// </summary>
      /// <param name="hideForm">
      ///    Whether the form is already being hidden or closed.
      /// </param>
      private void ResetAfterImport(bool hideForm)
      {
         // Continuous mode keeps the form alive. It starts the next session, empties all three
         // capture stores, clears the preview and hides both windows. doExit stays true, so a
         // later user close still runs the closing import.
         if (IsContinousMode)
         {
            ImportService.GetInstance().NextSession();
            thumbnailList.DiscardAll();
            Template.ClearCapturedImages();
            mountPosition.ClearCapturedImages();
            displayPictureBox.BackgroundImage = null;

            // Hide camera living window if it exist
            if (livingWindow != null && livingWindow.Visible)
            {
               livingWindow.Hide();
            }

            Hide();
            return;
         }

         // doExit is cleared so that the FormClosing raised by Close skips its import. When
         // hideForm is set, the form is already closing and Close is skipped.
         doExit = false;

         if (!hideForm)
         {
            Close();
         }
      }

      #endregion thumbnail methods

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            // components owns the image lists and the notify icon created with it in
            // InitializeComponent.
            components.Dispose();
         }

         // The joystick monitor is shared and the capture source keeps reading, so their handlers
         // are detached from the disposed form.
         if (disposing)
         {
            JoystickMonitor.GetInstance().StateChanged -= JoystickMonitor_StateChanged;
            twainSource.MessageReceived -= TwainSource_MessageReceived;
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the layout, adding the tab pages in the order camera, exam, template with TabIndex
      /// 0, 1 and 2; SelectDialogTab and nonImportableTabIndexes rely on that order. The image list
      /// keys are set from the button and tab constants that TwainCapture_SideButtonClick switches
      /// on, and both import buttons start disabled until the thumbnail list enables them.
      /// </summary>
      private void InitializeComponent()
      {
         components = new Container();
         var resources = new ComponentResourceManager(typeof(TwainCapture));
         sideBottomImageList = new ImageList(components);
         cameraTabPage = new TabPage();
         cameraControl = new DxCameraControl();
         displayPictureBox = new PictureBox();
         examTabPage = new TabPage();
         Template = new XRayControl();
         bottomLayoutPanel = new TableLayoutPanel();
         importButtonPanel = new Panel();
         buttonDivider = new TwDevider();
         btnImportAll = new TwFlatButton();
         btnImportSelected = new TwFlatButton();
         thumbnailList = new TwImageListView();
         notifyIcon = new NotifyIcon(components);
         mountTabPage = new TabPage();
         mountPosition = new XRayMountControl();
         sideButtonImageList = new ImageList(components);
         FlatTabControl.SuspendLayout();
         BottomPanel.SuspendLayout();
         ContainterForm.SuspendLayout();
         cameraTabPage.SuspendLayout();
         ((ISupportInitialize)displayPictureBox).BeginInit();
         examTabPage.SuspendLayout();
         bottomLayoutPanel.SuspendLayout();
         importButtonPanel.SuspendLayout();
         mountTabPage.SuspendLayout();
         SuspendLayout();
         //
         // FlatTabControl
         //
         FlatTabControl.Controls.Add(cameraTabPage);
         FlatTabControl.Controls.Add(examTabPage);
         FlatTabControl.Controls.Add(mountTabPage);
         FlatTabControl.Size = new Size(910, 582);
         //
         // BottomPanel
         //
         BottomPanel.Controls.Add(bottomLayoutPanel);
         BottomPanel.Location = new Point(240, 582);
         BottomPanel.Size = new Size(910, 110);
         //
         // ContainterForm
         //
         ContainterForm.ClientSize = new Size(1150, 692);
         //
         // sideBottomImageList
         //
         sideBottomImageList.ImageStream = (ImageListStreamer)resources.GetObject("sideBottomImageList.ImageStream");
         sideBottomImageList.TransparentColor = Color.Transparent;
         sideBottomImageList.Images.SetKeyName(0, SettingsButton);
         sideBottomImageList.Images.SetKeyName(1, RegisterButton);
         sideBottomImageList.Images.SetKeyName(2, AboutButton);
         sideBottomImageList.Images.SetKeyName(3, WebsiteButton);
         //
         // cameraTabPage
         //
         cameraTabPage.BackColor = Color.White;
         cameraTabPage.Controls.Add(cameraControl);
         cameraTabPage.Controls.Add(displayPictureBox);
         cameraTabPage.Location = new Point(1, 39);
         cameraTabPage.Name = CameraTab;
         cameraTabPage.Size = new Size(915, 543);
         cameraTabPage.TabIndex = 0;
         cameraTabPage.Text = CameraTabText;
         //
         // cameraControl
         //
         cameraControl.BackColor = Color.Black;
         cameraControl.Location = new Point(465, 3);
         cameraControl.Name = "cameraControl";
         cameraControl.Size = new Size(367, 432);
         cameraControl.TabIndex = 2;
         cameraControl.Click += cameraControl_Click;
         //
         // displayPictureBox
         //
         displayPictureBox.BackColor = Color.Black;
         displayPictureBox.Location = new Point(0, 0);
         displayPictureBox.Margin = new Padding(0);
         displayPictureBox.Name = "displayPictureBox";
         displayPictureBox.Size = new Size(422, 435);
         displayPictureBox.TabIndex = 1;
         displayPictureBox.TabStop = false;
         displayPictureBox.Click += displayPictureBox_Click;
         //
         // examTabPage
         //
         examTabPage.BackColor = Color.White;
         examTabPage.Controls.Add(Template);
         examTabPage.Location = new Point(1, 39);
         examTabPage.Name = ExamTab;
         examTabPage.Size = new Size(915, 543);
         examTabPage.TabIndex = 1;
         examTabPage.Text = ExamTabText;
         //
         // Template
         //
         Template.BackColor = Color.White;
         Template.Dock = DockStyle.Fill;
         Template.Location = new Point(0, 0);
         Template.Margin = new Padding(0);
         Template.Name = "Template";
         Template.Size = new Size(915, 543);
         Template.TabIndex = 0;
         //
         // bottomLayoutPanel
         //
         bottomLayoutPanel.ColumnCount = 2;
         bottomLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         bottomLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
         bottomLayoutPanel.Controls.Add(importButtonPanel, 1, 0);
         bottomLayoutPanel.Controls.Add(thumbnailList, 0, 0);
         bottomLayoutPanel.Dock = DockStyle.Fill;
         bottomLayoutPanel.Location = new Point(0, 0);
         bottomLayoutPanel.Name = "bottomLayoutPanel";
         bottomLayoutPanel.RowCount = 1;
         bottomLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
         bottomLayoutPanel.Size = new Size(910, 110);
         bottomLayoutPanel.TabIndex = 1;
         //
         // importButtonPanel
         //
         importButtonPanel.Controls.Add(buttonDivider);
         importButtonPanel.Controls.Add(btnImportAll);
         importButtonPanel.Controls.Add(btnImportSelected);
         importButtonPanel.Dock = DockStyle.Fill;
         importButtonPanel.Location = new Point(713, 3);
         importButtonPanel.Name = "importButtonPanel";
         importButtonPanel.Size = new Size(194, 104);
         importButtonPanel.TabIndex = 1;
         //
         // buttonDivider
         //
         buttonDivider.BackColor = Color.Silver;
         buttonDivider.Length = 80;
         buttonDivider.Location = new Point(3, 10);
         buttonDivider.Name = "buttonDivider";
         buttonDivider.Orientation = TALBEVANOrientation.Vertical;
         buttonDivider.Size = new Size(1, 80);
         buttonDivider.TabIndex = 7;
         buttonDivider.Thickness = 1;
         //
         // btnImportAll
         //
         btnImportAll.ButtonImage = Resources.FlatButtonArrowDown;
         btnImportAll.Enabled = false;
         btnImportAll.Font = new Font("Segoe UI", 8.25F);
         btnImportAll.Location = new Point(105, 25);
         btnImportAll.Name = "btnImportAll";
         btnImportAll.Size = new Size(87, 48);
         btnImportAll.TabIndex = 1;
         btnImportAll.Text = "Import All";
         btnImportAll.Click += btnImportAll_Click;
         //
         // btnImportSelected
         //
         btnImportSelected.ButtonImage = Resources.down_arrow;
         btnImportSelected.Enabled = false;
         btnImportSelected.Font = new Font("Segoe UI", 8.25F);
         btnImportSelected.Location = new Point(15, 25);
         btnImportSelected.Name = "btnImportSelected";
         btnImportSelected.Size = new Size(87, 48);
         btnImportSelected.TabIndex = 0;
         btnImportSelected.Text = "Import Selected";
         btnImportSelected.Click += btnImportSelected_Click;
         //
         // thumbnailList
         //
         thumbnailList.Dock = DockStyle.Fill;
         thumbnailList.Location = new Point(3, 3);
         thumbnailList.Name = "thumbnailList";
         thumbnailList.Size = new Size(704, 104);
         thumbnailList.SubItemContextMenu = null;
         thumbnailList.SubItemMultiContextMenu = null;
         thumbnailList.TabIndex = 2;
         //
         // notifyIcon
         //
         notifyIcon.Icon = (Icon)resources.GetObject("notifyIcon.Icon");
         notifyIcon.Text = "Image Capture";
         //
         // mountTabPage
         //
         mountTabPage.Controls.Add(mountPosition);
         mountTabPage.Location = new Point(1, 39);
         mountTabPage.Margin = new Padding(0);
         mountTabPage.Name = MountTab;
         mountTabPage.Size = new Size(915, 543);
         mountTabPage.TabIndex = 2;
         mountTabPage.Text = MountTabText;
         mountTabPage.UseVisualStyleBackColor = true;
         //
         // mountPosition
         //
         mountPosition.BackColor = Color.White;
         mountPosition.Dock = DockStyle.Fill;
         mountPosition.Location = new Point(0, 0);
         mountPosition.Margin = new Padding(0);
         mountPosition.Name = "mountPosition";
         mountPosition.Size = new Size(915, 543);
         mountPosition.TabIndex = 0;
         //
         // sideButtonImageList
         //
         sideButtonImageList.ImageStream = (ImageListStreamer)resources.GetObject("sideButtonImageList.ImageStream");
         sideButtonImageList.TransparentColor = Color.Transparent;
         sideButtonImageList.Images.SetKeyName(0, MountTab);
         sideButtonImageList.Images.SetKeyName(1, ExamTab);
         sideButtonImageList.Images.SetKeyName(2, CameraTab);
         //
         // TwainCapture
         //
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         BottomPanelHeight = 110;
         ClientSize = new Size(1152, 726);
         Icon = (Icon)resources.GetObject("$this.Icon");
         MaximizeBox = true;
         MinimizeBox = true;
         MinimumSize = new Size(1150, 726);
         Name = "TwainCaptureMainForm";
         SideBottomButtons = sideBottomImageList;
         SideButtonImageList = sideButtonImageList;
         SubTitle = "Camera and X-Ray exams";
         Text = "TwainCaptureMainForm";
         Title = "Image Capture";
         UseBottomBar = true;
         Load += TwainCapture_Load;
         FlatTabControl.ResumeLayout(false);
         BottomPanel.ResumeLayout(false);
         ContainterForm.ResumeLayout(false);
         cameraTabPage.ResumeLayout(false);
         ((ISupportInitialize)displayPictureBox).EndInit();
         examTabPage.ResumeLayout(false);
         bottomLayoutPanel.ResumeLayout(false);
         importButtonPanel.ResumeLayout(false);
         mountTabPage.ResumeLayout(false);
         ResumeLayout(false);
      }
   }
}
