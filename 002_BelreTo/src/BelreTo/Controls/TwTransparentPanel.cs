/*
 * A TableLayoutPanel subclass that the forms designer handles with the basic ControlDesigner
 * instead of the panel's own designer; its constructor only calls f.bc.SLV0fFIsptsZtjvFft17 after
 * the base constructor.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BelreTo.Controls
{
    [Designer(typeof(ControlDesigner))]
    public class TwTransparentPanel : TableLayoutPanel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwTransparentPanel()
        {
            f.bc.SLV0fFIsptsZtjvFft17();
        }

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
