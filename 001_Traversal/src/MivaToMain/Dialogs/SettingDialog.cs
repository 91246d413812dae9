/*
 * Edits camera, mode, tab and image-processing settings held in a SettingsXmlStore through a
 * tabbed dialog. On load, each tab's controls are filled from the store, and a snapshot of every
 * control's value is then taken. The camera manager is built first, because the camera and
 * resolution lists come from it. Save copies control values back into the store, persists it, and
 * compares a fresh snapshot with the first to decide whether to show a notice. Toggling hardware
 * acceleration rebuilds the camera manager and capture lists at once, but the store changes only
 * on Save.
 */
using Camera;
using ExamResources;
using IntraOralCapture;
using Storage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using MivaToMain.Camera;
using MivaToNS.Persistence;
using MivaToNS.Settings;

namespace MivaToMain.Dialogs
{
    /// <summary>
    /// Implements ILocalization so its texts can be translated to the stored language through
    /// InitializeLocalization.
    /// </summary>
    public class SettingDialog : TwForm, ILocalization
    {
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        /// <summary>
        /// Created once per dialog; every load method reads from it and every save method writes
        /// into it, and nothing reaches storage until SaveSettings in btnSave_Click.
        /// </summary>
        private SettingsXmlStore settingBuffer;
        /// <summary>
        /// Snapshot from readSettings taken at the end of SettingForm_Load, keyed by control Name;
        /// btnSave_Click compares it with a new snapshot.
        /// </summary>
        private Dictionary<String, String> settingValues;
        /// <summary>
        /// Control Names whose change between the two snapshots shows the notice; each entry must
        /// match a control's Name exactly.
        /// </summary>
        private List<String> onChangeCamsReload;
        /// <summary>
        /// Must be set by loadCameraMode before loadCaptureTab or comboCams_SelectedIndexChanged
        /// use it.
        /// </summary>
        private IImageSource camManager;
        private bool enableLocalization;
        private TwFlatTabControl compactTabControl1;
        private TabPage tabCapture;
        private TabPage tabMode;
        private Label lblCamera;
        private Label lblCaptureTitle;
        private TwComboBox comboCams;
        private TwComboBox comboResList;
        private Label lblResolution;
        private Label lblResolutionTitle;
        private TwCheckBox cbRememberLast;
        private TwButton btnSave;
        private TwButton btnCancel;
        private TwCheckBox cbContinuousMode;
        private TwCheckBox cbHiddenMode;
        private Label lblModeTitle;
        private TwCheckBox cbRememberResolution;
        private TabPage tabCustomize;
        private TwComboBox comboDefaultTab;
        private Label lblDefaultTab;
        private Label lblCustomizeTitle;
        private TabPage tabImageProcessing;
        private TwComboBox comboContrastFilter;
        private Label lblContrastFilter;
        private Label lblImageProcessingTitle;
        private TwButton refreshBtn;
        private TwCheckBox cbSingleCapture;
        private TwCheckBox checkHardware;
        private TextBox txtHardwareNote;
        private TwCheckBox cbTransparency;
        private TwCheckBox cbInvertColor;
        private TextBox txtConvolutionNote;
        private TwCheckBox cbUseConvolutionMask;
        private TwCheckBox cbScanCaptureAutoImport;
        private TwCheckBox cbLastUsedMemory;

        public SettingDialog()
        {
            settingBuffer = SettingsXmlStore.Create();
            // Switching the camera manager takes effect only after a restart.
            onChangeCamsReload = new List<String> { "checkHardware" };
            IsLocalizationEnabled = true;
            InitializeComponent();
            SetTwStyle(new f.ColorScheme());
        }

        public bool IsLocalizationEnabled
        {
            get
            {
                return enableLocalization;
            }
            set
            {
                enableLocalization = value;
            }
        }

        public void InitializeLocalization()
        {
            if (IsLocalizationEnabled)
            {
                LanguageManager.ApplyLocalization(this, settingBuffer.GeneralSection.Language);
            }
        }

        /// <summary>
        /// Builds a Name-to-text map of every combo box, checkbox and numeric input placed directly
        /// on a tab page; labels, text boxes and buttons are skipped, and controls nested in other
        /// containers are not visited. A combo with no selection maps to an empty string, and a
        /// checkbox maps to its Value as text, so checkHardware becomes "True" or "False".
        /// Dictionary.Add throws if two scanned controls share a Name.
        /// </summary>
        private Dictionary<String, String> readSettings()
        {
            var setting = new Dictionary<String, String>();

            foreach (TabPage currentPage in compactTabControl1.TabPages)
            {
                foreach (Control control in currentPage.Controls)
                {
                    if (control is TwComboBox)
                    {
                        if ((control as TwComboBox).SelectedItem == null)
                        {
                            setting.Add(control.Name, "");
                        }
                        else
                        {
                            setting.Add(control.Name, (control as TwComboBox).SelectedItem.ToString());
                        }
                    }
                    else if (control is TwCheckBox)
                    {
                        setting.Add(control.Name, ((control as TwCheckBox).Value).ToString());
                    }
                    else if(control is TwNumInputBoxNew)
                    {
                        setting.Add(control.Name, ((control as TwNumInputBoxNew).Value).ToString());
                    }
                }
            }
            return setting;
        }



