using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays a pair of values (a resize to width and height) through its callback.
  /// </summary>
  internal class RotateHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RotateHistoryEntry(HistoryEntryBase.IntPairAction callback, int value, int secondValue) : base(callback, value, secondValue)
		{
		}
	}
}
