namespace BelreTo.Interface
{
    /// <summary>
    /// An image picked in a view: its key in the document manager, empty until it is stored.
    /// </summary>
    public interface IImageInfo
    {
        string StorageKey { get; set; }
        IDocumentManager DocumentManager { get; set; }
    }

    public class FileImageInfo : IImageInfo
    {
        public string StorageKey { get; set; }
        public IDocumentManager DocumentManager { get; set; }
        public string FilePath { get; set; }
    }

    public class TiffImageInfo : FileImageInfo
    {
        public int PageNum { get; set; }
    }

    public class PdfImageInfo : TiffImageInfo
    {
        public PdfImageInfo(IDocumentManager documentManager)
        {
            DocumentManager = documentManager;
        }

        public int PDFResolution { get; set; }
    }
}
