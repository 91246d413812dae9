using System.Collections.Generic;
using System.Drawing;
using BelreTo.Controls;
using BelreTo.Interface;
using Xunit;

namespace Traversal.Tests
{
    public class ImageListViewTests
    {
        [Fact]
        public void AddedImageGetsAnItemAndAStoredKey()
        {
            var documents = new MemoryDocuments();
            using (var view = new TwImageListView { Size = new Size(600, 160), DocumentManager = documents })
            using (var image = new Bitmap(40, 30))
            {
                int counted = 0;
                view.OnItemCountChanged += (s, e) => counted++;

                view.AddImage(image);

                Assert.Single(view.Items);
                string key = view.Items[0].StorageKey;
                Assert.False(string.IsNullOrEmpty(key));
                Assert.True(documents.ContainsKey(key));
                Assert.Equal(new Size(40, 30), view.Items[0].GetOrginalBitmap().Size);
                Assert.Equal(1, counted);
            }
        }
    }

    /// <summary>A document manager holding the encoded images in memory.</summary>
    internal class MemoryDocuments : IDocumentManager
    {
        private readonly Dictionary<string, byte[]> objects = new Dictionary<string, byte[]>();

        public int GetNumberOfPages(string index) { return 1; }
        public void ReleaseDocument(string index) { }
        public void ExtractPage(string index, int sourcePageIndex, int destPageIndex) { }
        public void DeleteObject(string index) { objects.Remove(index); }
        public byte[] GetObject(string index) { return objects[index]; }
        public void SetObject(string index, object value) { objects[index] = (byte[])value; }
        public void AddObjectRef(string index) { }
        public bool ContainsKey(string index) { return objects.ContainsKey(index); }
        public byte[] GetThumbnail(string index, int width, int height) { return objects[index]; }
        public byte[] GetThumbnailFromFile(string index, int page, int width, int height) { return null; }
    }
}
