/*
 * Runs a collapsible camera panel. When the form is first shown, a worker thread asks the
 * IImageSource for its devices and their resolutions. It then moves onto the UI thread to fill the
 * two combo boxes and restore the saved or default choices. Each change of selection reopens the
 * camera through ApplySettings. Every frame or still image sets imageEvent, stores the image while
 * a synchronous grab is running, and is passed on to subscribers through EventHandlerList-backed
 * events. The collapsed state swaps the full panel for a single settings button and is saved in
 * the settings store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using BelreTo.Forms;
using MivaToNS.Settings;
using BelreTo.Controls;
using System.Media;
using System.Drawing.Drawing2D;
using System.Drawing;
using MivaToMain.Properties;
using Camera;
using Storage;
using ExamResources;
using MivaToNS.Persistence;

namespace MivaToNS
{
	public class VideoExamDialog : TwBlankForm, ILocalization
	{
		public delegate void CameraStopCallback();

		/// <summary>
		/// Holds the selected camera and resolution names, read through each combo box's Invoke.
		/// Owner must be set before either read method runs.
		/// </summary>
		private sealed class CaptureRequest
		{
			public string cameraName;
			public string cameraResolution;
			public VideoExamDialog Owner;

			internal void ReadCameraName()
			{
				cameraName = (string)Owner.CbCameras.SelectedItem;
			}

			internal void ReadCameraResolution()
			{
				cameraResolution = (string)Owner.Resolution.SelectedItem;
			}
		}

		/// <summary>
		/// Set only by Collapse and UnCollapse. Collapse returns early when it is already true, but
		/// UnCollapse always runs.
		/// </summary>
		public bool IsCollapsed;
		/// <summary>
		/// Gate for OnImageBuffer. It is true only inside GetLatestImage, so frames arriving at
		/// other times leave imageBuffer alone.
		/// </summary>
		private bool isVideoFilling;
		/// <summary>
		/// Last frame stored during a grab. It may be stale from an earlier grab, or null if no
		/// frame ever arrived while filling.
		/// </summary>
		private Image imageBuffer;
		/// <summary>
		/// Captured once in the constructor and restored by UnCollapse, together with
		/// defaultLocation.
		/// </summary>
		private readonly Size defaultSize;
		private readonly Point defaultLocation;
		/// <summary>
		/// Manual-reset event. OpenCamera clears it and every frame or still sets it. It stays
		/// signaled until the next OpenCamera, so a later wait with no reopen returns at once.
		/// </summary>
		private ManualResetEvent imageEvent = new ManualResetEvent(false);
		/// <summary>
		/// Each of these static objects is the lookup key for its event inside its own
		/// EventHandlerList.
		/// </summary>
		private static readonly object _OnImageReceived = new object();
		protected EventHandlerList imageReceivedDelegates = new EventHandlerList();
		private static readonly object _OnImageCaptured = new object();
		protected EventHandlerList imageCapturedDelegates = new EventHandlerList();
		private static readonly object _OnCollapsed = new object();
		protected EventHandlerList collapsedDelegates = new EventHandlerList();
		private static readonly object _OnCaptureClicked = new object();
		protected EventHandlerList captureButtonDelegates = new EventHandlerList();
		private IImageSource camera;
		/// <summary>
		/// Filled on the worker thread by ListCamerasOfficial and read on the UI thread afterwards.
		/// When a device name repeats, the first entry's resolutions are kept.
		/// </summary>
		private Dictionary<string, CameraResolution> cameraResolutions = new Dictionary<string, CameraResolution>();
		/// <summary>
		/// Assigned in the Load handler. InitializeLocalization reads it when localization is
		/// enabled, so it depends on Load having run.
		/// </summary>
		private SettingsXmlStore app_info;
		private IContainer components;
		private TwButton CameraButton;
		private TwButton StopButton;
		private TwComboBox CbCameras;
		private Label Label1;
		private Label Label2;
		private TwButton CaptureImageButton;
		private TwComboBox Resolution;
		private TwButton PropertiesButton;
		private Button VideoCollapseButton;
		private Button BtnSettings;
		private TwCheckBox CheckBox;
		private TwComboBox comboBoxImageSize;
		private Label Label5;
		/// <summary>
		/// Raised by StopButton_Click with no arguments.
		/// </summary>
		public event CameraStopCallback OnCameraStop;
		/// <summary>
		/// Handlers for this event and the three below are invoked with a null sender.
		/// </summary>
		public event EventHandler<ImageEventArgs> OnImageReceived
		{
			add
			{
				imageReceivedDelegates.AddHandler(_OnImageReceived, value);
			}
			remove
			{
				imageReceivedDelegates.RemoveHandler(_OnImageReceived, value);
			}
		}
		public event EventHandler<ImageEventArgs> OnImageCaptured
		{
			add
			{
				imageCapturedDelegates.AddHandler(_OnImageCaptured, value);
			}
			remove
			{
				imageCapturedDelegates.RemoveHandler(_OnImageCaptured, value);
			}
		}
		public event EventHandler<CollapsedEventArgs> OnCollapsed
		{
			add
			{
				collapsedDelegates.AddHandler(_OnCollapsed, value);
			}
			remove
			{
				collapsedDelegates.RemoveHandler(_OnCollapsed, value);
			}
		}
		public event EventHandler OnCaptureClicked
		{
			add
			{
				captureButtonDelegates.AddHandler(_OnCaptureClicked, value);
			}
			remove
			{
				captureButtonDelegates.RemoveHandler(_OnCaptureClicked, value);
			}
		}
		public bool IsLocalizationEnabled { get; set; }
		internal IImageSource GetCamera()
		{
			return camera;
		}
		internal void SetCamera(IImageSource value)
		{
			camera = value;
		}
		public void InitializeLocalization()
		{
			if (IsLocalizationEnabled)
			{
				LanguageManager.ApplyLocalization(this, app_info.GeneralSection.Language);
			}
		}
		/// <summary>
		/// The restore size and the collapse button position are read after InitializeComponent has
		/// laid out the form.
		/// </summary>
		public VideoExamDialog()
		{
			InitializeComponent();
			SetTwStyle(new f.ColorScheme());
			defaultSize = Size;
			defaultLocation = VideoCollapseButton.Location;
		}
		/// <summary>
		/// Redraws a 2-pixel dark gray frame at the form's edges on every paint.
		/// </summary>
		private void VideoExamDialog_Paint(object sender, PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Brush brush = new SolidBrush(Color.DarkGray);
			using (Pen pen = new Pen(brush, 2f))
			{
				graphics.DrawRectangle(pen, 0, 0, Width, Height);
			}
			brush.Dispose();
		}
		/// <summary>
		/// PerformClick runs OpenCamera synchronously, then this waits up to 10 seconds for a frame
		/// or still. The wait result is ignored, so the method returns after the timeout even if no
		/// image arrived.
		/// </summary>
		internal void EnsureCameraStarted()
		{
			SessionStore.GetInstance().LogMessage("EnsureCameraStarted(): start");
			CameraButton.PerformClick();
			imageEvent.WaitOne(10000);
			SessionStore.GetInstance().LogMessage("EnsureCameraStarted(): end");
		}
		/// <summary>
		/// PerformClick runs StopButton_Click, which already calls UpdateCamera, so StopCapture is
		/// requested again here. Exceptions from OnCameraStop handlers are caught and logged.
		/// </summary>
		internal void StopCamera()
		{
			SessionStore.GetInstance().LogMessage("ForceStop()");
			try
			{
				StopButton.PerformClick();
				UpdateCamera();
			}
			catch (Exception ex)
			{
				SessionStore.GetInstance().LogMessage("ForceStop(): " + ex.Message);
			}
		}
		/// <summary>
		/// Restores the saved collapse state. Either branch raises OnCollapsed, except Collapse
		/// when the panel is already collapsed.
		/// </summary>
		private void VideoExamDialog_Load(object sender, EventArgs e)
		{
			SessionStore.GetInstance().LogMessage("VideoExamDialog_Load(): start");
			app_info = SettingsXmlStore.Create();
			InitializeLocalization();
			if (app_info.TabSection.CameraDialogCollapsed)
			{
				Collapse();
			}
			else
			{
				UnCollapse();
			}
			SessionStore.GetInstance().LogMessage("VideoExamDialog_Load(): end");
		}
		/// <summary>
		/// Blocks the caller for at least 1 second and at most about 11 seconds: 1 second of sleep
		/// plus up to 10 seconds of waiting. Reopening resets imageEvent, so only a frame from this
		/// open ends the wait early. Capture is stopped before buffering is turned off, and
		/// whatever was last stored is returned.
		/// </summary>
		internal Image GetLatestImage()
		{
			isVideoFilling = true;
			OpenCamera();
			Thread.Sleep(1000);
			imageEvent.WaitOne(10000);
			UpdateCamera();
			isVideoFilling = false;
			return imageBuffer;
		}
		private void OnImageBuffer(Image image)
		{
			if (isVideoFilling)
			{
				imageBuffer = image;
			}
		}
		/// <summary>
		/// Stops capture. A failure is logged and shown in a message box instead of being passed to
		/// the caller.
		/// </summary>
		private void UpdateCamera()
		{
			try
			{
				GetCamera().StopCapture();
			}
			catch (Exception ex)
			{
				SessionStore.GetInstance().LogMessage("UpdateCamera(): " + ex.Message);
				SessionStore.GetInstance().LogMessage("UpdateCamera().StackTrace : " + ex.StackTrace);
				TwMessageBox.Show(ExamStrings.UiText39, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Moves itself onto the UI thread first, so the two combo box Invokes then run inline. The
		/// event is reset before the handlers are attached and ApplySettings is called, so a frame
		/// from this open signals it. UpdateLastCamera runs only if ApplySettings did not throw.
		/// </summary>
		private void OpenCamera()
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(OpenCamera));
					return;
				}
				CaptureRequest request = new CaptureRequest();
				request.Owner = this;
				request.cameraName = "";
				request.cameraResolution = "";
				string options = "";
				CbCameras.Invoke(new MethodInvoker(request.ReadCameraName));
				Resolution.Invoke(new MethodInvoker(request.ReadCameraResolution));
				imageEvent.Reset();
				// Removed first, so opening again does not add a second copy of each handler.
				GetCamera().OnImageReceived -= Camera_OnImageReceived;
				GetCamera().OnStillImageCaptured -= Camera_OnStillImageCaptured;
				GetCamera().OnImageReceived += Camera_OnImageReceived;
				GetCamera().OnStillImageCaptured += Camera_OnStillImageCaptured;
				GetCamera().ApplySettings(request.cameraName, request.cameraResolution, options);
				UpdateLastCamera();
			}
			catch (Exception ex)
			{
				SessionStore.GetInstance().LogMessage("OpenCamera(): " + ex.Message);
				SessionStore.GetInstance().LogMessage("OpenCamera().StackTrace : " + ex.StackTrace);
				TwMessageBox.Show(ExamStrings.UiText01, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		/// <summary>
		/// Loads a fresh settings store, overwrites only the fields whose remember flags are set,
		/// and saves in every case.
		/// </summary>
		private void UpdateLastCamera()
		{
			SettingsXmlStore settings = SettingsXmlStore.Create();
			if (settings.CameraSection.RememberLastUsedCamera)
			{
				settings.CameraSection.LastUsedCamera = (string)CbCameras.SelectedItem;
			}
			if (settings.CameraSection.RememberLastUsedResolution)
			{
				settings.CameraSection.LastUsedResolution = (string)Resolution.SelectedItem;
			}
			settings.SaveSettings();
		}
		/// <summary>
		/// BtnSettings always gets the opposite of visible. When the source is a CameraCapture, the
		/// Stretch checkbox and the Properties button stay hidden even when the panel is expanded.
		/// </summary>
		private void SetControlsVisible(bool visible)
		{
			foreach (Control control in Controls)
			{
				control.Visible = visible;
			}
			VideoCollapseButton.Visible = visible;
			BtnSettings.Visible = !visible;
			if (GetCamera() != null && GetCamera() is CameraCapture)
			{
				CheckBox.Visible = false;
				PropertiesButton.Visible = false;
			}
		}
		private void CameraButton_Click(object sender, EventArgs e)
		{
			OpenCamera();
		}
		private void PlayShutterSound()
		{
			SoundPlayer player = new SoundPlayer(Resources.camera_shutter_click_01);
			player.Play();
			player.Dispose();
		}
		/// <summary>
		/// Stores the image, signals any waiting grab, plays the shutter sound, and then raises
		/// OnImageCaptured.
		/// </summary>
		private void Camera_OnStillImageCaptured(object sender, ImageEventArgs e)
		{
			OnImageBuffer(e.Data);
			imageEvent.Set();
			PlayShutterSound();
			EventHandler<ImageEventArgs> handler = (EventHandler<ImageEventArgs>)imageCapturedDelegates[_OnImageCaptured];
			if (handler != null)
			{
				handler(null, e);
			}
		}
		/// <summary>
		/// Same path as a still image but without the sound, and it raises OnImageReceived instead.
		/// </summary>
		private void Camera_OnImageReceived(object sender, ImageEventArgs e)
		{
			OnImageBuffer(e.Data);
			imageEvent.Set();
			EventHandler<ImageEventArgs> handler = (EventHandler<ImageEventArgs>)imageReceivedDelegates[_OnImageReceived];
			if (handler != null)
			{
				handler(null, e);
			}
		}
		/// <summary>
		/// Stretch when the checkbox is checked, otherwise Center.
		/// </summary>
		internal ImageLayout GetPreviewImageLayout()
		{
			if (CheckBox.Value)
			{
				return ImageLayout.Stretch;
			}
			return ImageLayout.Center;
		}
		private void StopButton_Click(object sender, EventArgs e)
		{
			// The host's OnCameraStop runs before the camera's StopCapture call in UpdateCamera.
			SessionStore.GetInstance().LogMessage("StopButton_Click(): start");
			if (OnCameraStop != null)
			{
				OnCameraStop();
			}
			UpdateCamera();
			SessionStore.GetInstance().LogMessage("StopButton_Click(): end");
		}
		/// <summary>
		/// Only raises OnCaptureClicked; no still capture is requested here.
		/// </summary>
		private void CaptureImageButton_Click(object sender, EventArgs e)
		{
			EventHandler handler = (EventHandler)captureButtonDelegates[_OnCaptureClicked];
			if (handler != null)
			{
				handler(null, e);
			}
		}
		/// <summary>
		/// Collapse sets IsCollapsed first, so SaveCollapsedState stores true.
		/// </summary>
		private void VideoCollapseButton_Click(object sender, EventArgs e)
		{
			Collapse();
			SaveCollapsedState();
		}
		private void SaveCollapsedState()
		{
			SettingsXmlStore settings = SettingsXmlStore.Create();
			settings.TabSection.CameraDialogCollapsed = IsCollapsed;
			settings.SaveSettings();
		}
		/// <summary>
		/// Restores the recorded size and button position. BtnSettings keeps its collapsed location
		/// but is hidden by SetControlsVisible.
		/// </summary>
		public void UnCollapse()
		{
			Size = defaultSize;
			VideoCollapseButton.Location = defaultLocation;
			IsCollapsed = false;
			SetControlsVisible(true);
			EventHandler<CollapsedEventArgs> handler = (EventHandler<CollapsedEventArgs>)collapsedDelegates[_OnCollapsed];
			if (handler != null)
			{
				handler(null, new CollapsedEventArgs(IsCollapsed));
			}
		}
		/// <summary>
		/// Shrinks the form to the size of BtnSettings, with that button at the origin.
		/// SetControlsVisible(false) hides every control and then turns BtnSettings back on.
		/// </summary>
		public void Collapse()
		{
			if (IsCollapsed)
			{
				return;
			}
			Size = BtnSettings.Size;
			BtnSettings.Visible = true;
			BtnSettings.Location = new Point(0, 0);
			IsCollapsed = true;
			SetControlsVisible(false);
			EventHandler<CollapsedEventArgs> handler = (EventHandler<CollapsedEventArgs>)collapsedDelegates[_OnCollapsed];
			if (handler != null)
			{
				handler(null, new CollapsedEventArgs(IsCollapsed));
			}
		}
		private void VideoCollapseButton_MouseHover(object sender, EventArgs e)
		{
			VideoCollapseButton.BackgroundImage = Resources.CameraCollapseButtonHover;
		}
		private void VideoCollapseButton_MouseLeave(object sender, EventArgs e)
		{
			VideoCollapseButton.BackgroundImage = Resources.CameraCollapseButton;
		}
		private void BtnSettings_MouseHover(object sender, EventArgs e)
		{
			BtnSettings.BackgroundImage = Resources.CameraSettingIconHover;
		}
		private void BtnSettings_MouseLeave(object sender, EventArgs e)
		{
			BtnSettings.BackgroundImage = Resources.CameraSettingIcon;
		}
		private void BtnSettings_Click(object sender, EventArgs e)
		{
			UnCollapse();
			SaveCollapsedState();
		}
		/// <summary>
		/// Valid only when the camera is a DirectShowCameraManager; the cast throws for any other
		/// source.
		/// </summary>
		private void PropertiesButton_Click(object sender, EventArgs e)
		{
			((DirectShowCameraManager)GetCamera()).ShowPropertiesDialog();
		}
		/// <summary>
		/// DoEvents lets pending messages, such as the first paint, run before device listing
		/// starts on a separate thread.
		/// </summary>
		private void VideoExamDialog_Shown(object sender, EventArgs e)
		{
			Application.DoEvents();
			new Thread(new ThreadStart(ListCamerasOfficial)).Start();
		}
		/// <summary>
		/// Priority is the remembered camera, then the default, then the first item. For example,
		/// items [A, B] with remembering off and default B select B. Setting the selection raises
		/// CbCameras_SelectedIndexChanged, which fills the resolutions and opens the camera.
		/// </summary>
		private void SetLastUsedCamera()
		{
			SettingsXmlStore settings = SettingsXmlStore.Create();
			if (settings.CameraSection.RememberLastUsedCamera && CbCameras.Items.Contains(settings.CameraSection.LastUsedCamera))
			{
				CbCameras.SelectedItem = settings.CameraSection.LastUsedCamera;
			}
			else if (settings.CameraSection.DefaultCamera != null && CbCameras.Items.Contains(settings.CameraSection.DefaultCamera))
			{
				CbCameras.SelectedItem = settings.CameraSection.DefaultCamera;
			}
			else if (CbCameras.Items.Count > 0)
			{
				CbCameras.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// The selection handlers are attached only after the items are added, so filling the list
		/// does not open the camera.
		/// </summary>
		private void ListCameras()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ListCameras));
				return;
			}
			foreach (string cameraName in cameraResolutions.Keys)
			{
				CbCameras.Items.Add(cameraName);
			}
			CbCameras.SelectedIndexChanged += CbCameras_SelectedIndexChanged;
			Resolution.SelectedIndexChanged += Resolution_SelectedIndexChanged;
			SetLastUsedCamera();
			// Does nothing when no camera could be selected, because the resolution list is then
			// empty.
			SetLastUsedResolution();
		}
		/// <summary>
		/// Reopens the camera with the newly chosen resolution.
		/// </summary>
		private void Resolution_SelectedIndexChanged(object sender, EventArgs e)
		{
			OpenCamera();
		}
		/// <summary>
		/// Selecting a resolution inside SetLastUsedResolution already raises
		/// Resolution_SelectedIndexChanged, which opens the camera. OpenCamera is then called once
		/// more with the same choices.
		/// </summary>
		private void CbCameras_SelectedIndexChanged(object sender, EventArgs e)
		{
			int index;
			Resolution.Items.Clear();
			try
			{
				// A null selection or a camera missing from cameraResolutions throws here. The exception
				// is only logged, and the resolution list stays empty.
				string[] resolutions = cameraResolutions[(string)CbCameras.SelectedItem].Resolutions;
				for (index = 0; index < resolutions.Length; index++)
				{
					Resolution.Items.Add(resolutions[index]);
				}
				SetLastUsedResolution();
				OpenCamera();
			}
			catch (Exception exception)
			{
				SessionStore.GetInstance().LogMessage("Resolution_SelectedIndexChanged(): " + exception.Message);
			}
		}
		/// <summary>
		/// Priority is the remembered resolution, then the default, then the first item.
		/// </summary>
		private void SetLastUsedResolution()
		{
			SettingsXmlStore settings = SettingsXmlStore.Create();
			if (settings.CameraSection.RememberLastUsedResolution && Resolution.Items.Contains(settings.CameraSection.LastUsedResolution))
			{
				Resolution.SelectedItem = settings.CameraSection.LastUsedResolution;
			}
			else if (settings.CameraSection.DefaultResolution != null && Resolution.Items.Contains(settings.CameraSection.DefaultResolution))
			{
				Resolution.SelectedItem = settings.CameraSection.DefaultResolution;
			}
			else if (Resolution.Items.Count > 0)
			{
				Resolution.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Runs on the worker thread started in the Shown handler, so GetDevices and GetSources do
		/// not block the UI. An exception from any device ends the whole listing, and the combo
		/// boxes are left empty.
		/// </summary>
		private void ListCamerasOfficial()
		{
			try
			{
				string[] devices = GetCamera().GetDevices();
				for (int i = 0; i < devices.Length; i++)
				{
					string cameraName = devices[i];
					CameraResolution cameraResolution = new CameraResolution();
					cameraResolution.Resolutions = GetCamera().GetSources(cameraName);
					if (!cameraResolutions.ContainsKey(cameraName))
					{
						cameraResolutions.Add(cameraName, cameraResolution);
					}
				}
				ListCameras();
			}
			catch (Exception ex)
			{
				SessionStore.GetInstance().LogMessage("ListCamerasOfficial(): " + ex.Message + " StackTrace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Disposes the designer container when called from Dispose().
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds and places the controls and wires the form's Load, Paint and Shown handlers.
		/// MouseEnter is routed to the *_MouseHover methods. The combo box selection handlers are
		/// attached in ListCameras instead.
		/// </summary>
		private void InitializeComponent()
		{
			this.CameraButton = new BelreTo.Controls.TwButton();
			this.StopButton = new BelreTo.Controls.TwButton();
			this.CbCameras = new BelreTo.Controls.TwComboBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.CaptureImageButton = new BelreTo.Controls.TwButton();
			this.Resolution = new BelreTo.Controls.TwComboBox();
			this.PropertiesButton = new BelreTo.Controls.TwButton();
			this.VideoCollapseButton = new System.Windows.Forms.Button();
			this.BtnSettings = new System.Windows.Forms.Button();
			this.CheckBox = new BelreTo.Controls.TwCheckBox();
			this.comboBoxImageSize = new BelreTo.Controls.TwComboBox();
			this.Label5 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.CameraButton.BackColor = System.Drawing.Color.Silver;
			this.CameraButton.ConfirmButtonStyle = false;
			this.CameraButton.FlatAppearance.BorderSize = 0;
			this.CameraButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.CameraButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.CameraButton.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.CameraButton.ForeColor = System.Drawing.Color.Black;
			this.CameraButton.Location = new System.Drawing.Point(12, 258);
			this.CameraButton.Name = "CameraButton";
			this.CameraButton.Size = new System.Drawing.Size(137, 32);
			this.CameraButton.TabIndex = 1;
			this.CameraButton.Text = "Start";
			this.CameraButton.UseVisualStyleBackColor = false;
			this.CameraButton.Click += new System.EventHandler(CameraButton_Click);
			this.StopButton.BackColor = System.Drawing.Color.Silver;
			this.StopButton.ConfirmButtonStyle = false;
			this.StopButton.FlatAppearance.BorderSize = 0;
			this.StopButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.StopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.StopButton.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.StopButton.ForeColor = System.Drawing.Color.Black;
			this.StopButton.Location = new System.Drawing.Point(155, 258);
			this.StopButton.Name = "StopButton";
			this.StopButton.Size = new System.Drawing.Size(138, 32);
			this.StopButton.TabIndex = 5;
			this.StopButton.Text = "Stop";
			this.StopButton.UseVisualStyleBackColor = false;
			this.StopButton.Click += new System.EventHandler(StopButton_Click);
			this.CbCameras.BackColor = System.Drawing.Color.Silver;
			this.CbCameras.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.CbCameras.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.CbCameras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CbCameras.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			this.CbCameras.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CbCameras.FormattingEnabled = true;
			this.CbCameras.ItemHeight = 26;
			this.CbCameras.Location = new System.Drawing.Point(12, 47);
			this.CbCameras.Name = "CbCameras";
			this.CbCameras.Size = new System.Drawing.Size(281, 32);
			this.CbCameras.TabIndex = 7;
			this.Label1.AutoSize = true;
			this.Label1.BackColor = System.Drawing.Color.White;
			this.Label1.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)238);
			this.Label1.Location = new System.Drawing.Point(12, 28);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(51, 15);
			this.Label1.TabIndex = 9;
			this.Label1.Text = "Camera";
			this.Label2.AutoSize = true;
			this.Label2.BackColor = System.Drawing.Color.White;
			this.Label2.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)238);
			this.Label2.Location = new System.Drawing.Point(12, 133);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(99, 15);
			this.Label2.TabIndex = 10;
			this.Label2.Text = "Resolution";
			this.CaptureImageButton.BackColor = System.Drawing.Color.FromArgb(0, 120, 215);
			this.CaptureImageButton.ConfirmButtonStyle = true;
			this.CaptureImageButton.FlatAppearance.BorderSize = 0;
			this.CaptureImageButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.CaptureImageButton.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)238);
			this.CaptureImageButton.ForeColor = System.Drawing.Color.White;
			this.CaptureImageButton.Location = new System.Drawing.Point(12, 296);
			this.CaptureImageButton.Name = "CaptureImageButton";
			this.CaptureImageButton.Size = new System.Drawing.Size(281, 32);
			this.CaptureImageButton.TabIndex = 11;
			this.CaptureImageButton.Text = "Capture";
			this.CaptureImageButton.UseVisualStyleBackColor = false;
			this.CaptureImageButton.Click += new System.EventHandler(CaptureImageButton_Click);
			this.Resolution.BackColor = System.Drawing.Color.Silver;
			this.Resolution.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.Resolution.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.Resolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Resolution.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.Resolution.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Resolution.FormattingEnabled = true;
			this.Resolution.ItemHeight = 26;
			this.Resolution.Location = new System.Drawing.Point(12, 151);
			this.Resolution.Name = "Resolution";
			this.Resolution.Size = new System.Drawing.Size(281, 32);
			this.Resolution.TabIndex = 15;
			this.PropertiesButton.BackColor = System.Drawing.Color.Silver;
			this.PropertiesButton.ConfirmButtonStyle = false;
			this.PropertiesButton.FlatAppearance.BorderSize = 0;
			this.PropertiesButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Silver;
			this.PropertiesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.PropertiesButton.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.PropertiesButton.ForeColor = System.Drawing.Color.Black;
			this.PropertiesButton.Location = new System.Drawing.Point(12, 85);
			this.PropertiesButton.Name = "PropertiesButton";
			this.PropertiesButton.Size = new System.Drawing.Size(122, 32);
			this.PropertiesButton.TabIndex = 20;
			this.PropertiesButton.Text = "Properties";
			this.PropertiesButton.UseVisualStyleBackColor = false;
			this.PropertiesButton.Click += new System.EventHandler(PropertiesButton_Click);
			this.VideoCollapseButton.BackgroundImage = Resources.CameraCollapseButton;
			this.VideoCollapseButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.VideoCollapseButton.FlatAppearance.BorderSize = 0;
			this.VideoCollapseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.VideoCollapseButton.Location = new System.Drawing.Point(253, 1);
			this.VideoCollapseButton.Name = "VideoCollapseButton";
			this.VideoCollapseButton.Size = new System.Drawing.Size(40, 40);
			this.VideoCollapseButton.TabIndex = 23;
			this.VideoCollapseButton.UseVisualStyleBackColor = true;
			this.VideoCollapseButton.Click += new System.EventHandler(VideoCollapseButton_Click);
			this.VideoCollapseButton.MouseEnter += new System.EventHandler(VideoCollapseButton_MouseHover);
			this.VideoCollapseButton.MouseLeave += new System.EventHandler(VideoCollapseButton_MouseLeave);
			this.BtnSettings.BackgroundImage = Resources.CameraSettingIcon;
			this.BtnSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.BtnSettings.FlatAppearance.BorderSize = 0;
			this.BtnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtnSettings.Location = new System.Drawing.Point(240, 85);
			this.BtnSettings.Name = "BtnSettings";
			this.BtnSettings.Size = new System.Drawing.Size(53, 60);
			this.BtnSettings.TabIndex = 24;
			this.BtnSettings.UseVisualStyleBackColor = true;
			this.BtnSettings.Visible = false;
			this.BtnSettings.Click += new System.EventHandler(BtnSettings_Click);
			this.BtnSettings.MouseEnter += new System.EventHandler(BtnSettings_MouseHover);
			this.BtnSettings.MouseLeave += new System.EventHandler(BtnSettings_MouseLeave);
			this.CheckBox.BackColor = System.Drawing.Color.White;
			this.CheckBox.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.CheckBox.Location = new System.Drawing.Point(141, 87);
			this.CheckBox.Name = "CheckBox";
			this.CheckBox.Size = new System.Drawing.Size(101, 32);
			this.CheckBox.TabIndex = 25;
			this.CheckBox.Text = "Stretch";
			this.CheckBox.Value = false;
			this.comboBoxImageSize.BackColor = System.Drawing.Color.Silver;
			this.comboBoxImageSize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.comboBoxImageSize.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBoxImageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxImageSize.Font = new System.Drawing.Font("Segoe UI", 9f);
			this.comboBoxImageSize.ForeColor = System.Drawing.SystemColors.ControlText;
			this.comboBoxImageSize.FormattingEnabled = true;
			this.comboBoxImageSize.ItemHeight = 26;
			this.comboBoxImageSize.Location = new System.Drawing.Point(12, 208);
			this.comboBoxImageSize.Name = "comboBoxImageSize";
			this.comboBoxImageSize.Size = new System.Drawing.Size(281, 32);
			this.comboBoxImageSize.TabIndex = 27;
			this.Label5.AutoSize = true;
			this.Label5.BackColor = System.Drawing.Color.White;
			this.Label5.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)238);
			this.Label5.Location = new System.Drawing.Point(12, 190);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(132, 15);
			this.Label5.TabIndex = 26;
			this.Label5.Text = "Image size";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(305, 340);
			base.Controls.Add(this.comboBoxImageSize);
			base.Controls.Add(this.Label5);
			base.Controls.Add(this.CheckBox);
			base.Controls.Add(this.BtnSettings);
			base.Controls.Add(this.VideoCollapseButton);
			base.Controls.Add(this.PropertiesButton);
			base.Controls.Add(this.Resolution);
			base.Controls.Add(this.CaptureImageButton);
			base.Controls.Add(this.Label2);
			base.Controls.Add(this.Label1);
			base.Controls.Add(this.CbCameras);
			base.Controls.Add(this.StopButton);
			base.Controls.Add(this.CameraButton);
			this.Name = "VideoExamDialog";
			this.Text = "VideoExamDialog";
			this.Load += new System.EventHandler(VideoExamDialog_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(VideoExamDialog_Paint);
			this.Shown += new System.EventHandler(VideoExamDialog_Shown);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
