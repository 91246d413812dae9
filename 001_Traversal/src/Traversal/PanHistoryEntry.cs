using System.Drawing;
using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays a rectangle (a crop) through its callback.
  /// </summary>
  internal class PanHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PanHistoryEntry(HistoryEntryBase.RectangleAction callback, RectangleF rectangle) : base(callback, rectangle)
		{
		}
	}
}
