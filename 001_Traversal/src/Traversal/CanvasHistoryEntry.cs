using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays one value (the deskew angle) through its callback.
  /// </summary>
  internal class CanvasHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CanvasHistoryEntry(HistoryEntryBase.IntAction callback, int value) : base(callback, value)
		{
		}
	}
}
