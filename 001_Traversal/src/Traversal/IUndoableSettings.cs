using MivaToNS.Editor.History;
namespace Traversal {
    /// <summary>
    /// Settings that can take part in undo history. State is captured with GetSettingsState and
    /// restored with SetSettingsState.
    /// </summary>
    internal interface IUndoableSettings {
        void RunCallbacks();
        /// <summary>
        /// Returns whether the settings were applied to the other instance.
        /// </summary>
        bool ApplyTo(IUndoableSettings  other);
        void Dispose();
        SettingsState GetSettingsState();
        void SetSettingsState(SettingsState  state);
    }
}
