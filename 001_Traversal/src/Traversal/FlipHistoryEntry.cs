using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays one value (the gamma) through its callback.
  /// </summary>
  internal class FlipHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FlipHistoryEntry(HistoryEntryBase.IntAction callback, int value) : base(callback, value)
		{
		}
	}
}
