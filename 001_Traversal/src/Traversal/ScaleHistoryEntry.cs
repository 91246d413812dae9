using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays one value (the brightness) through its callback.
  /// </summary>
  internal class ScaleHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScaleHistoryEntry(HistoryEntryBase.IntAction callback, int value) : base(callback, value)
		{
		}
	}
}
