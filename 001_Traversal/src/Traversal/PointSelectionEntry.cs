/*
 * History entry that replays a pair of points through its callback, setting the protected fields
 * directly because the base has no constructor for that delegate.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Traversal
{
  internal class PointSelectionEntry : HistoryEntryBase, IUndoableSettings
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointSelectionEntry(HistoryEntryBase.PointPairAction callback, KeyValuePair<Point, Point> pointPair)
		{
			this.pointPairCallback = callback;
			this.pointPair = pointPair;
		}
	}
}
