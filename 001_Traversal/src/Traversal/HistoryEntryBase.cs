using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;
using MivaToNS.Editor.History;

namespace Traversal
{
  /// <summary>
  /// One undoable step. RunCallbacks replays it through whichever callbacks a subclass has set.
  /// </summary>
  internal class HistoryEntryBase
	{
		public delegate void IntAction(int value);

		public delegate void IntPairAction(int value, int value1);

		public delegate void VoidAction();

		public delegate void RectangleAction(RectangleF rectangle);

		public delegate void PointPairAction(KeyValuePair<Point, Point> data);

		protected HistoryEntryBase.IntAction zoomCallback;

		protected HistoryEntryBase.IntPairAction positionCallback;

		protected HistoryEntryBase.VoidAction completedCallback;

		protected HistoryEntryBase.RectangleAction rectangleCallback;

		protected HistoryEntryBase.PointPairAction pointPairCallback;

		protected int originX;

		protected int originY;

		protected RectangleF bounds;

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
			// Stores a clone, so later changes to the caller's state do not alter this entry.
			this.settingsState = (SettingsState)state.Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunCallbacks()
		{
			// Every callback that is set runs, always in this order.
			bool flag = this.zoomCallback != null;
			if (flag)
			{
				// The zoom callback is given originX, so subclasses that zoom keep the zoom level
				// in that field.
				this.zoomCallback(this.originX);
			}
			bool flag2 = this.positionCallback != null;
			if (flag2)
			{
				this.positionCallback(this.originX, this.originY);
			}
			bool flag3 = this.completedCallback != null;
			if (flag3)
			{
				this.completedCallback();
			}
			bool flag4 = this.rectangleCallback != null;
			if (flag4)
			{
				this.rectangleCallback(this.bounds);
			}
			bool flag5 = this.pointPairCallback != null;
			if (flag5)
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
			other.SetSettingsState(this.settingsState);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			this.settingsState = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HistoryEntryBase()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.IntAction callback, int value)
		{
			this.zoomCallback = callback;
			this.originX = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.IntPairAction callback, int value, int value1)
		{
			this.positionCallback = callback;
			this.originX = value;
			this.originY = value1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.RectangleAction callback, RectangleF rectangle)
		{
			this.rectangleCallback = callback;
			this.bounds = rectangle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected HistoryEntryBase(HistoryEntryBase.VoidAction callback)
		{
			this.completedCallback = callback;
		}
	}
}
