/*
 * Carries a trackbar value change as event data: the value before and after, fixed at construction
 * and exposed read-only.
 */
using System;

namespace BelreTo.Controls {
    public class TALBEVANTrackBarEventArgs : EventArgs {
        private int mOldValue;
        private int mNewValue;

        public TALBEVANTrackBarEventArgs(int oldValue, int newValue) {
            mOldValue = oldValue;
            mNewValue = newValue;
        }

        public int OldValue {
            get { return mOldValue; }
        }

        public int NewValue {
            get { return mNewValue; }
        }    
    }
}