        #region formEvents
        /// <summary>
        /// The camera manager must exist before the capture tab loads, and readSettings runs last
        /// so the snapshot holds the values as shown, including fallbacks chosen where a stored
        /// value was not in a list.
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            //do initial stuff
            InitializeLocalization();

            loadCameraMode(settingBuffer.CameraSection.UseHardwareAcceleration);
            loadCaptureTab(settingBuffer.CameraSection.UseHardwareAcceleration);
            loadModes();
            loadCustomize();
            loadImageProcessing();
            settingValues = readSettings();
        }

        /// <summary>
        /// Picks the DirectX manager with a new DxCameraControl when acceleration is on, otherwise
        /// the DirectShow manager with no control; the result replaces camManager.
        /// </summary>
        private void loadCameraMode(bool hardwareAcceleration)
        {
            if (hardwareAcceleration)
            {
                camManager = CameraRegistry.GetCameraManager(CameraManagerType.DirectX, new TwCameraLib.DxCameraControl());
            }
            else
            {
                camManager = CameraRegistry.GetCameraManager(CameraManagerType.DirectShow, null);
            }
        }

        private void loadModes()
        {
            cbHiddenMode.Value = settingBuffer.GeneralSection.HiddenMode;
            cbContinuousMode.Value = settingBuffer.GeneralSection.ContinousMode;
            cbSingleCapture.Value = settingBuffer.GeneralSection.SingleCaptureMode;
        }

        private void loadImageProcessing()
        {
            selectIfExists(comboContrastFilter, settingBuffer.XRaySection.ContrastFilterStrength);

            // Falls back to the first entry, "None", when the stored strength is null or not among
            // the items.
            if (comboContrastFilter.SelectedIndex < 0)
                comboContrastFilter.SelectedIndex = 0;

            cbInvertColor.Value = settingBuffer.XRaySection.EnableColorInversion;

            cbUseConvolutionMask.Value = settingBuffer.XRaySection.EnableConvolutionMask;
        }

        private void loadCustomize()
        {
            selectIfExists(comboDefaultTab, settingBuffer.TabSection.DefaultTab);

            // Falls back to the first entry, "Camera", when the stored tab is null or unknown.
            if (comboDefaultTab.SelectedIndex < 0)
                comboDefaultTab.SelectedIndex = 0;

            cbTransparency.Value = settingBuffer.TabSection.EnableTransparency;
            cbLastUsedMemory.Value = settingBuffer.TabSection.RememberLastUsed;
        }

        /// <summary>
        /// Clears the resolution list too, so no entries from a previous manager remain. The
        /// parameter only sets the checkbox; the device list comes from whatever camManager
        /// currently is.
        /// </summary>
        private void loadCaptureTab(bool hardwareAcceleration)
        {
            string[] camNames = camManager.GetDevices();

            comboCams.Items.Clear();
            comboResList.Items.Clear();
            comboCams.Items.AddRange(camNames);

            // Selecting index 0 raises comboCams_SelectedIndexChanged, which fills comboResList
            // for that camera; with no devices both lists stay empty.
            if (comboCams.Items.Count > 0)
                comboCams.SelectedIndex = 0;

            cbRememberLast.Value = settingBuffer.CameraSection.RememberLastUsedCamera;
            cbRememberResolution.Value = settingBuffer.CameraSection.RememberLastUsedResolution;
            cbScanCaptureAutoImport.Value = settingBuffer.CameraSection.UseCaptureAutoImport;
            checkHardware.Value = hardwareAcceleration;

            // Camera is selected before resolution because choosing a different camera raises
            // SelectedIndexChanged and reloads comboResList; the stored resolution is then matched
            // against that camera's list, and if absent the first resolution stays selected.
            selectIfExists(comboCams, settingBuffer.CameraSection.DefaultCamera);
            selectIfExists(comboResList, settingBuffer.CameraSection.DefaultResolution);
        }

