/*
 * Pairs a storage key in a document manager with an optional thumbnail and an optional file path.
 * The thumbnail is encoded to bytes once, in the constructor, and each call to GetThumbnailImage
 * decodes a new Bitmap from those bytes. The full image is fetched from the document manager by
 * key only when it is requested.
 */
using System.Drawing;
using System.IO;
using BelreTo.Interface;

namespace BelreTo.Data
{
    public class StorageItem
    {
        public IDocumentManager DocumentManager;
        public string StorageKey;
        private byte[] _thumbnail;
        public string FilePath;

        public StorageItem(IDocumentManager documentManager, string key, Image thumbnail)
        {
            DocumentManager = documentManager;
            StorageKey = key;
            // A null thumbnail leaves _thumbnail null, so call GetThumbnailImage only on items
            // built with a thumbnail.
            if (thumbnail != null)
                _thumbnail = ByteArrayFromImage(thumbnail);
        }

        public StorageItem(IDocumentManager documentManager, string key, Image thumbnail, string filePath)
            : this(documentManager, key, thumbnail)
        {
            FilePath = filePath;
        }

        #region "Private methods"

        private byte[] ByteArrayFromImage(Image img)
        {
            var converter = new ImageConverter();
            return (byte[]) converter.ConvertTo(img, typeof (byte[]));
        }

        #endregion

        #region "Public methods"

        public Bitmap GetThumbnailImage()
        {
            return (Bitmap) Image.FromStream(new MemoryStream(_thumbnail));
        }

        public Bitmap GetOrginalBitmap()
        {
            // Returns null rather than throwing when the manager has no entry for the key.
            if (DocumentManager.ContainsKey(StorageKey))
                return (Bitmap) Image.FromStream(new MemoryStream(DocumentManager.GetObject(StorageKey)));
            return null;
        }
    }

    #endregion
}
