/*
 * Resolves a font family by name, trying installed fonts first and then a private collection
 * filled from embedded font data. GetFontFamily is the entry point. TryFontName checks the system
 * and caches names that succeed. GetCustomFontFamily searches the shared PrivateFontCollection. If
 * both fail, LoadCustomFonts adds the embedded bytes once, then the search runs again. The result
 * may be null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace BelreTo
{
    internal class PrivateFontLoader
    {
        /// <summary>
        /// Names already confirmed as installed, so repeat requests skip building a test Font;
        /// entries are only added, and matching is case-sensitive.
        /// </summary>
        static private List<string> loadedFonts;

        /// <summary>
        /// Shared for the process; memory fonts added here are what GetCustomFontFamily searches.
        /// </summary>
        static private PrivateFontCollection collection;
        static PrivateFontLoader()
        {
            loadedFonts = new List<string>();
            collection = new PrivateFontCollection();
        }

        /// <summary>
        /// A Font built with an unavailable name falls back to another family, so its Name differs
        /// from the request; only an exact match counts as installed.
        /// </summary>
        static private bool TryFontName(string name)
        {
            if (loadedFonts.Contains(name))
                return true;

            using (Font test = new Font(name, 9, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                if (test.Name == name)
                { 
                    loadedFonts.Add(name); 
                    return true; 
                }
            }
            return false;
        }

        /// <summary>
        /// Lookup order is system fonts, private collection, then the embedded data followed by one
        /// more search; null means no match anywhere.
        /// </summary>
        static public FontFamily GetFontFamily(string name)
        {
            FontFamily result;
            if (TryFontName(name))
                return new FontFamily(name);
            result = GetCustomFontFamily(name);
            if (result != null)
                return result;
            LoadCustomFonts();
            return GetCustomFontFamily(name);
        }

        static private FontFamily GetCustomFontFamily(string name)
        {

            FontFamily[] families = collection.Families;
            for (int i = 0; i < families.Length; i++)
            {
                FontFamily font = families[i];
                // Exact, case-sensitive comparison against each family's name.
                if (name.Equals(font.Name))
                    return font;
            }

            return null;
        }

        static private void LoadCustomFonts()
        {
            // The embedded data is added once; a name it does not hold must not load it again.
            if (collection.Families.Length == 0)
                AddEmbeddedFont();
        }

        static private void AddEmbeddedFont()
        {
            int fontLength;
            IntPtr ptrFont;
            fontLength = BelreTo.Properties.TALBEVANResources.Segoe_UI.Length;
            byte[] fontData = BelreTo.Properties.TALBEVANResources.Segoe_UI;

            // AddMemoryFont takes a pointer and a length, so the resource bytes are first copied
            // into an unmanaged block of the same size.
            ptrFont = Marshal.AllocCoTaskMem(fontLength);
            Marshal.Copy(fontData, 0, ptrFont, fontLength);
            collection.AddMemoryFont(ptrFont, fontLength);
        }
    }
}
