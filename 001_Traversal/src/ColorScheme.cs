using System.Drawing;

namespace f
{
    /// <summary>
    /// The program's colour scheme: the library's default colours and font, with the highlight
    /// colour that the program's designers record for its confirm buttons.
    /// </summary>
    public class ColorScheme : BelreTo.Styles.TwDefaultStyle
    {
        public override Color GetControlHighlightColor()
        {
            return Color.FromArgb(0, 120, 215);
        }
    }
}
