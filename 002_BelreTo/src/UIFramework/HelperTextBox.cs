/*
 * Extends the WinForms TextBox with two static helpers that return fixed true and false.
 */
using System.Windows.Forms;

namespace UIFramework
{
    class HelperTextBox : TextBox
    {
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
