/*
 * Supplies fixed colors and one font family for the program's controls. Most colors come from hex
 * strings through TwUtil; the rest are named or ARGB colors. Several methods are virtual, so a
 * subclass can replace those colors. The font family is resolved on the first request and kept in
 * a field. The preferred name depends on the OS major version. PrivateFontLoader resolves that
 * name, and the generic sans-serif family is the fallback.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using BelreTo.Utils;

namespace BelreTo.Styles
{
    public class TwDefaultStyle : ITwStyle
    {
        /// <summary>
        /// Requested family; GetPreferredFontName may swap it before lookup.
        /// </summary>
        string fontName = "Segoe UI";

        /// <summary>
        /// Null until GetFontFamily first runs; after that, every call returns this same instance.
        /// </summary>
        FontFamily fontFamily;

        public Color GetControlForeColor()
        {
            return TwUtil.GetColorFromHex("ff000000");
        }

        public virtual Color GetControlHighlightColor()
        {
            return TwUtil.GetColorFromHex("ffffffff");
        }

        public Color GetControlBorderColor()
        {
            return TwUtil.GetColorFromHex("ffc9c9c9");
        }

        /// <summary>
        /// The result is never null, because of the generic fallback, and the OS check and font
        /// loading run only on the first call.
        /// </summary>
        public FontFamily GetFontFamily()
        {
            string name;
            if (fontFamily != null)
                return fontFamily;
            name = GetPreferredFontName(fontName);
            // Without the font on the system or in the embedded data, the generic family is used.
            fontFamily = PrivateFontLoader.GetFontFamily(name) ?? FontFamily.GenericSansSerif;
            return fontFamily;
        }

        private string GetPreferredFontName(string name)
        {
            // For major version 6 or higher the name passes through; for 5.1, for example, "Segoe
            // UI" becomes "Tahoma", and any other name is kept.
            if (Environment.OSVersion.Version.Major > 5)
                return name;
            if (name == "Segoe UI")
                return "Tahoma";
            return name;
        }

        public virtual Color GetControlHighlightDarkColor()
        {
            return TwUtil.GetColorFromHex("ffc9c9c9");
        }

        public virtual Color GetButtonNormalColor()
        {
            return TwUtil.GetColorFromHex("ffc9c9c9");
        }

        public virtual Color GetButtonTextNormalColor()
        {
            return Color.Black;
        }

        public virtual Color GetSideBarMouseOver()
        {
            return Color.LightGray;
        }

        public virtual Color GetButtonTextHighlightColor()
        {
            return Color.White;
        }

        public virtual Color GetFlatTabPageColor()
        {
            return Color.White;
        }

        public Color GetListItemSelectionColor()
        {
            // Alpha 128 of 255 makes the selection about half transparent, so the item beneath
            // shows through.
            return Color.FromArgb(128, 72, 145, 220);
        }

        public Color GetControlBorderDarkColor()
        {
            return TwUtil.GetColorFromHex("ff949494");
        }

        public Color GetControlDisabledColor()
        {
            return TwUtil.GetColorFromHex("ffc9c9c9");
        }
    }
}
