using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TwainCapture.CustomControls
{
	/// <summary>
	/// User control that holds a picturebox and can be marked as selected.
	/// </summary>
	public class ContainerForPicturebox : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// This flag only records the selection and changes nothing on screen by itself.
		/// </summary>
		private bool m_bSelected;
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Property that is true if the panel contains a selected picturebox.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return m_bSelected;
			}
			set
			{
				m_bSelected = value;
			}
		}

	}
}
