/*
 * An undo-history entry that holds a callback with the arguments to call it with, plus an optional
 * copy of a settings state. Each protected constructor sets exactly one callback, and RunCallbacks
 * replays every callback that is set, so an entry built through one of them replays a single
 * action. ApplyTo passes the stored state to another entry, and Dispose drops it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;
using MivaToNS.Editor.History;

namespace Traversal
{
  internal class HistoryEntryBase
	{
		public delegate void IntAction(int value);

		public delegate void IntPairAction(int value, int secondValue);

		public delegate void VoidAction();

		public delegate void RectangleAction(RectangleF rectangle);

		public delegate void PointPairAction(KeyValuePair<Point, Point> pointPair);

		protected HistoryEntryBase.IntAction intCallback;

		protected HistoryEntryBase.IntPairAction intPairCallback;

		protected HistoryEntryBase.VoidAction voidCallback;

		protected HistoryEntryBase.RectangleAction rectangleCallback;

		protected HistoryEntryBase.PointPairAction pointPairCallback;

		protected int value;

		protected int secondValue;

		protected RectangleF rectangle;

		protected KeyValuePair<Point, Point> pointPair;

		protected SettingsState settingsState; 

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SettingsState GetSettingsState()
		{
			return this.settingsState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSettingsState(SettingsState state)
		{
			// The entry keeps the object Clone returns, not the caller's; a null state throws
			// here.
			this.settingsState = (SettingsState)state.Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunCallbacks()
		{
			// Callbacks run in a fixed order: int, int pair, void, rectangle, point pair. A null
			// callback is skipped, so an entry made with the public parameterless constructor
			// replays nothing.
			if (this.intCallback != null)
			{
				this.intCallback(this.value);
			}
			if (this.intPairCallback != null)
			{
				this.intPairCallback(this.value, this.secondValue);
			}
			if (this.voidCallback != null)
			{
				this.voidCallback();
			}
			if (this.rectangleCallback != null)
			{
				this.rectangleCallback(this.rectangle);
			}
			if (this.pointPairCallback != null)
			{
				this.pointPairCallback(this.pointPair);
			}
		}

		/// <summary>
		/// Hands this entry's settings state to the other entry; false when it has none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ApplyTo(IUndoableSettings other)
		{
			if (this.settingsState == null)
			{
				return false;
			}
			// The receiver gets this entry's stored copy; a receiver built on this class then
			// stores its own clone of it.
			other.SetSettingsState(this.settingsState);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Only the state is cleared; callbacks and values stay, so RunCallbacks still works
			// afterwards while ApplyTo returns false.
			this.settingsState = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HistoryEntryBase()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.IntAction callback, int value)
		{
			this.intCallback = callback;
			this.value = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.IntPairAction callback, int value, int secondValue)
		{
			this.intPairCallback = callback;
			this.value = value;
			this.secondValue = secondValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.RectangleAction callback, RectangleF rectangle)
		{
			this.rectangleCallback = callback;
			this.rectangle = rectangle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.VoidAction callback)
		{
			this.voidCallback = callback;
		}
	}
}
