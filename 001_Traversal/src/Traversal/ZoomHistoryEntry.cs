using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays a pair of values (output format and remove-colour threshold) through its callback.
  /// </summary>
  internal class ZoomHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZoomHistoryEntry(HistoryEntryBase.IntPairAction callback, int value, int secondValue) : base(callback, value, secondValue)
		{
		}
	}
}
