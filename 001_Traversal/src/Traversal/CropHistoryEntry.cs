using System.Runtime.CompilerServices;

namespace Traversal
{
  /// <summary>
  /// Replays one value (the contrast) through its callback.
  /// </summary>
  internal class CropHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CropHistoryEntry(HistoryEntryBase.IntAction callback, int value) : base(callback, value)
		{
		}
	}
}
