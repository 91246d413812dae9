using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BelreTo.Controls
{
    /// <summary>
    /// TableLayoutPanel with a plain ControlDesigner in place of the table layout designer.
    /// </summary>
    [Designer(typeof(ControlDesigner))]
    public class TwTransparentPanel : TableLayoutPanel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TwTransparentPanel()
        {
            f.bc.SLV0fFIsptsZtjvFft17();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TwTransparentPanel()
        {
            // Compares a value derived from the assembly's public key token against a fixed
            // string.
            if (d.ay.awr(Convert.ToBase64String(Type.GetTypeFromHandle(i.bd.e53w34m968awCm9P85taUZe(33554529)).Assembly.GetName().GetPublicKeyToken()), "z") != "R2Sv1ct/eGIFIITioc47ip6JmjcDbW8mFT/2zDY0m20=")
            {
                for (; ; )
                {
                    d.ay.ce4DmfsmSrOT856tDgfrkMb();
                }
            }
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
