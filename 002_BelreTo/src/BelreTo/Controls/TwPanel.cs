using System.Windows.Forms;

namespace BelreTo.Controls
{
    /// <summary>
    /// Double-buffered panel that the TALBEVAN controls build on.
    /// </summary>
    public class TwPanel : Panel
    {
        public TwPanel()
        {
            DoubleBuffered = true;
        }
    }
}
