/*
 * Holds a snapshot of editor control values keyed by control name, so settings can be captured and
 * later put back. The Store overloads record a combo box's selected index, a track bar's or
 * numeric box's value, or a named rectangle; the Retrieve overloads look a value up by name; and
 * the Restore overloads write it back into a control only when it differs from the control's
 * current value. Clone gives the copy its own dictionary, so later stores into either instance do
 * not reach the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreTo.Controls;

namespace MivaToNS.Editor.History
{
    public class SettingsState : ICloneable
    {
        /// <summary>
        /// Keys are control names, so two controls that share a name overwrite each other's entry.
        /// </summary>
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public SettingsState()
        {
        }

        /// <summary>
        /// Takes the given dictionary as is, without copying; only Clone calls it, and always with
        /// a fresh dictionary.
        /// </summary>
        private SettingsState(Dictionary<string, object> parameterState)
        {
            this.parameters = parameterState;
        }

        internal void Store(TwComboBox control)
        {
            this.Store(control.Name, control.SelectedIndex);
        }

        internal void Store(TwTrackBar control)
        {
            this.Store(control.Name, control.Value);
        }

        internal void Store(TwNumInputBoxNew control)
        {
            this.Store(control.Name, control.Value);
        }

        /// <summary>
        /// Adds on first use and overwrites afterwards, so storing 3 and then 5 under one name
        /// leaves 5.
        /// </summary>
        private void Store(string name, object value)
        {
            if (!this.parameters.ContainsKey(name))
            {
                this.parameters.Add(name, value);
                return;
            }
            this.parameters[name] = value;
        }

        /// <summary>
        /// Returns null for a name that was never stored, which each Restore overload treats as
        /// leaving the control unchanged.
        /// </summary>
        internal object Retrieve(string name)
        {
            if (this.parameters.ContainsKey(name))
            {
                return this.parameters[name];
            }
            return null;
        }

        internal object Retrieve(TwTrackBar control)
        {
            return this.Retrieve(control.Name);
        }

        internal object Retrieve(TwComboBox control)
        {
            return this.Retrieve(control.Name);
        }

        internal object Retrieve(TwNumInputBoxNew control)
        {
            return this.Retrieve(control.Name);
        }

        /// <summary>
        /// The stored value must be a boxed int, as Store(TwComboBox) saves it; unboxing any other
        /// type throws. Assigning only on change avoids setting SelectedIndex to the value it
        /// already has.
        /// </summary>
        internal void Restore(TwComboBox control)
        {
            object value = this.Retrieve(control.Name);
            if (value == null)
            {
                return;
            }
            if ((int)value != control.SelectedIndex)
            {
                control.SelectedIndex = (int)value;
            }
        }

        internal void Restore(TwNumInputBoxNew control)
        {
            object value = this.Retrieve(control.Name);
            if (value != null)
            {
                // Convert.ToDecimal accepts any numeric type that was stored, unlike the direct
                // int casts used for combo boxes and track bars.
                decimal number = Convert.ToDecimal(value);
                if (number != control.Value)
                {
                    control.Value = number;
                }
            }
        }

        internal void Restore(TwTrackBar control)
        {
            object value = this.Retrieve(control);
            if (value == null)
            {
                return;
            }
            if ((int)value != control.Value)
            {
                // Goes through SetCurrentValueNoEvent instead of assigning Value, as the other
                // Restore overloads do.
                control.SetCurrentValueNoEvent((int)value);
            }
        }

        public object Clone()
        {
            // Entries go into a new dictionary, but the stored objects themselves are shared
            // between the two instances.
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> parameter in this.parameters)
            {
                copy.Add(parameter.Key, parameter.Value);
            }
            return new SettingsState(copy);
        }

        internal void PrintAll()
        {
            // Writes each name and value with separators taken from resource strings, then ends
            // the line once after all pairs.
            foreach (KeyValuePair<string, object> parameter in this.parameters)
            {
                Console.Write(parameter.Key + w.ResourceStrings.bfv(25266) + parameter.Value + w.ResourceStrings.bfv(25272));
            }
            Console.WriteLine(w.ResourceStrings.bfv(25277));
        }

        /// <summary>
        /// Boxes the rectangle and stores it through the same add-or-overwrite path as the control
        /// values.
        /// </summary>
        internal void Store(string name, RectangleF value)
        {
            this.Store(name, (object)value);
        }
    }
}
