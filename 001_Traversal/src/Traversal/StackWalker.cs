/*
 * Keeps an undo history of settings entries and reverts them either one at a time or by replaying.
 * PushItem drops an entry whose type matches the entry on top, except for four entry types that
 * may repeat. Undo pops the top entry: an entry of one of those four types is discarded, and the
 * remaining entries of those types are replayed from oldest to newest after OnReplayStart runs;
 * any other entry runs its own callbacks.
 */
using System;
using System.Collections.Generic;

namespace Traversal
{
    /// <summary>
    /// Undo stack of settings changes.
    /// </summary>
    internal class StackWalker
    {
        /// <summary>
        /// The top of the stack is always the newest entry.
        /// </summary>
        private Stack<IUndoableSettings> items = new Stack<IUndoableSettings>();
        internal Callback OnReplayStart;

        public delegate void Callback();

        /// <summary>
        /// Example: pushing two entries of some other type back to back keeps only the first and
        /// ignores the second, while two PanHistoryEntry pushes are both kept.
        /// </summary>
        internal void PushItem(IUndoableSettings item)
        {
            if (items.Count > 0 && items.Peek().GetType().Equals(item.GetType()))
            {
                Type type = item.GetType();
                if (!type.Equals(typeof(PanHistoryEntry))
                    && !type.Equals(typeof(RotateHistoryEntry))
                    && !type.Equals(typeof(LockedHistoryEntry))
                    && !type.Equals(typeof(PointSelectionEntry)))
                {
                    return;
                }
            }

            items.Push(item);
        }

        internal void Undo()
        {
            if (items.Count <= 0)
            {
                return;
            }

            IUndoableSettings item = items.Peek();
            Type type = item.GetType();
            // Crop, resize, censor and rotate trigger a replay; a settings entry on top is reverted
            // through its own callbacks instead.
            if (type.Equals(typeof(PanHistoryEntry))
                || type.Equals(typeof(PointSelectionEntry))
                || type.Equals(typeof(RotateHistoryEntry))
                || type.Equals(typeof(LockedHistoryEntry)))
            {
                // Popped before Replay so that the undone entry is not among those replayed.
                items.Pop();
                Replay();
                return;
            }

            item = items.Pop();
            item.RunCallbacks();
        }

        private void Replay()
        {
            // Returns without replaying when w.ResourceStrings.bfu(228) is false; the entry popped
            // by Undo stays removed.
            if (!w.ResourceStrings.bfu(228))
            {
                return;
            }

            // Stack.ToArray lists the newest entry first, so reversing gives oldest first and the
            // replay applies changes in the order they were pushed.
            IUndoableSettings[] entries = items.ToArray();
            Array.Reverse(entries);
            // OnReplayStart runs before the replay loop, and it throws if no handler is set.
            OnReplayStart();

            foreach (IUndoableSettings entry in entries)
            {
                // Entries of other types are skipped during replay.
                Type type = entry.GetType();
                if (type.Equals(typeof(PanHistoryEntry))
                    || type.Equals(typeof(PointSelectionEntry))
                    || type.Equals(typeof(RotateHistoryEntry))
                    || type.Equals(typeof(LockedHistoryEntry)))
                {
                    entry.RunCallbacks();
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// True when at least one entry is left to undo.
        /// </summary>
        internal bool HasItems()
        {
            if (items.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
