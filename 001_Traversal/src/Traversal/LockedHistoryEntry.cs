/*
 * A history entry that replays a callback taking no arguments, with IsLocked reporting the locked
 * field. The private constructor leaves every callback null, so such an entry replays nothing.
 */
using System.Runtime.CompilerServices;

namespace Traversal
{
  internal class LockedHistoryEntry : HistoryEntryBase, IUndoableSettings
	{
		/// <summary>
		/// Nothing assigns this field, so it stays false.
		/// </summary>
		private readonly bool locked;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsLocked()
		{
			return this.locked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LockedHistoryEntry()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LockedHistoryEntry(HistoryEntryBase.VoidAction callback) : base(callback)
		{
		}
	}
}
