using System;
using System.Security.Cryptography;
using BelreTo.Utils;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.IO;
using BelreTo.Data;
using BelreTo.Properties;
using BelreTo.Interface;
namespace BelreTo.Controls
{
	/// <summary>
	/// A fancy scrolling zoomable image list that allows multiple selects.
	/// </summary>
	public class TwImageListView : TwPanel
	{
		#region Constants
		/// <summary>
		/// The amount of pixels between each tile.
		/// </summary>
		private const int space = 10;
		
		/// <summary>
		/// Any offset in the positioning of the tiles.
		/// </summary>
		private const int offset = 2;
		
		/// <summary>
		/// The vertical space kept free around the thumbnails.
		/// </summary>
		private const int buttonSpace = 6;
		
		/// <summary>
		/// The default size of the thumbnail.
		/// </summary>
		private readonly Size DefaultTileSize = new Size(128, 128);
		
		/// <summary>
		/// The scroolbar that allows the control to be scrolled left or right.
		/// </summary>
		private ScrollBar scrollBar;
		
		/// <summary>
		/// The prefix each tile's naem is given.
		/// </summary>
		private const string tilePrefix					= "imageControl_";
		#endregion
		
		#region Private members
		
		/// <summary>
		/// The current Style.
		/// </summary>
		private BelreTo.Styles.ITwStyle style;
		
		/// <summary>
		/// The items that are currently selected
		/// </summary>
		private List<int>	selectedItems;
		
		/// <summary>
		/// The nth item that was clicked on last, the anchor of a range selection.
		/// </summary>
		private int currentTile								= -1;
		
		/// <summary>
		/// The nth item at the other end of a range selection.
		/// </summary>
		private int lastTile								= -1;
		
		/// <summary>
		/// The tile queue that emulates a circular queue of ImageControls.
		/// </summary>
		private Queue<ImageControl>	imageTiles;
		
		/// <summary>
		/// The list of items associated with each tile, if any.
		/// </summary>
		private Dictionary<int, object> historyList;

		/// <summary>
		/// The List of items displayed in the queue. For reordering.
		/// </summary>
		private List<StorageItem> items						= new List<StorageItem>();
		
		/// <summary>
		/// The number of items that have been added.
		/// </summary>
		private int itemIndex;
		
		/// <summary>
		/// The current reference to the document manager.
		/// </summary>
		public IDocumentManager DocumentManager;
		
		/// <summary>
		/// The key of the item double click handlers.
		/// </summary>
		private static readonly object itemDoubleClickEventType = new object();
		
		/// <summary>
		/// The item double click handlers.
		/// </summary>
		protected EventHandlerList listEventDelegates;
		
		/// <summary>
		/// The key of the item edit handlers.
		/// </summary>
		private static readonly object itemEditEventType = new object();
		
		/// <summary>
		/// The item edit handlers.
		/// </summary>
		protected EventHandlerList itemEditEventDelegates;
		
		/// <summary>
		/// The key of the item count changed handlers.
		/// </summary>
		private static readonly object itemCountChangeEventType = new object();
		
		/// <summary>
		/// The item count changed handlers.
		/// </summary>
		protected EventHandlerList itemCountChangeEventDelegates;
		
		/// <summary>
		/// The key of the selection changed handlers.
		/// </summary>
		private static readonly object itemSelectedChangeEventType = new object();
		
		/// <summary>
		/// The selection changed handlers.
		/// </summary>
		protected EventHandlerList itemSelectedChangeEventDelegates;
		
		/// <summary>
		/// The sub item context menu associated with each tile. Used for single tile context menus.
		/// </summary>
		private ContextMenu subItemContextMenu;

		/// <summary>
		/// The sub item context menu associated with each tile. Used for multiple tiles selected context menus.
		/// </summary>
		private ContextMenu subItemMultiContextMenu;
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets the list of StorageItems that the control currently manages.
		/// </summary>
		/// <value>
		/// A list of items that are currently managed by the ImageControlView.
		/// </value>
		[Description("")]
		[Category("Data")]
		public List<StorageItem> Items
		{
			get		{ return items; }
			private set	{}
		}
		
		/// <summary>
		/// Gets a list of StorageItems that are currently selected.
		/// </summary>
		/// <value>
		/// A list of items that are currently selected.
		/// </value>
		[Description("")]
		[Category("Data")]
		public List<StorageItem> SelectedItems
		{
			get		{ return GetSelectedItems(); }
			private set	{}
		}

