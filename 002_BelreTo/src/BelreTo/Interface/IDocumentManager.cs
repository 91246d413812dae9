namespace BelreTo.Interface
{
    /// <summary>
    /// Keeps the encoded images of the documents shown by the image views, by key.
    /// </summary>
    public interface IDocumentManager
    {
        int GetNumberOfPages(string index);
        void ReleaseDocument(string index);
        void ExtractPage(string index, int sourcePageIndex, int destPageIndex);
        void DeleteObject(string index);
        byte[] GetObject(string index);
        void SetObject(string index, object value);
        void AddObjectRef(string index);
        bool ContainsKey(string index);
        byte[] GetThumbnail(string index, int width, int height);
        byte[] GetThumbnailFromFile(string index, int page, int width, int height);
    }

    /// <summary>
    /// Reference-counted object store behind a document manager.
    /// </summary>
    public interface IImageStorage
    {
        bool ContainsKey(string index);
        void DeleteObject(string index);
        object GetObject(string index);
        void SetObject(string index, object value);
        void AddObjectRef(string index);
    }
}
