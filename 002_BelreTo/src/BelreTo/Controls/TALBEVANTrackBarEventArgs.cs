using System;

namespace BelreTo.Controls {
    /// <summary>
    /// Carries a slider's value before and after a change.
    /// </summary>
    public class TALBEVANTrackBarEventArgs : EventArgs {
        private int mOldValue;
        private int mNewValue;

        /// <summary>
        /// Read-only; no setter or constructor assigns it, so it stays 0.
        /// </summary>
        public int OldValue {
            get { return mOldValue; }
        }

        public int NewValue {
            get { return mNewValue; }
        }    
    }
}
