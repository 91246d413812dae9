/*
 * A ContextMenuStrip subclass whose only constructor just calls the base constructor.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BelreTo.Controls
{
	public class TwContextMenu : ContextMenuStrip
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TwContextMenu() : base()
		{
		}

	}
}
