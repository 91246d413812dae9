using System.Drawing;

namespace BelreTo.Styles
{
    /// <summary>
    /// Colours and font that the TALBEVAN controls take from their style.
    /// </summary>
    public interface ITwStyle
    {
        Color GetControlForeColor();
        Color GetControlHighlightColor();
        Color GetControlBorderColor();
        Color GetControlBorderDarkColor();
        Color GetControlHighlightDarkColor();
        Color GetControlDisabledColor();
        Color GetButtonTextNormalColor();
        Color GetSideBarMouseOver();
        Color GetFlatTabPageColor();
        Color GetListItemSelectionColor();
        FontFamily GetFontFamily();
    }
}