        /// <summary>
        /// Runs on every selection change, including those made in code during loadCaptureTab.
        /// string.Concat turns a null selection into an empty string before it reaches camManager.
        /// </summary>
        private void comboCams_SelectedIndexChanged(object sender, EventArgs e)
        {
            SessionStore.GetInstance().LogMessage("Selected camera: " + comboCams.SelectedItem);

            string[] resolutions = camManager.GetSources(string.Concat(comboCams.SelectedItem));

            comboResList.Items.Clear();
            comboResList.Items.AddRange(resolutions);

            if (comboResList.Items.Count > 0)
                comboResList.SelectedIndex = 0;

            camManager.GetFormats(string.Concat(comboCams.SelectedItem));

            SessionStore.GetInstance().LogMessage("Camera sources loaded: " + comboCams.SelectedItem);
        }
        #endregion

        #region button events
        private void btnSave_Click(object sender, EventArgs e)
        {
            saveCaptureTab();
            saveModes();
            saveCustomize();
            saveImageProcessing();

            // Persisting happens before the comparison, so the notice never holds back the save.
            settingBuffer.SaveSettings();

            // Turning acceleration on changes checkHardware from "False" to "True" and shows the
            // notice, while changing only the default tab does not.
            if (!noCameraReloadNeeded(settingValues, readSettings()))
            {
                TwMessageBox.Show(ExamStrings.UiText05, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            this.Close();
        }

        private void saveImageProcessing()
        {
            settingBuffer.XRaySection.ContrastFilterStrength = (String)comboContrastFilter.SelectedItem;

            // The checkbox is EnableColorInversion, as in loadImageProcessing.
            settingBuffer.XRaySection.EnableColorInversion = cbInvertColor.Value;
            settingBuffer.XRaySection.EnableConvolutionMask = cbUseConvolutionMask.Value;
        }

        private void saveCustomize()
        {
            // The cast yields null when nothing is selected; loadCustomize then treats it as
            // missing and falls back to the first entry.
            settingBuffer.TabSection.DefaultTab = (String)comboDefaultTab.SelectedItem;
            settingBuffer.TabSection.EnableTransparency = cbTransparency.Value;
            settingBuffer.TabSection.RememberLastUsed = cbLastUsedMemory.Value;
        }

        /// <summary>
        /// cbSingleCapture sits on the Image Processing tab but belongs to GeneralSection, so it is
        /// loaded and saved with the mode settings.
        /// </summary>
        private void saveModes()
        {
            settingBuffer.GeneralSection.HiddenMode = cbHiddenMode.Value;
            settingBuffer.GeneralSection.ContinousMode = cbContinuousMode.Value;
            settingBuffer.GeneralSection.SingleCaptureMode = cbSingleCapture.Value;
        }

        private void saveCaptureTab()
        {
            settingBuffer.CameraSection.RememberLastUsedCamera = cbRememberLast.Value;
            // With no cameras both selections are null and null is stored; on the next load
            // selectIfExists ignores null values.
            settingBuffer.CameraSection.DefaultCamera = (String)comboCams.SelectedItem;
            settingBuffer.CameraSection.DefaultResolution = (String)comboResList.SelectedItem;
            settingBuffer.CameraSection.RememberLastUsedResolution = cbRememberResolution.Value;
            settingBuffer.CameraSection.UseHardwareAcceleration = checkHardware.Value;
            settingBuffer.CameraSection.UseCaptureAutoImport = cbScanCaptureAutoImport.Value;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Any exception from the sensor check is shown in an error box rather than propagated; a
        /// passing check shows nothing.
        /// </summary>
        private void refreshBtn_Click(object sender, EventArgs e)
        {
            try
            {
                SensorBridge.CheckSensor();
            }
            catch (Exception ex)
            {
                TwMessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        /// <summary>
        /// Applies the toggle to the dialog at once by rebuilding camManager and reloading the
        /// capture lists, without touching the store. Each step has its own try, so a failure
        /// building the manager still lets the capture tab reload from the previous manager; errors
        /// are only logged.
        /// </summary>
        private void checkHardware_Click(object sender, EventArgs e)
        {
            try
            {
                loadCameraMode(checkHardware.Value);
            }
            catch(Exception ex)
            {
                SessionStore.GetInstance().LogMessage("Error switching to directX camera manager : " + ex.Message);
                SessionStore.GetInstance().LogMessage(ex.StackTrace);
            }

            try
            {
                loadCaptureTab(checkHardware.Value);
            }
            catch (Exception ex)
            {
                SessionStore.GetInstance().LogMessage("Error switching to directX camera manager : " + ex.Message);
                SessionStore.GetInstance().LogMessage(ex.StackTrace);
            }
        }

        #region stateless util functions
        /// <summary>
        /// Leaves the current selection, which may be none, when value is null or not an item;
        /// Contains compares by equality, so a stored string must match the entry text exactly.
        /// </summary>
        private void selectIfExists(TwComboBox combo, string value)
        {
            if (value != null && combo.Items.Contains(value))
            {
                combo.SelectedItem = value;
            }
        }

        /// <summary>
        /// Returns false as soon as a key from before has different text in after and is listed in
        /// onChangeCamsReload. Keys are read from before, so after must hold each of them or the
        /// indexer throws; both maps come from readSettings over the same controls. String !=
        /// compares contents.
        /// </summary>
        private bool noCameraReloadNeeded(Dictionary<String, String> before, Dictionary<String, String> after)
        {
            foreach (String key in before.Keys)
            {
                if (before[key] != after[key] && onChangeCamsReload.Contains(key))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Name of each combo box and checkbox is the key readSettings uses, so renaming
        /// checkHardware here would break its match with onChangeCamsReload. The item texts of
        /// comboContrastFilter and comboDefaultTab are the values the store keeps, so changing them
        /// leaves stored selections unmatched on load.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.compactTabControl1 = new TwFlatTabControl();
            this.tabCapture = new System.Windows.Forms.TabPage();
            this.cbScanCaptureAutoImport = new TwCheckBox();
            this.txtHardwareNote = new System.Windows.Forms.TextBox();
            this.checkHardware = new TwCheckBox();
            this.cbRememberResolution = new TwCheckBox();
            this.cbRememberLast = new TwCheckBox();
            this.comboResList = new TwComboBox();
            this.lblResolution = new System.Windows.Forms.Label();
            this.lblResolutionTitle = new System.Windows.Forms.Label();
            this.comboCams = new TwComboBox();
            this.lblCamera = new System.Windows.Forms.Label();
            this.lblCaptureTitle = new System.Windows.Forms.Label();
            this.tabCustomize = new System.Windows.Forms.TabPage();
            this.cbTransparency = new TwCheckBox();
            this.comboDefaultTab = new TwComboBox();
            this.lblDefaultTab = new System.Windows.Forms.Label();
            this.lblCustomizeTitle = new System.Windows.Forms.Label();
            this.tabMode = new System.Windows.Forms.TabPage();
            this.cbContinuousMode = new TwCheckBox();
            this.cbHiddenMode = new TwCheckBox();
            this.lblModeTitle = new System.Windows.Forms.Label();
            this.tabImageProcessing = new System.Windows.Forms.TabPage();
            this.txtConvolutionNote = new System.Windows.Forms.TextBox();
            this.cbUseConvolutionMask = new TwCheckBox();
            this.cbInvertColor = new TwCheckBox();
            this.cbSingleCapture = new TwCheckBox();
            this.refreshBtn = new TwButton();
            this.comboContrastFilter = new TwComboBox();
            this.lblContrastFilter = new System.Windows.Forms.Label();
            this.lblImageProcessingTitle = new System.Windows.Forms.Label();
            this.btnSave = new TwButton();
            this.btnCancel = new TwButton();
            this.cbLastUsedMemory = new TwCheckBox();
            this.ContainterForm.SuspendLayout();
            this.compactTabControl1.SuspendLayout();
            this.tabCapture.SuspendLayout();
            this.tabCustomize.SuspendLayout();
            this.tabMode.SuspendLayout();
            this.tabImageProcessing.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainterForm
            // 
            this.ContainterForm.ClientSize = new System.Drawing.Size(717, 405);
            this.ContainterForm.Controls.Add(this.btnSave);
            this.ContainterForm.Controls.Add(this.btnCancel);
            this.ContainterForm.Controls.Add(this.compactTabControl1);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(28, 69);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // compactTabControl1
            // 
            this.compactTabControl1.Controls.Add(this.tabCapture);
            this.compactTabControl1.Controls.Add(this.tabCustomize);
            this.compactTabControl1.Controls.Add(this.tabMode);
            this.compactTabControl1.Controls.Add(this.tabImageProcessing);
            this.compactTabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.compactTabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.compactTabControl1.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.compactTabControl1.ItemSize = new System.Drawing.Size(130, 40);
            this.compactTabControl1.Location = new System.Drawing.Point(0, 0);
            this.compactTabControl1.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.compactTabControl1.Name = "compactTabControl1";
            this.compactTabControl1.Padding = new System.Drawing.Point(30, 0);
            this.compactTabControl1.SelectedIndex = 0;
            this.compactTabControl1.ShowTabItems = true;
            this.compactTabControl1.Size = new System.Drawing.Size(717, 357);
            this.compactTabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.compactTabControl1.TabIndex = 0;
            // 
            // tabCapture
            // 
            this.tabCapture.BackColor = System.Drawing.Color.White;
            this.tabCapture.Controls.Add(this.cbScanCaptureAutoImport);
            this.tabCapture.Controls.Add(this.txtHardwareNote);
            this.tabCapture.Controls.Add(this.checkHardware);
            this.tabCapture.Controls.Add(this.cbRememberResolution);
            this.tabCapture.Controls.Add(this.cbRememberLast);
            this.tabCapture.Controls.Add(this.comboResList);
            this.tabCapture.Controls.Add(this.lblResolution);
            this.tabCapture.Controls.Add(this.lblResolutionTitle);
            this.tabCapture.Controls.Add(this.comboCams);
            this.tabCapture.Controls.Add(this.lblCamera);
            this.tabCapture.Controls.Add(this.lblCaptureTitle);
            this.tabCapture.Location = new System.Drawing.Point(1, 39);
            this.tabCapture.Margin = new System.Windows.Forms.Padding(0);
            this.tabCapture.Name = "tabCapture";
            this.tabCapture.Padding = new System.Windows.Forms.Padding(3);
            this.tabCapture.Size = new System.Drawing.Size(722, 318);
            this.tabCapture.TabIndex = 0;
            this.tabCapture.Text = "Capture";
            // 
            // cbScanCaptureAutoImport
            // 
            this.cbScanCaptureAutoImport.BackColor = System.Drawing.Color.White;
            this.cbScanCaptureAutoImport.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbScanCaptureAutoImport.Location = new System.Drawing.Point(429, 265);
            this.cbScanCaptureAutoImport.Name = "cbScanCaptureAutoImport";
            this.cbScanCaptureAutoImport.Size = new System.Drawing.Size(151, 32);
            this.cbScanCaptureAutoImport.TabIndex = 31;
            this.cbScanCaptureAutoImport.Text = "Auto import";
            this.cbScanCaptureAutoImport.Value = false;
            // 
            // txtHardwareNote
            // 
            this.txtHardwareNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtHardwareNote.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtHardwareNote.ForeColor = System.Drawing.Color.Gray;
            this.txtHardwareNote.Location = new System.Drawing.Point(431, 150);
            this.txtHardwareNote.Multiline = true;
            this.txtHardwareNote.Name = "txtHardwareNote";
            this.txtHardwareNote.Size = new System.Drawing.Size(262, 44);
            this.txtHardwareNote.TabIndex = 30;
            this.txtHardwareNote.Text = "Uses the graphics hardware for the camera preview.";
            // 
            // checkHardware
            // 
            this.checkHardware.BackColor = System.Drawing.Color.White;
            this.checkHardware.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.checkHardware.Location = new System.Drawing.Point(429, 115);
            this.checkHardware.Name = "checkHardware";
            this.checkHardware.Size = new System.Drawing.Size(186, 32);
            this.checkHardware.TabIndex = 28;
            this.checkHardware.Text = "Hardware acceleration";
            this.checkHardware.Value = false;
            this.checkHardware.Click += new System.EventHandler(this.checkHardware_Click);
            // 
            // cbRememberResolution
            // 
            this.cbRememberResolution.BackColor = System.Drawing.Color.White;
            this.cbRememberResolution.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbRememberResolution.Location = new System.Drawing.Point(429, 227);
            this.cbRememberResolution.Name = "cbRememberResolution";
            this.cbRememberResolution.Size = new System.Drawing.Size(209, 32);
            this.cbRememberResolution.TabIndex = 29;
            this.cbRememberResolution.Text = "Remember last used resolution";
            this.cbRememberResolution.Value = false;
            // 
            // cbRememberLast
            // 
            this.cbRememberLast.BackColor = System.Drawing.Color.White;
            this.cbRememberLast.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbRememberLast.Location = new System.Drawing.Point(429, 77);
            this.cbRememberLast.Name = "cbRememberLast";
            this.cbRememberLast.Size = new System.Drawing.Size(194, 32);
            this.cbRememberLast.TabIndex = 27;
            this.cbRememberLast.Text = "Remember last used camera";
            this.cbRememberLast.Value = false;
            // 
            // comboResList
            // 
            this.comboResList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(215)))));
            this.comboResList.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.comboResList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboResList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboResList.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.comboResList.ForeColor = System.Drawing.SystemColors.ControlText;
            this.comboResList.FormattingEnabled = true;
            this.comboResList.ItemHeight = 26;
            this.comboResList.Location = new System.Drawing.Point(25, 227);
            this.comboResList.Name = "comboResList";
            this.comboResList.Size = new System.Drawing.Size(328, 32);
            this.comboResList.TabIndex = 16;
            // 
            // lblResolution
            // 
            this.lblResolution.AutoSize = true;
            this.lblResolution.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblResolution.Location = new System.Drawing.Point(21, 203);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(104, 17);
            this.lblResolution.TabIndex = 15;
            this.lblResolution.Text = "Default resolution";
            // 
            // lblResolutionTitle
            // 
            this.lblResolutionTitle.AutoSize = true;
            this.lblResolutionTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblResolutionTitle.Location = new System.Drawing.Point(22, 175);
            this.lblResolutionTitle.Name = "lblResolutionTitle";
            this.lblResolutionTitle.Size = new System.Drawing.Size(74, 17);
            this.lblResolutionTitle.TabIndex = 14;
            this.lblResolutionTitle.Text = "Resolution";
            // 
            // comboCams
            // 
            this.comboCams.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(215)))));
            this.comboCams.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.comboCams.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboCams.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCams.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.comboCams.ForeColor = System.Drawing.SystemColors.ControlText;
            this.comboCams.FormattingEnabled = true;
            this.comboCams.ItemHeight = 26;
            this.comboCams.Location = new System.Drawing.Point(25, 77);
            this.comboCams.Name = "comboCams";
            this.comboCams.Size = new System.Drawing.Size(328, 32);
            this.comboCams.TabIndex = 13;
            this.comboCams.SelectedIndexChanged += new System.EventHandler(this.comboCams_SelectedIndexChanged);
            // 
            // lblCamera
            // 
            this.lblCamera.AutoSize = true;
            this.lblCamera.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCamera.Location = new System.Drawing.Point(21, 53);
            this.lblCamera.Name = "lblCamera";
            this.lblCamera.Size = new System.Drawing.Size(99, 17);
            this.lblCamera.TabIndex = 8;
            this.lblCamera.Text = "Default camera";
            // 
            // lblCaptureTitle
            // 
            this.lblCaptureTitle.AutoSize = true;
            this.lblCaptureTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCaptureTitle.Location = new System.Drawing.Point(22, 24);
            this.lblCaptureTitle.Name = "lblCaptureTitle";
            this.lblCaptureTitle.Size = new System.Drawing.Size(155, 17);
            this.lblCaptureTitle.TabIndex = 7;
            this.lblCaptureTitle.Text = "Camera";
            // 
            // tabCustomize
            // 
            this.tabCustomize.Controls.Add(this.cbLastUsedMemory);
            this.tabCustomize.Controls.Add(this.cbTransparency);
            this.tabCustomize.Controls.Add(this.comboDefaultTab);
            this.tabCustomize.Controls.Add(this.lblDefaultTab);
            this.tabCustomize.Controls.Add(this.lblCustomizeTitle);
            this.tabCustomize.Location = new System.Drawing.Point(1, 39);
            this.tabCustomize.Name = "tabCustomize";
            this.tabCustomize.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustomize.Size = new System.Drawing.Size(722, 318);
            this.tabCustomize.TabIndex = 5;
            this.tabCustomize.Text = "Customize";
            this.tabCustomize.UseVisualStyleBackColor = true;
            // 
            // cbTransparency
            // 
            this.cbTransparency.BackColor = System.Drawing.Color.Transparent;
            this.cbTransparency.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbTransparency.Location = new System.Drawing.Point(25, 177);
            this.cbTransparency.Name = "cbTransparency";
            this.cbTransparency.Size = new System.Drawing.Size(149, 32);
            this.cbTransparency.TabIndex = 18;
            this.cbTransparency.Text = "Transparency";
            this.cbTransparency.Value = false;
            // 
            // comboDefaultTab
            // 
            this.comboDefaultTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(215)))));
            this.comboDefaultTab.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.comboDefaultTab.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboDefaultTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDefaultTab.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.comboDefaultTab.ForeColor = System.Drawing.SystemColors.ControlText;
            this.comboDefaultTab.FormattingEnabled = true;
            this.comboDefaultTab.ItemHeight = 26;
            this.comboDefaultTab.Items.AddRange(new object[]
            {
                "Camera",
                "Existing Exam",
                "Exam Template",
            });
            this.comboDefaultTab.Location = new System.Drawing.Point(25, 84);
            this.comboDefaultTab.Name = "comboDefaultTab";
            this.comboDefaultTab.Size = new System.Drawing.Size(397, 32);
            this.comboDefaultTab.TabIndex = 17;
            // 
            // lblDefaultTab
            // 
            this.lblDefaultTab.AutoSize = true;
            this.lblDefaultTab.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDefaultTab.Location = new System.Drawing.Point(22, 62);
            this.lblDefaultTab.Name = "lblDefaultTab";
            this.lblDefaultTab.Size = new System.Drawing.Size(75, 17);
            this.lblDefaultTab.TabIndex = 16;
            this.lblDefaultTab.Text = "Default tab";
            // 
            // lblCustomizeTitle
            // 
            this.lblCustomizeTitle.AutoSize = true;
            this.lblCustomizeTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCustomizeTitle.Location = new System.Drawing.Point(22, 24);
            this.lblCustomizeTitle.Name = "lblCustomizeTitle";
            this.lblCustomizeTitle.Size = new System.Drawing.Size(83, 17);
            this.lblCustomizeTitle.TabIndex = 15;
            this.lblCustomizeTitle.Text = "Customize";
            // 
            // tabMode
            // 
            this.tabMode.BackColor = System.Drawing.Color.White;
            this.tabMode.Controls.Add(this.cbContinuousMode);
            this.tabMode.Controls.Add(this.cbHiddenMode);
            this.tabMode.Controls.Add(this.lblModeTitle);
            this.tabMode.Location = new System.Drawing.Point(1, 39);
            this.tabMode.Name = "tabMode";
            this.tabMode.Size = new System.Drawing.Size(711, 318);
            this.tabMode.TabIndex = 4;
            this.tabMode.Text = "Mode";
            // 
            // cbContinuousMode
            // 
            this.cbContinuousMode.BackColor = System.Drawing.Color.White;
            this.cbContinuousMode.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbContinuousMode.Location = new System.Drawing.Point(35, 95);
            this.cbContinuousMode.Name = "cbContinuousMode";
            this.cbContinuousMode.Size = new System.Drawing.Size(676, 32);
            this.cbContinuousMode.TabIndex = 14;
            this.cbContinuousMode.Text = "Continuous mode";
            this.cbContinuousMode.Value = false;
            // 
            // cbHiddenMode
            // 
            this.cbHiddenMode.BackColor = System.Drawing.Color.White;
            this.cbHiddenMode.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbHiddenMode.Location = new System.Drawing.Point(35, 57);
            this.cbHiddenMode.Name = "cbHiddenMode";
            this.cbHiddenMode.Size = new System.Drawing.Size(491, 32);
            this.cbHiddenMode.TabIndex = 13;
            this.cbHiddenMode.Text = "Hidden mode";
            this.cbHiddenMode.Value = false;
            // 
            // lblModeTitle
            // 
            this.lblModeTitle.AutoSize = true;
            this.lblModeTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblModeTitle.Location = new System.Drawing.Point(22, 24);
            this.lblModeTitle.Name = "lblModeTitle";
            this.lblModeTitle.Size = new System.Drawing.Size(109, 17);
            this.lblModeTitle.TabIndex = 12;
            this.lblModeTitle.Text = "Mode";
            // 
            // tabImageProcessing
            // 
            this.tabImageProcessing.Controls.Add(this.txtConvolutionNote);
            this.tabImageProcessing.Controls.Add(this.cbUseConvolutionMask);
            this.tabImageProcessing.Controls.Add(this.cbInvertColor);
            this.tabImageProcessing.Controls.Add(this.cbSingleCapture);
            this.tabImageProcessing.Controls.Add(this.refreshBtn);
            this.tabImageProcessing.Controls.Add(this.comboContrastFilter);
            this.tabImageProcessing.Controls.Add(this.lblContrastFilter);
            this.tabImageProcessing.Controls.Add(this.lblImageProcessingTitle);
            this.tabImageProcessing.Location = new System.Drawing.Point(1, 39);
            this.tabImageProcessing.Name = "tabImageProcessing";
            this.tabImageProcessing.Padding = new System.Windows.Forms.Padding(3);
            this.tabImageProcessing.Size = new System.Drawing.Size(711, 318);
            this.tabImageProcessing.TabIndex = 6;
            this.tabImageProcessing.Text = "Image Processing";
            this.tabImageProcessing.UseVisualStyleBackColor = true;
            // 
            // txtConvolutionNote
            // 
            this.txtConvolutionNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtConvolutionNote.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtConvolutionNote.ForeColor = System.Drawing.Color.Gray;
            this.txtConvolutionNote.Location = new System.Drawing.Point(430, 121);
            this.txtConvolutionNote.Multiline = true;
            this.txtConvolutionNote.Name = "txtConvolutionNote";
            this.txtConvolutionNote.Size = new System.Drawing.Size(267, 44);
            this.txtConvolutionNote.TabIndex = 32;
            this.txtConvolutionNote.Text = "Applies a convolution mask to captured images.";
            // 
            // cbUseConvolutionMask
            // 
            this.cbUseConvolutionMask.BackColor = System.Drawing.Color.Transparent;
            this.cbUseConvolutionMask.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbUseConvolutionMask.Location = new System.Drawing.Point(428, 84);
            this.cbUseConvolutionMask.Name = "cbUseConvolutionMask";
            this.cbUseConvolutionMask.Size = new System.Drawing.Size(246, 32);
            this.cbUseConvolutionMask.TabIndex = 31;
            this.cbUseConvolutionMask.Text = "Use convolution mask";
            this.cbUseConvolutionMask.Value = false;
            // 
            // cbInvertColor
            // 
            this.cbInvertColor.BackColor = System.Drawing.Color.Transparent;
            this.cbInvertColor.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbInvertColor.Location = new System.Drawing.Point(25, 168);
            this.cbInvertColor.Name = "cbInvertColor";
            this.cbInvertColor.Size = new System.Drawing.Size(167, 32);
            this.cbInvertColor.TabIndex = 23;
            this.cbInvertColor.Text = "Invert color";
            this.cbInvertColor.Value = false;
            // 
            // cbSingleCapture
            // 
            this.cbSingleCapture.BackColor = System.Drawing.Color.Transparent;
            this.cbSingleCapture.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbSingleCapture.Location = new System.Drawing.Point(25, 130);
            this.cbSingleCapture.Name = "cbSingleCapture";
            this.cbSingleCapture.Size = new System.Drawing.Size(260, 32);
            this.cbSingleCapture.TabIndex = 22;
            this.cbSingleCapture.Text = "Single capture mode";
            this.cbSingleCapture.Value = false;
            // 
            // refreshBtn
            // 
            this.refreshBtn.BackColor = System.Drawing.Color.Silver;
            this.refreshBtn.ConfirmButtonStyle = false;
            this.refreshBtn.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.refreshBtn.FlatAppearance.BorderSize = 0;
            this.refreshBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.refreshBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.refreshBtn.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.refreshBtn.ForeColor = System.Drawing.Color.Black;
            this.refreshBtn.Location = new System.Drawing.Point(25, 280);
            this.refreshBtn.Name = "refreshBtn";
            this.refreshBtn.Size = new System.Drawing.Size(136, 32);
            this.refreshBtn.TabIndex = 21;
            this.refreshBtn.Text = "Check sensor";
            this.refreshBtn.UseVisualStyleBackColor = false;
            this.refreshBtn.Click += new System.EventHandler(this.refreshBtn_Click);
            // 
            // comboContrastFilter
            // 
            this.comboContrastFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(215)))));
            this.comboContrastFilter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.comboContrastFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboContrastFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboContrastFilter.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.comboContrastFilter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.comboContrastFilter.FormattingEnabled = true;
            this.comboContrastFilter.ItemHeight = 26;
            this.comboContrastFilter.Items.AddRange(new object[]
            {
                "None",
                "Automatic",
                "Level 1",
                "Level 2",
                "Level 3",
                "Level 4",
                "Level 5",
            });
            this.comboContrastFilter.Location = new System.Drawing.Point(25, 84);
            this.comboContrastFilter.Name = "comboContrastFilter";
            this.comboContrastFilter.Size = new System.Drawing.Size(260, 32);
            this.comboContrastFilter.TabIndex = 20;
            // 
            // lblContrastFilter
            // 
            this.lblContrastFilter.AutoSize = true;
            this.lblContrastFilter.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblContrastFilter.Location = new System.Drawing.Point(22, 62);
            this.lblContrastFilter.Name = "lblContrastFilter";
            this.lblContrastFilter.Size = new System.Drawing.Size(145, 17);
            this.lblContrastFilter.TabIndex = 19;
            this.lblContrastFilter.Text = "Contrast filter";
            // 
            // lblImageProcessingTitle
            // 
            this.lblImageProcessingTitle.AutoSize = true;
            this.lblImageProcessingTitle.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblImageProcessingTitle.Location = new System.Drawing.Point(22, 24);
            this.lblImageProcessingTitle.Name = "lblImageProcessingTitle";
            this.lblImageProcessingTitle.Size = new System.Drawing.Size(97, 17);
            this.lblImageProcessingTitle.TabIndex = 18;
            this.lblImageProcessingTitle.Text = "Image Processing";
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.btnSave.ConfirmButtonStyle = true;
            this.btnSave.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.btnSave.FlatAppearance.BorderSize = 0;
            this.btnSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(571, 363);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(136, 32);
            this.btnSave.TabIndex = 28;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Silver;
            this.btnCancel.ConfirmButtonStyle = false;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(429, 363);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(136, 32);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cbLastUsedMemory
            // 
            this.cbLastUsedMemory.BackColor = System.Drawing.Color.Transparent;
            this.cbLastUsedMemory.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.cbLastUsedMemory.Location = new System.Drawing.Point(25, 139);
            this.cbLastUsedMemory.Name = "cbLastUsedMemory";
            this.cbLastUsedMemory.Size = new System.Drawing.Size(151, 32);
            this.cbLastUsedMemory.TabIndex = 19;
            this.cbLastUsedMemory.Text = "Remember last used";
            this.cbLastUsedMemory.Value = false;
            // 
            // SettingDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(719, 439);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SettingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.ContainterForm.ResumeLayout(false);
            this.compactTabControl1.ResumeLayout(false);
            this.tabCapture.ResumeLayout(false);
            this.tabCapture.PerformLayout();
            this.tabCustomize.ResumeLayout(false);
            this.tabCustomize.PerformLayout();
            this.tabMode.ResumeLayout(false);
            this.tabMode.PerformLayout();
            this.tabImageProcessing.ResumeLayout(false);
            this.tabImageProcessing.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
