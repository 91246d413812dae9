using System.Collections.Generic;

namespace BelreTo.Utils
{
    /// <summary>
    /// Names and sizes the document page views use for PDF, TIFF and image files.
    /// </summary>
    public static class Pdf
    {
        public const int DefaultThumbnialWidth = 128;
        public const int DefaultThumbnialHeight = 128;
        public const int DefaultResolution = 150;
        public const string ImageFilePrefix = "_";
        public const string PdfFileExtension = ".pdf";
        public const string RawDataFileExtension = PdfFileExtension;
        public const string TifFileExtensionDot = ".tif";
        public const string TiffFileExtensionDot = ".tiff";
    }

    /// <summary>
    /// The library's own user-visible texts, by key; an unknown key is given back as it is.
    /// </summary>
    public static class Locale
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "Thumbnial.Button.AddItems", "Add Items" },
            { "OpenFileDialogFilter.AllFile", "All Files|*.pdf;*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png;*.gif" },
            { "OpenFileDialogFilter.Adobe", "Adobe PDF " },
            { "OpenFileDialogFilter.PdfFile", "(*.pdf)|*.pdf" },
            { "OpenFileDialogFilter.Tiff", "TIFF " },
            { "OpenFileDialogFilter.TiffFile", "(*.tif;*.tiff)|*.tif;*.tiff" },
            { "OpenFileDialogFilter.Image", "Images " },
            { "OpenFileDialogFilter.ImageFiles", "(*.bmp;*.jpg;*.jpeg;*.png;*.gif)|*.bmp;*.jpg;*.jpeg;*.png;*.gif" },
        };

        public static string GetString(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
