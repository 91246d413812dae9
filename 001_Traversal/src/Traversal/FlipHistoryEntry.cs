namespace Traversal
{
  /// <summary>
  /// Sets no callbacks, so RunCallbacks does nothing for it.
  /// </summary>
  internal class FlipHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
	}
}