		/// <summary>
		/// Gets or sets the sub item context menu.
		/// </summary>
		/// <value>
		/// The context menu that belongs to exactly 1 selected item.
		/// </value>
		public ContextMenu SubItemContextMenu
		{
			get { return subItemContextMenu; }
			set { subItemContextMenu = value; }
		}
		
		
		/// <summary>
		/// Gets or sets the sub item multi context menu.
		/// </summary>
		/// <value>
		/// The context menu that belongs to at least 2 selected items.
		/// </value>
		public ContextMenu SubItemMultiContextMenu
		{
			get { return subItemMultiContextMenu; }
			set { subItemMultiContextMenu = value; }
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Gets the StorageItems that the control currently has selected.
		/// </summary>
		/// <returns>A list of currently selected items.</returns>
		private List<StorageItem> GetSelectedItems()
		{
			List<StorageItem> itemList = new List<StorageItem>();
			// Items come back in selection order, not display order.
			foreach(int selectedItem in selectedItems)
			{
				itemList.Add(this.items[selectedItem]);
			}
			
			return itemList;
		}
		
        /// <summary>
        /// Gets the size of the thumbnails displayed in the image control
        /// </summary>
        ///
        /// <value>
        /// The size for both the thumbanail's width and height.
        /// </value>
        private Size TileSize { get { return new Size( ( this.Height - 20 - buttonSpace) * 4 / 3, ( this.Height - 20 - buttonSpace)); } set { } }
		
		/// <summary>
		/// Fires when someone selects the Edit ContextMenu from the ImageControl.
		/// </summary>
		public event EventHandler<TwImageEventArgs> OnItemEditClick
		{
			add		{ itemEditEventDelegates.AddHandler(itemEditEventType, value); }
			remove	{ itemEditEventDelegates.RemoveHandler(itemEditEventType, value); }
		}
		
		/// <summary>
		/// Fires when someone selects the View ContextMenu from the ImageControl, which also fires when someone double clicks on the control.
		/// </summary>
		public event EventHandler<TwImageEventArgs> OnItemDoubleClick
		{
			add		{ listEventDelegates.AddHandler(itemDoubleClickEventType, value); }
			remove	{ listEventDelegates.RemoveHandler(itemDoubleClickEventType, value); }
		}
		
		
		/// <summary>
        /// Occurs when the item count changes 
		/// ( meaning when you add or subtract from the list ).
        /// </summary>		
		public event EventHandler OnItemCountChanged
		{
			add		{ itemCountChangeEventDelegates.AddHandler(itemCountChangeEventType, value); }
			remove	{ itemCountChangeEventDelegates.RemoveHandler(itemCountChangeEventType, value); }
		}

		
		/// <summary>
        /// Occurs when the selected item changes.
        /// </summary>		
		public event EventHandler OnItemSelectedChanged
		{
			add		{ itemSelectedChangeEventDelegates.AddHandler(itemSelectedChangeEventType, value); }
			remove	{ itemSelectedChangeEventDelegates.RemoveHandler(itemSelectedChangeEventType, value); }
		}
		
		/// <summary>
		/// Core styled edit text box style methods to improve quality of performance
		/// of the control. 
		/// </summary>
		protected override CreateParams CreateParams 
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// WS_EX_COMPOSITED makes Windows paint the control and its children
				// double-buffered bottom-up, which reduces flicker while tiles move during
				// scrolling.
				cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED
				return cp;
			}
		}

		#endregion

		#region Event Handler Methods
        /// <summary>
        /// Raises the System.Windows.Forms.Control.MouseEnter event.
        /// Focus the control on mouse enter
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // Focus is taken on mouse enter so the control receives mouse wheel messages without a
            // click first.
            this.Focus();
            
