using System;
using System.Security;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

using BelreTo.Styles;
using BelreTo.Utils;


namespace BelreTo.Controls
{
	// '
	// ' * Flat TabPagesControl for TALBEVAN 2010 .Net 4.0
	// '


	#region TwFlatTabControlFilter

	public class TwFlatTabControlFilter : IMessageFilter
	{

		private TwFlatTabControl tabControl;

		public TwFlatTabControlFilter(TwFlatTabControl tabControl)
		{
			this.tabControl = tabControl;
		}

		// '
		// ' Intercepts all Mouse Messages that even the mouse outside the scope of the form.
		// ' While the mouse is outside the form the events of the FlatTabControl mouse is not
		// ' activated and this is being done to simulate if it were.
		// '
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool PreFilterMessage(ref Message msg)
		{
			// Message 514 is a left button release and 512 a mouse move; the cursor is converted
			// to tab control coordinates.
			if (msg.Msg == 514 && msg.HWnd != IntPtr.Zero) {
				tabControl.handleButtonClick(tabControl.PointToClient(Cursor.Position));
			} else if (msg.Msg == 512 && msg.HWnd != IntPtr.Zero) {
				tabControl.handleMouseMove(tabControl.PointToClient(Cursor.Position));
			}

			// Returning false lets every message go on to its normal handler, so the filter only
			// watches.
			return false;
		}
	}

	#endregion

	#region TwMenuItemEventArgs
	/// <summary>
	/// Event data for a menu item: the name of the menu button pressed.
	/// </summary>
	public class TwMenuItemEventArgs : EventArgs
	{

		private string itemName;

		public TwMenuItemEventArgs(string itemName)
		{
			this.itemName = itemName;
		}

		public string ItemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return itemName; }
		}
	}
	#endregion
}
