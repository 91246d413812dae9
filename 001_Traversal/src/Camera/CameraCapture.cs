/*
 * Wraps a DxCameraControl to give camera listing, preview control and still-photo capture through
 * IImageSource. The device and media type lists come straight from the control. ApplySettings
 * starts the preview, and it runs until StopCapture. TakePhoto only asks the control for a photo.
 * The bytes come back later through the control's PhotoCaptured event to OnPhotoBytes, which
 * decodes them and raises OnStillImageCaptured. Each event keeps its handlers in its own
 * EventHandlerList, under a static key object created in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MivaToNS;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using TwCameraLib;

namespace Camera
{

	internal class CameraCapture : IImageSource
	{
		/// <summary>
		/// Identity key for the image-received delegate inside imageReceivedHandlers. Only its
		/// reference matters, and it is assigned once in the static constructor.
		/// </summary>
		private static readonly object ImageReceivedKey;

		private EventHandlerList imageReceivedHandlers;

		private static readonly object StillImageCapturedKey;

		private EventHandlerList stillImageCapturedHandlers;

		private DxCameraControl cameraControl;

		public event EventHandler<ImageEventArgs> OnStillImageCaptured
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				stillImageCapturedHandlers.AddHandler(StillImageCapturedKey, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				stillImageCapturedHandlers.RemoveHandler(StillImageCapturedKey, value);
			}
		}

		public event EventHandler<ImageEventArgs> OnImageReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				imageReceivedHandlers.AddHandler(ImageReceivedKey, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				imageReceivedHandlers.RemoveHandler(ImageReceivedKey, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string[] GetDevices()
		{
			// Returns a snapshot array, so later changes to the control's list do not show up in
			// it.
			return cameraControl.GetAvailableCameras().ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string[] GetSources(string strId)
		{
			return cameraControl.GetMediaTypeList(strId).ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string[] GetFormats(string strMediaType)
		{
			return new string[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenDevice()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplySettings(string strId, string strMediaType, string strResolution)
		{
			// Converts the media type name into its position in the list the control reports for
			// strId. With the list ["A","B","C"] and "B", index becomes 1.
			List<string> mediaTypes = cameraControl.GetMediaTypeList(strId);
			// Starting at 0 means that when no entry equals strMediaType exactly, the first media
			// type is used.
			int index = 0;
			for (int i = 0; i < mediaTypes.Count; i++)
			{
				if (mediaTypes[i].Equals(strMediaType))
				{
					index = i;
					break;
				}
			}
			cameraControl.StartPreview(strId, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartCapture()
		{
			// ApplySettings has already started the preview in the chosen media type.
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopCapture()
		{
			cameraControl.StopPreview();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void TakePhoto()
		{
			// Returns without a photo. The image arrives later as an OnStillImageCaptured event.
			cameraControl.TakePhotoAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseImageReceived(ImageEventArgs args)
		{
			// The list returns the combined delegate stored under the key, or null when nobody has
			// subscribed. The null check skips the call in that case.
			EventHandler<ImageEventArgs> eventHandler = (EventHandler<ImageEventArgs>)imageReceivedHandlers[ImageReceivedKey];
			if (eventHandler != null)
			{
				// Handlers receive null as the sender, not this instance.
				eventHandler(null, args);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseStillImageCaptured(ImageEventArgs args)
		{
			EventHandler<ImageEventArgs> eventHandler = (EventHandler<ImageEventArgs>)stillImageCapturedHandlers[StillImageCapturedKey];
			if (eventHandler != null)
			{
				eventHandler(null, args);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPhotoBytes(byte[] bytes)
		{
			// The photo bytes are decoded into an Image. The stream stays open, as the Image reads
			// from it for as long as it lives.
			MemoryStream stream = new MemoryStream(bytes);
			ImageEventArgs args = new ImageEventArgs(Image.FromStream(stream));
			RaiseStillImageCaptured(args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CameraCapture(DxCameraControl control)
		{
			imageReceivedHandlers = new EventHandlerList();
			stillImageCapturedHandlers = new EventHandlerList();
			cameraControl = control;
			// Subscribing here routes every photo the control captures through this instance's
			// OnStillImageCaptured event.
			cameraControl.PhotoCaptured += OnPhotoBytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static CameraCapture()
		{
			ImageReceivedKey = new object();
			StillImageCapturedKey = new object();
		}
	}
}