            base.OnMouseEnter(e);
        }
        
        /// <summary>
        /// Forwards a turn of the scroll wheel to the scroll bar handling.
        /// </summary>
        /// <param name="sender">The item that sent the event.</param>
        /// <param name="e">Event data for the mouse event.</param>
        private void imageMouseWheel(object sender, MouseEventArgs e)
        {
        	barMouseWheel(sender, e);
        }
        
        /// <summary>
        /// Gets the custom data object for the given image id.
        /// </summary>
        /// <param name="imageId">The image id.</param>
        /// <returns>The data object belonging to the image, null if they don't exists.</returns>
        public object GetImageCustomData(int imageId)
        {
        	if (historyList.ContainsKey(imageId))
        		return historyList[imageId];
        	
        	return null;
        }
        
        /// <summary>
        /// Gets the ID of an ImageControl given the controlName.
        /// </summary>
        /// <param name="controlName">The ImageControl's name.</param>
        /// <returns>The ID of the control, -1 if the control's name is invalid.</returns>
        public int GetImageId(string controlName)
        {
        	if (this.Controls.ContainsKey(controlName))
        		return ((ImageControl)this.Controls[controlName]).Id;
        	
        	return -1;
        }
        
        /// <summary>
        /// Loads the full image of an item from the document store or from its file.
        /// </summary>
        /// <param name="imageId">The id of the item.</param>
        /// <returns>The image, null if it can't be found.</returns>
        public Image GetImageFromSource(int imageId)
        {
        	// A stored key takes precedence over the file path; the returned image is new and
        	// owned by the caller.
        	if (!string.IsNullOrEmpty(items[imageId].StorageKey))
        		return (Bitmap)Image.FromStream(new MemoryStream(DocumentManager.GetObject(items[imageId].StorageKey)));
        	
        	if (File.Exists(items[imageId].FilePath))
        		return Image.FromFile(items[imageId].FilePath);
        	
        	return null;
        }
		
		public TwImageListView()
		{
			style							= new BelreTo.Styles.TwDefaultStyle();
			selectedItems					= new List<int>();
			imageTiles						= new Queue<ImageControl>();
			historyList						= new Dictionary<int, object>();
			listEventDelegates				= new EventHandlerList();
			itemEditEventDelegates			= new EventHandlerList();
			itemCountChangeEventDelegates	= new EventHandlerList();
			itemSelectedChangeEventDelegates = new EventHandlerList();

			scrollBar						= new HScrollBar();
			scrollBar.Scroll				+= scrollBarScroll;
			scrollBar.MouseWheel			+= barMouseWheel;
			MouseWheel						+= imageMouseWheel;
			Controls.Add(scrollBar);
			InitComponent();
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitComponent()
		{
			this.SuspendLayout();
			
			this.AutoScroll	= true;
			this.Size		= new System.Drawing.Size(42, 31);
			this.Name		= "ImageView";
			
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Adds an image given its file path.
		/// </summary>
		/// <param name="fileFullPath">The full path of the image file.</param>
		public void AddImage(string fileFullPath)
		{
			AddImageFile(fileFullPath);
		}
		
		/// <summary>
		/// Loads an image file, stores it under its path and adds it to the list.
		/// </summary>
		/// <param name="filePath">The full path of the image file.</param>
		private void AddImageFile(string filePath)
		{
			try
			{
				Bitmap image = (Bitmap)Image.FromFile(filePath);
				// The full image is stored under its file path as key, so adding the same file
				// twice reuses one key.
				DocumentManager.SetObject(filePath, TwUtil.ImageToByte(image));
				
				StorageItem item = new StorageItem(DocumentManager, filePath,
				                                   TwUtil.ResizeBitmap(image, DefaultTileSize.Width, DefaultTileSize.Height, true, PixelFormat.Format32bppArgb),
				                                   filePath);
				items.Add(item);
				// The source bitmap is disposed after the thumbnail is made, which releases the
				// lock Image.FromFile holds on the file.
				image.Dispose();
				
				UpdateImageControls();
				this.Invalidate(false);
				ItemCountChanged();
			}
			catch (Exception ex)
			{
				Console.WriteLine("Unable to load image: " + ex.Message);
			}
			
			// The counter is raised even when loading fails.
			itemIndex++;
			GC.Collect();
		}
		
		/// <summary>
		/// Adds an image and creates its thumbnail.
		/// </summary>
		/// <param name="image">The image to add.</param>
		public void AddImage(Image image)
		{
			AddImage(image, TwUtil.ResizeBitmap((Bitmap)image, DefaultTileSize.Width, DefaultTileSize.Height, true, PixelFormat.Format32bppArgb));
		}
		
		/// <summary>
		/// Adds an image with the given thumbnail.
		/// </summary>
		/// <param name="image">The image to add.</param>
		/// <param name="thumbnailImage">The thumbnail of the image, created when null.</param>
		public void AddImage(Image image, Image thumbnailImage)
		{
			if (thumbnailImage == null)
				thumbnailImage = TwUtil.ResizeBitmap((Bitmap)image, DefaultTileSize.Width, DefaultTileSize.Height, true, PixelFormat.Format32bppArgb);
			
			string storageKey = Guid.NewGuid().ToString();
			DocumentManager.SetObject(storageKey, TwUtil.ImageToByte(image));
			
			StorageItem item = new StorageItem(DocumentManager, storageKey, thumbnailImage);
			items.Add(item);
			itemIndex++;
			
			ItemCountChanged();
			UpdateImageControls();
		}
		
		/// <summary>
		/// Adds an image described by an image info, extracting PDF pages when needed.
		/// </summary>
		/// <param name="imageInfo">The description of the image.</param>
		public void AddImage(IImageInfo imageInfo)
		{
			StorageItem item = null;
			string storageKey = imageInfo.StorageKey;
			
			// A PDF page without a key gets one built from the file path and page number, and the
			// page is extracted into the store under that key.
			if (string.IsNullOrEmpty(storageKey) && imageInfo is PdfImageInfo)
			{
				PdfImageInfo pdfInfo = (PdfImageInfo)imageInfo;
				storageKey = pdfInfo.FilePath + "_page" + pdfInfo.PageNum;
				DocumentManager.ExtractPage(pdfInfo.FilePath, pdfInfo.PageNum, pdfInfo.PDFResolution);
			}
			else if (storageKey != null)
			{
				imageInfo.DocumentManager.AddObjectRef(storageKey);
			}
			else
			{
				return;
			}
			
			// The thumbnail is requested at the current tile size, unlike the other add methods,
			// which use the fixed 128 by 128 default.
			MemoryStream thumbnailStream = new MemoryStream(imageInfo.DocumentManager.GetThumbnail(storageKey, TileSize.Width, TileSize.Height));
			item = new StorageItem(DocumentManager, storageKey, (Bitmap)Image.FromStream(thumbnailStream));
			items.Add(item);
			itemIndex++;
			
			ItemCountChanged();
			UpdateImageControls();
		}
		
		/// <summary>
		/// Adds an image that is already stored under the given key.
		/// </summary>
		/// <param name="storageKey">The key of the stored image.</param>
		/// <param name="thumbnailImage">The thumbnail of the image.</param>
		public void AddImage(string storageKey, Image thumbnailImage)
		{
			StorageItem item = new StorageItem(DocumentManager, storageKey, thumbnailImage);
			items.Add(item);
			itemIndex++;
			
			ItemCountChanged();
			UpdateImageControls();
		}
		
		/// <summary>
		/// Replaces the image of an item and redraws the control.
		/// </summary>
		/// <param name="imageId">The id of the item.</param>
		/// <param name="image">The new image.</param>
		public void SetImage(int imageId, Image image)
		{
			SetImage(imageId, image, true);
		}
		
		/// <summary>
		/// Replaces the image of an item.
		/// </summary>
		/// <param name="imageId">The id of the item.</param>
		/// <param name="image">The new image.</param>
		/// <param name="redraw">Whether the tiles are updated afterwards.</param>
		public void SetImage(int imageId, Image image, bool redraw)
		{
			// The old stored object is deleted and the new image stored under a fresh key, so the
			// item's key changes.
			if (!string.IsNullOrEmpty(items[imageId].StorageKey))
				DocumentManager.DeleteObject(items[imageId].StorageKey);
			
			string storageKey = Guid.NewGuid().ToString();
			DocumentManager.SetObject(storageKey, TwUtil.ImageToByte(image));
			
			// The item is replaced, so a file path the old item held is not kept.
			items[imageId] = new StorageItem(DocumentManager, storageKey,
			                                 TwUtil.ResizeBitmap((Bitmap)image, DefaultTileSize.Width, DefaultTileSize.Height, true, PixelFormat.Format32bppArgb));
			
			if (redraw)
				UpdateImageControls();
		}
		
		/// <summary>
		/// Raises the System.Windows.Forms.Control.Paint event.
		/// </summary>
		/// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The selection frames are drawn before base painting around each visible tile's
			// bounds, one pixel outside and three pixels wide.
			DrawSelection(e);
			base.OnPaint(e);
		}
		
		/// <summary>
		/// Draws a frame around each selected tile.
		/// </summary>
		/// <param name="e">The paint event data.</param>
		private void DrawSelection(PaintEventArgs e)
		{
			Graphics graphics	= e.Graphics;
			Brush brush			= new SolidBrush(style.GetControlHighlightColor());
			Pen pen				= new Pen(brush, 3f);
			
			// Only selected items whose tile is currently on screen get a frame; selected items
			// scrolled out of view draw nothing.
			foreach (int selectedItem in selectedItems)
			{
				foreach (ImageControl tile in imageTiles)
				{
					if (tile.Id != selectedItem)
						continue;
					
					graphics.DrawRectangle(pen, tile.Location.X - 1, tile.Location.Y - 1, tile.Width + 1, tile.Height + 1);
				}
			}
			
			pen.Dispose();
			brush.Dispose();
		}

		/// <summary>
		/// Raises the System.EventArgs event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			// The scrollbar is sized first because SetupImageControls ends with
			// UpdateImageControls, which reads the scrollbar.
			this.SetupScrollbar();
			this.SetupImageControls();
			
			base.OnResize (e);
		}
		
		/// <summary>
		/// Setups up the horizontal scrollbar of the control.
		/// </summary>
		private void SetupScrollbar()
		{
			
			this.scrollBar.Width		= this.Width;
			this.scrollBar.LargeChange	= TileSize.Width;
			this.scrollBar.SmallChange	= TileSize.Width / 2;
			this.scrollBar.Location		= new Point(0, this.Height - scrollBar.Height);
		}
		
		/// <summary>
		/// Action to be performed when the scroll wheel is turned on the scroll bar.
		/// </summary>
		/// <param name="sender">The item that sent the event.</param>
		/// <param name="e">Event data for the mouse event.</param>
		private void barMouseWheel(object sender, MouseEventArgs e)
		{
			int	newValue = 0;

			if(e.Delta > 0)	// Up
			{
				// Each wheel step moves a whole tile width, which SetupScrollbar sets as
				// LargeChange.
				newValue = this.scrollBar.Value - this.scrollBar.LargeChange;
				if(newValue >= 0)
				{
					this.scrollBar.Value	= newValue;
				}
				else	// Reset latch to 0
				{
					this.scrollBar.Value	= 0;
				}
			}
			else
			{
				newValue		= this.scrollBar.Value + this.scrollBar.LargeChange;
				// Scrolling down stops at Maximum minus LargeChange, the furthest value a user can
				// reach by dragging, and never below zero.
				if(newValue >= this.scrollBar.Maximum)
				{
					newValue				= this.scrollBar.Maximum - this.scrollBar.LargeChange;
					this.scrollBar.Value	= System.Math.Max(0, newValue);
				}
				else
				{
					this.scrollBar.Value	= newValue;
				}
			}
			
			this.UpdateImageControls();
			this.Refresh();
		}
		
		/// <summary>
		/// Method that fires when the scrollbar is manipulated.
		/// </summary>
		/// <param name="sender">The item that sent the event.</param>
		/// <param name="e">Event data for the scroll.</param>
		private void scrollBarScroll(object sender, ScrollEventArgs e)
		{
			UpdateImageControls(e.NewValue);
			this.Refresh();
		}

		/// <summary>
		/// This updates the image controls when the size of the ImageControl changes
		/// </summary>
		private void SetupImageControls()
		{
			this.SuspendLayout();
			
			// One tile is created per slot that is at least partly visible, rounding up. Tiles are
			// only ever added here, never removed, so shrinking the control leaves the extra tiles
			// in the queue.
			for(int i = 0; i < Math.Ceiling((decimal)this.Width / TileSize.Width); i++)
			{
				if(this.Controls.ContainsKey(tilePrefix + i))
				{
					UpdateTileContent(i);
				}
				else
				{
					SetupTilePanel(i);
				}
			}
			
			UpdateImageControls();
			
			this.ResumeLayout();
		}
		
		/// <summary>
		/// Updates the image controls's given the scroll bar value.
		/// </summary>
		public void UpdateImageControls()
		{
			UpdateImageControls(this.scrollBar.Value);
		}
		
		/// <summary>
		/// Updates the image controls given a scroll bar value.
		/// </summary>
		/// <param name="scrollBarValue">The scroll bar value to use for the scroll offset.</param>
		public void UpdateImageControls(int scrollBarValue)
		{
			Queue<ImageControl>	newImageTiles	= new Queue<ImageControl>();
			ImageControl		wrappedTile		= null;
			int					tilesAmount		= 0;

			//  maxTile is the minimum number of tiles it takes to fill the view
			double	maxTile	= Math.Floor((double)this.Width / (TileSize.Width + space));
			
			// The number of images that don't fit into the view.
			int		hiddenTiles	= items.Count - (int)maxTile;
			
			// We do this so we can calculate the furthest image from the right of the tool.
			double	maxTilePosition	=
						(hiddenTiles * TileSize.Width + hiddenTiles * space) +
						TileSize.Width;

			// Setup the scrollbar appropriately.
			if(maxTilePosition > this.scrollBar.Minimum)
			{
				this.scrollBar.Maximum = (int)maxTilePosition;
			}

			// This checks to see if there actually is enough images to fill the view.
			scrollBar.Visible = items.Count > maxTile;
			
			// When every item fits the offset is forced back to zero, so that the items are drawn
			// from the left and the next add starts there.
			if(items.Count <= maxTile)
			{
				scrollBar.Value = 0;
				scrollBarValue = 0;
			}

			// minTile is the index of the image there we are starting
			// minTilePosition is how much padding we need to move all the images
			// by to account for partial ( rather than full ) offset images.
			int	minTile				= (int)((double)scrollBarValue / (TileSize.Width + space)),
				minTilePosition		= scrollBarValue - minTile * (TileSize.Width + space);

			foreach(ImageControl imageControl in imageTiles)
			{
				// We do the math to figure out the position of the tile.
				int imageXPosition = offset + tilesAmount * TileSize.Width + tilesAmount * space - minTilePosition;
				
				// When the scroll value lands exactly on a tile boundary past the first item, the
				// front tile of the queue is parked one slot beyond the last and re-enqueued at
				// the back after the loop, so the queue order keeps matching left-to-right screen
				// order.
				if(minTilePosition == 0 && minTile > 0 && tilesAmount == 0 && wrappedTile == null)
				{
					// The first tile is moved behind the last one.
					imageXPosition	= offset + imageTiles.Count * TileSize.Width + imageTiles.Count * space - minTilePosition;
					wrappedTile		= imageControl;
					// The wrapped tile takes no item index, so the count is stepped back to keep
					// the following tiles starting at minTile.
					tilesAmount--;
				}
				else
				{
					// The index of the image we are drawing is the tilesAmount
					// ( the number of tiles we've drawn so far )
					// plus the index of the where we are starting.
					int imageIndex = minTile + tilesAmount;
					
					// If there are more Images to draw
					if(imageIndex < items.Count)
					{
						// We update the ImageControl with the appropriate id
						// and image.
						imageControl.Id					= imageIndex;
						imageControl.BackgroundImage	= items[imageIndex].GetThumbnailImage();
						imageControl.Visible			= true;
					}
					else
					{
						// We set the tile to no longer display an image.
						imageControl.Id					= -1;
						imageControl.BackgroundImage	= null;
						imageControl.Visible			= false;
					}
					
					// The tile is looked up by its name, which holds the slot it was created for,
					// not by its place in the queue; the two can differ after a wrap.
					UpdateTileContent(tilesAmount);
					imageControl.Invalidate(false);
					newImageTiles.Enqueue(imageControl);
				}
				
				// We update the location of the image control to draw it in the correct position.
				imageControl.Location = new Point(imageXPosition, 4);
				
				tilesAmount++;
			}
			
			if(wrappedTile != null)
			{
				newImageTiles.Enqueue(wrappedTile);
			}
			
			imageTiles = newImageTiles;
		}
		
		/// <summary>
		/// Scrolls the control at its maximum right side.
		/// </summary>
		public void ScrollToEnd()
		{
			// This can only happen only if the width of the view is greater than the size of the images.
			if(this.scrollBar.Maximum - this.scrollBar.LargeChange > 0)
			{
				this.scrollBar.Value = this.scrollBar.Maximum - this.scrollBar.LargeChange;
				UpdateImageControls(this.scrollBar.Value);
				this.Refresh();
			}
		}
		
		/// <summary>
		/// Creates a new ImageControl with its buttons and adds it to the view.
		/// </summary>
		/// <param name="tile">The position of the tile.</param>
		private void SetupTilePanel(int tile)
		{
			System.Drawing.Size calcSize = new Size(TileSize.Width/4, TwUtil.GetDPIScaledValue(20));
			
			TwPanel	editPanel = default(TwPanel),
					deletePanel = default(TwPanel),
					rotateRight = default(TwPanel),
					rotateLeft = default(TwPanel);
					
			ImageControl imageControl = new ImageControl();
			
			imageControl.Visible				= false;
			imageControl.Name					= tilePrefix + tile;
			imageControl.Size 					= new Size(TileSize.Width, TileSize.Height);
			// Example: slot 2 lands at 2 * 128 + 2 * 10 + 2 = 278 pixels; Math.Max keeps slot 0 at
			// offset.
			imageControl.Location				= new Point(tile * TileSize.Width +
			                                              		Math.Max(tile * space + offset,
			                                              		         offset), 4);
			imageControl.BackColor				= Color.White;
			imageControl.BackgroundImageLayout  = ImageLayout.Zoom;
			
			imageControl.DoubleClick			+= onPreviewClick;
			imageControl.Click					+= new EventHandler(OnTileClick);
			
			rotateLeft			= new TwPanel();
			
			rotateLeft.Name							= "TileRotateLeft";
			rotateLeft.Size							= calcSize;
			rotateLeft.BackgroundImageLayout		= ImageLayout.Stretch;
			rotateLeft.BackgroundImage				= TALBEVANResources.importMenuArrowLeft;
			rotateLeft.Location						= new Point(0, imageControl.Height - rotateLeft.Height);
			
			rotateLeft.Click					+= this.OnTileButtonClick;
			rotateLeft.MouseEnter				+= this.onTileOver;
			rotateLeft.MouseLeave				+= this.onTileOut;
			
			rotateRight			= new TwPanel();
			rotateRight.Name						= "TileRotateRight";
			rotateRight.Size						= calcSize;
			rotateRight.BackgroundImageLayout		= ImageLayout.Stretch;
			rotateRight.BackgroundImage				= TALBEVANResources.importMenuArrowRight;
			rotateRight.Location					= new Point(rotateRight.Width, imageControl.Height - rotateRight.Height);
			
			rotateRight.Click					+= this.OnTileButtonClick;
			rotateRight.MouseEnter				+= this.onTileOver;
			rotateRight.MouseLeave				+= this.onTileOut;
			
			editPanel			= new TwPanel();
			editPanel.Name							= "TileEdit";
			editPanel.Size							= calcSize;
			editPanel.BackgroundImageLayout			= ImageLayout.Stretch;
			editPanel.BackgroundImage				= TALBEVANResources.importMenuEdit;
			editPanel.Location						= new Point(rotateRight.Width * 2, imageControl.Height - editPanel.Height);
			
			editPanel.Click						+= this.OnTileButtonClick;
			editPanel.MouseEnter				+= this.onTileOver;
			editPanel.MouseLeave				+= this.onTileOut;
			
			deletePanel			= new TwPanel();
			deletePanel.Name						= "TileDelete";
			deletePanel.Size						= calcSize;
			deletePanel.BackgroundImageLayout		= ImageLayout.Stretch;
			deletePanel.BackgroundImage				= TALBEVANResources.importMenuTrash;
			deletePanel.Location					= new Point(deletePanel.Width * 3, imageControl.Height - deletePanel.Height);
			
			deletePanel.Click					+= this.OnTileButtonClick;
			deletePanel.MouseEnter				+= this.onTileOver;
			deletePanel.MouseLeave				+= this.onTileOut;
			
			imageControl.Controls.Add(rotateLeft);
			imageControl.Controls.Add(rotateRight);
			imageControl.Controls.Add(editPanel);
			imageControl.Controls.Add(deletePanel);
			
			this.Controls.Add(imageControl);
			imageTiles.Enqueue(imageControl);
		}

		/// <summary>
		/// Removes the custom data associated with an ImageControl
		/// </summary>
		/// <param name="imageId">The id of the ImageControl to remove the custom data from.</param>
		public void RemoveImageCustomData(int imageId)
		{
			if(historyList.ContainsKey(imageId))
				historyList.Remove(imageId);
		}
		
		/// <summary>
		/// Sets/Resets the custom data of an ImageControl.
		/// </summary>
		/// <param name="imageId">The id of the image control to set the custom data to.</param>
		/// <param name="history">The data to set the image's custom data to.</param>
		public void AddImageCustomData(int imageId, object history)
		{
			// An existing entry is removed first so Add does not throw on a duplicate key.
			RemoveImageCustomData(imageId);
			historyList.Add(imageId, history);
		}
		
		/// <summary>
		/// Resizes a given ImageControl and lays out its buttons.
		/// </summary>
		/// <param name="tile">The position of the ImageControl.</param>
		private void UpdateTileContent(int tile)
		{
			Size		buttonSize		= new Size(TileSize.Width / 4, TwUtil.GetDPIScaledValue(20));
			TwPanel		imageControl	= (TwPanel)this.Controls[tilePrefix + tile];
			
			imageControl.Size = new Size(TileSize.Width, TileSize.Height);
			
			int buttonIndex = 0;
			foreach(TwPanel button in imageControl.Controls)
			{
				button.Size		= buttonSize;
				// Buttons are laid out left to right in the order they were added: rotate left,
				// rotate right, edit, delete; each is a quarter of the tile width.
				button.Location	= new Point(button.Width * buttonIndex, imageControl.Height - button.Size.Height);
				buttonIndex++;
			}
		}

		/// <summary>
		/// Item has been selected/deselected.
		/// </summary>
		private void ItemSelectedChanged()
		{			
			EventHandler eventHandler = (EventHandler)itemSelectedChangeEventDelegates[itemSelectedChangeEventType];
			if (eventHandler != null)
				eventHandler(this, new EventArgs());
		}
		
		/// <summary>
		/// Raises the System.Windows.Forms.Control.Click event.
		/// Used to deselect all selected items.
		/// </summary>		
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected override void OnClick(EventArgs e)
		{			
			base.OnClick(e);
			
			// clear the selected images.
			selectedItems.Clear();
			
			this.Invalidate(false);
			
			ItemSelectedChanged();
		}
		
		/// <summary>
		/// Function to execute when an ImageControl is double clicked on.
		/// </summary>
		/// <param name="sender">The ImageControl.</param>
		/// <param name="e">The event that executed the method.</param>
		private void onPreviewClick(object sender, EventArgs e)
		{
			OnTileSelect(sender, e);
			RaiseItemDoubleClick(sender, e);
		}
		
		/// <summary>
		/// Updates the selection after a tile was clicked, taking the Control and Shift keys into account.
		/// </summary>
		/// <param name="sender">The ImageControl that was clicked.</param>
		/// <param name="e">The mouse event data.</param>
		private void OnTileSelect(object sender, EventArgs e)
		{
			// The Click and DoubleClick events of a tile carry MouseEventArgs; other event
			// arguments fail this cast.
			MouseEventArgs	mouseEvent	= (MouseEventArgs)e;
			int				tileId		= ((ImageControl)sender).Id;
			
			if(mouseEvent.Button == MouseButtons.Left)
			{
				// The modifiers are compared for equality, so Ctrl+Shift or other combinations
				// fall through to a plain single select.
				if(ModifierKeys == Keys.Control)
				{
					currentTile	= tileId;
					lastTile	= -1;
					
					if(selectedItems.Contains(tileId))
						selectedItems.Remove(tileId);
					else
						selectedItems.Add(tileId);
				}
				else if(ModifierKeys == Keys.Shift)
				{
					// The first Shift click with no anchor only sets the anchor; a range is built
					// once both ends are known.
					if(currentTile > -1)
						lastTile	= tileId;
					else
						currentTile	= tileId;
					
					if(currentTile > -1 && lastTile > -1)
					{
						selectedItems.Clear();
						
						// The ends are swapped so the loop always runs upward; afterwards
						// currentTile holds the lower end, not the original anchor.
						if(currentTile > lastTile)
						{
							int swap	= lastTile;
							lastTile	= currentTile;
							currentTile	= swap;
						}
						
						for(int i = currentTile; i <= lastTile; i++)
						{
							selectedItems.Add(i);
						}
					}
				}
				else
				{
					currentTile	= tileId;
					lastTile	= -1;
					selectedItems.Clear();
					selectedItems.Add(tileId);
				}
				
				this.Invalidate(false);
				ItemSelectedChanged();
			}
			else if(mouseEvent.Button == MouseButtons.Right && selectedItems.Count <= 1)
			{
				currentTile	= tileId;
				lastTile	= -1;
				selectedItems.Clear();
				selectedItems.Add(tileId);
				
				this.Invalidate(false);
				ItemSelectedChanged();
			}
		}
		
		/// <summary>
		/// Removes an ImageControl from the view and any data associated with it.
		/// </summary>
		/// <param name="view">The selected ImageControl to delete.</param>
		private void RemoveTile(Control view)
		{
			int viewId = ((ImageControl)view).Id;
			
			if(!string.IsNullOrEmpty(items[viewId].StorageKey))
				DocumentManager.DeleteObject(items[viewId].StorageKey);
			
			this.items.RemoveAt(viewId);
			RemoveCustomDataAt(viewId);
			selectedItems.Clear();
			
			UpdateImageControls();
			this.Invalidate(false);
			
			ItemCountChanged();
			ItemSelectedChanged();
		}

		/// <summary>
		/// Removes the all ImageControls that are currently selected. One could remove all of the image controls 
		/// using this method by setting all the image controls as selected, then call the method.
		/// </summary>
		public void DiscardSelected()
		{
			// Items are removed from the highest index down, so earlier removals do not shift the
			// indexes still to be removed.
			this.selectedItems.Sort((lhs, rhs) => rhs.CompareTo(lhs));
			foreach (int selectedItem in this.selectedItems)
			{
				if (!string.IsNullOrEmpty(items[selectedItem].StorageKey))
					DocumentManager.DeleteObject(items[selectedItem].StorageKey);
				
				this.items.RemoveAt(selectedItem);
				RemoveCustomDataAt(selectedItem);
			}
			
			this.selectedItems.Clear();
			UpdateImageControls();
			this.Invalidate(false);
			
			ItemCountChanged();
			ItemSelectedChanged();
		}
		
		/// <summary>
		/// Drops the custom data of a removed item and moves that of the later items down one
		/// index, so it stays with its item.
		/// </summary>
		private void RemoveCustomDataAt(int index)
		{
			this.historyList.Remove(index);
			for (int i = index + 1; i <= this.items.Count; i++)
			{
				if (this.historyList.ContainsKey(i))
				{
					this.historyList[i - 1] = this.historyList[i];
					this.historyList.Remove(i);
				}
			}
		}

		/// <summary>
		/// Removes all of the image controls.
		/// </summary>
		public void DiscardAll()
		{
			foreach(StorageItem image in this.items)
			{
				if (!string.IsNullOrEmpty(image.StorageKey))
					DocumentManager.DeleteObject(image.StorageKey);
			}	
			
			this.selectedItems.Clear();
			Reset();
			
			UpdateImageControls();
			this.Invalidate(false);
			
			ItemCountChanged();
			ItemSelectedChanged();
		}
		
		/// <summary>
		/// Internal function used to move an image control to the right in viewing order.
		/// </summary>
		/// <param name="view">The selected ImageControl to move to the right.</param>
		private void MoveRight(Control view)
		{
			int myIndex = ((ImageControl)view).Id;
			
			// A hidden tile shows no item and has the id -1.
			if(myIndex < 0 || myIndex >= this.items.Count - 1)
				return;
			
			StorageItem save = items[myIndex];
			
			items[myIndex] = items[myIndex + 1];
			items[myIndex + 1] = save;
			
			// Custom data is keyed by item index, so it has to be swapped along with the two items
			// to stay with its image.
			RectifyRotation(myIndex, myIndex + 1);
			
			// The moved index is dropped from the selection because the item it pointed to has
			// changed places.
			if(selectedItems.Contains(myIndex))
			{
				selectedItems.Remove(myIndex);
			}
			
			UpdateImageControls();
			this.Invalidate(false);
			ItemSelectedChanged();
		}
		
		/// <summary>
		/// Internal function use to move the selected image control to the right.
		/// </summary>
		/// <param name="sender">The image control's context menu item.</param>
		/// <param name="e">The event that sent executed this method, should always be a click from the context menu.</param>
		private void MoveRight(object sender, EventArgs e)
		{
			MenuItem menuItem	= sender as MenuItem;
			if(menuItem == null)
				return;
			
			Control	view		= menuItem.GetContextMenu().SourceControl;
			
			MoveRight(view);
		}
		
		/// <summary>
		/// Moves the image control at the given position to the right.
		/// </summary>
		/// <param name="imageId">The image control to move to the right.</param>
		public void MoveRight(int imageId)
		{
			// Tiles are found by slot name, so a number is treated as a visible slot and the move
			// uses whatever item that slot currently shows.
			string tileName = tilePrefix + imageId;
			if (this.Controls.ContainsKey(tileName))
				MoveRight(this.Controls[tileName]);
		}
		
		/// <summary>
		/// Internal function used to move an image to the left in viewing order.
		/// </summary>
		/// <param name="view">The ImageControl to move to the left.</param>
		private void MoveLeft(Control view)
		{
			int myIndex = ((ImageControl)view).Id;
			
			if(myIndex <= 0)
				return;
			
			StorageItem save		= items[myIndex];

			items[myIndex]			= items[myIndex - 1];
			items[myIndex - 1]			= save;
			
			RectifyRotation(myIndex, myIndex - 1);
			
			if(selectedItems.Contains(myIndex))
			{
				selectedItems.Remove(myIndex);
			}
			
			UpdateImageControls();
			this.Invalidate(false);
			ItemSelectedChanged();
		}
		
		/// <summary>
		/// Internal functino to move the ImageControl to the left.
		/// </summary>
		/// <param name="sender">The context menu item selected.</param>
		/// <param name="e">The event that performed this method.</param>
		private void MoveLeft(object sender, EventArgs e)
		{
			MenuItem menuItem	= sender as MenuItem;
			if(menuItem == null)
				return;
			
			Control view		= menuItem.GetContextMenu().SourceControl;
			
			MoveLeft(view);
		}
		
		/// <summary>
		/// Moves the given Image Control to the left.
		/// </summary>
		/// <param name="imageId">The id of the ImageControl.</param>
		public void MoveLeft(int imageId)
		{
			string tileName = tilePrefix + imageId;
			
			if (this.Controls.ContainsKey(tileName))
				MoveLeft(this.Controls[tileName]);
		}
		
		/// <summary>
		/// Swaps the custom data of two image controls when their items are swapped.
		/// </summary>
		/// <param name="index1">The first image control's id.</param>
		/// <param name="index2">The second image control's id.</param>
		private void RectifyRotation(int index1, int index2)
		{
			object first = null;
			object second = null;
			
			if(historyList.ContainsKey(index1))
				first = historyList[index1];
			
			if(historyList.ContainsKey(index2))
				second = historyList[index2];
			
			// A key that exists but whose partner had no data is given a null value rather than
			// being removed, so ContainsKey stays true afterwards.
			if(historyList.ContainsKey(index1))
				historyList[index1] = second;
			else if(second != null)
				historyList.Add(index1, second);
			
			if(historyList.ContainsKey(index2))
				historyList[index2] = first;
			else if(first != null)
				historyList.Add(index2, first);
		}
		
		/// <summary>
		/// Internal method that fires when someone clicks on one of the buttons of a tile.
		/// </summary>
		/// <param name="sender">The button that was clicked.</param>
		/// <param name="e">The event type that fired this method.</param>
		private void OnTileButtonClick(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			
			if(control.Name.StartsWith("TileRotateRight"))
			{
				MoveRight(control.Parent);
			}
			else if(control.Name.StartsWith("TileRotateLeft"))
			{
				MoveLeft(control.Parent);
			}
			else if(control.Name.StartsWith("TileEdit"))
			{
				// The Edit button selects the tile and raises the item edit event.
				OnTileSelect(control.Parent, e);
				RaiseItemEditClick(control.Parent, e);
			}
			else if(control.Name.StartsWith("TileDelete"))
			{
				RemoveTile(control.Parent);
			}
		}
		
		/// <summary>
		/// Internal method that fires when someone clicks on the View item in the context menu.
		/// </summary>
		/// <param name="sender">The view menu item.</param>
		/// <param name="e">The event type that fired this method.</param>
		private void ViewImage(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if(menuItem == null)
				return;
			
			int								itemId			= ((ImageControl)menuItem.GetContextMenu().SourceControl).Id;
			
			EventHandler<TwImageEventArgs>	eventHandler	= (EventHandler<TwImageEventArgs>)listEventDelegates[itemDoubleClickEventType];
			if (eventHandler != null)
				eventHandler(itemId.ToString(), new TwImageEventArgs(itemId, items[itemId].StorageKey, items[itemId].FilePath));
		}

		/// <summary>
		/// Fires when an ItemEditClick event occurs.
		/// </summary>
		/// <param name="sender">The ImageControl selected.</param>
		/// <param name="e">The arguments associated with the Control.</param>
		private void RaiseItemEditClick(object sender, EventArgs e)
		{
			int								itemId			= ((ImageControl)sender).Id;

			EventHandler<TwImageEventArgs>	eventHandler	= (EventHandler<TwImageEventArgs>)itemEditEventDelegates[itemEditEventType];
			if (eventHandler != null)
				eventHandler(itemId.ToString(), new TwImageEventArgs(itemId, items[itemId].StorageKey, items[itemId].FilePath));
		}

		/// <summary>
		/// Fires when an ItemDoubleClick event occurs.
		/// </summary>
		/// <param name="sender">The ImageControl selected.</param>
		/// <param name="e">The arguments associated with the Control.</param>
		private void RaiseItemDoubleClick(object sender, EventArgs e)
		{
			int								itemId			= ((ImageControl)sender).Id;			
			
			EventHandler<TwImageEventArgs>	eventHandler	= (EventHandler<TwImageEventArgs>)listEventDelegates[itemDoubleClickEventType];
			if (eventHandler != null)
				eventHandler(itemId.ToString(), new TwImageEventArgs(itemId, items[itemId].StorageKey, items[itemId].FilePath));
		}

		/// <summary>
		/// Removes a given item from the image control list.
		/// </summary>
		/// <param name="imageId">The item to remove.</param>
		public void Discard(int imageId)
		{
			// The number is the item's index, whether or not a tile shows it now; like a removed
			// tile, it leaves nothing selected.
			if (imageId >= 0 && imageId < this.items.Count)
			{
				selectedItems.Clear();
				selectedItems.Add(imageId);
				DiscardSelected();
			}
		}
		
		/// <summary>
		/// Resets the Image control.
		/// </summary>
		private void Reset()
		{
			if(this.items != null)
			{
				// Maximum is reset so the scrollbar does not keep a range from the removed items.
				this.scrollBar.Maximum = 0;
				this.items.Clear();
				this.historyList.Clear();
				this.selectedItems.Clear();
				
				ItemCountChanged();
			}
		}
		
		/// <summary>
		/// Selects the clicked tile and shows the matching context menu on a right click.
		/// </summary>		
		/// <param name="sender">The ImageControl that was clicked.</param>
		/// <param name="e">The mouse event data.</param>
		private void OnTileClick(object sender, EventArgs e)
		{			
			OnTileSelect(sender, e);
			
			// OnTileSelect has already updated the selection, so the menu chosen here matches the
			// count after a right click.
			if(((MouseEventArgs)e).Button == MouseButtons.Right)
			{
				if (selectedItems.Count == 1)
					OnMultiRightClick(SubItemContextMenu, sender, e);
				else if (selectedItems.Count > 1)
					OnMultiRightClick(SubItemMultiContextMenu, sender, e);
			}
		}
		
		private void OnMultiRightClick(ContextMenu menu, object tile, EventArgs e)
		{
			if ( menu == null )
				return;
			// The menu is shown at the cursor, converted into the tile's own coordinates.
			Point posn = ((Control)tile).PointToClient(Cursor.Position);
			menu.Show((Control)tile, posn);
		}

		/// <summary>
		/// Internal function to facilitate the onDeleteObject event when someone 
		/// clicked on it.
		/// </summary>
		/// <param name="sender">The Itemarameter to the back event.</param>
		/// <param name="e">The back event.</param>
		private void RemoveImage(object sender, EventArgs e)
		{
			MenuItem	menuItem = sender as MenuItem;
			if(menuItem == null)
				return;
			
			Control		tile	= menuItem.GetContextMenu().SourceControl;
			
			RemoveTile(tile);
		}
		
		/// <summary>
		/// Fires when an ItemCount event occurs.
		/// </summary>
		private void ItemCountChanged()
		{			
			EventHandler eventHandler = (EventHandler)itemCountChangeEventDelegates[itemCountChangeEventType];
			if (eventHandler != null)
				eventHandler(this, new EventArgs());
		}
		
		/// <summary>
		/// Internal memeber method to facilitate the OnTileEnter Events.
		/// </summary>
		/// <param name="sender">The Event Parameter.</param>
		/// <param name="e">The Event that occured.</param>
		private void onTileOver(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			
			if(control.Name.StartsWith("TileEdit"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuEditHover;
			}
			else if(control.Name.StartsWith("TileRotateLeft"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuArrowLeftHover;
			}
			else if(control.Name.StartsWith("TileRotateRight"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuArrowRightHover;
			}
			else if(control.Name.StartsWith("TileDelete"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuTrashHover;
			}
		}
		
		/// <summary>
		/// Internal member method to facilitate the OnTileOut Events.
		/// </summary>
		/// <param name="sender">The Event Parameter.</param>
		/// <param name="e">The Event that occured.</param>
		private void onTileOut(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			
			if(control.Name.StartsWith("TileEdit"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuEdit;
			}
			else if(control.Name.StartsWith("TileRotateLeft"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuArrowLeft;
			}
			else if(control.Name.StartsWith("TileRotateRight"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuArrowRight;
			}
			else if(control.Name.StartsWith("TileDelete"))
			{
				control.BackgroundImage = TALBEVANResources.importMenuTrash;
			}
		}
		#endregion
		
		/// <summary>
		/// A tile that displays the thumbnail of one item.
		/// </summary>
		private class ImageControl : TwPanel
		{
			/// <summary>
			/// The index of the item the tile displays, -1 if none.
			/// </summary>
			private int id;
			
			/// <summary>
			/// Gets the index of the item the tile displays.
			/// </summary>
			public int Id
			{
				get { return id; }
				internal set { id = value; }
			}
		}

	}
}
