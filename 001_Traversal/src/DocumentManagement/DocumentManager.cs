/*
 * Keeps one shared document manager that stores byte arrays in a reference-counted ImageStore and
 * makes resized thumbnails from them. Instance() creates the object on first use with a null test
 * before and after taking a lock, so two threads racing on the first call still get one object.
 * The lock object comes from the static constructor. Store calls check ContainsKey first, so a
 * missing key is skipped or read as null. A repeated SetObject for a key adds a reference instead
 * of replacing the value.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using BelreTo.Interface;
using BelreTo.Utils;
using w;

namespace DocumentManagement
{
	internal class DocumentManager : IDocumentManager
	{
        /// <summary>
        /// Each manager owns its own store. Because Instance() hands out one object, all callers
        /// share this store.
        /// </summary>
        private IImageStorage imageStorage = new ImageStore();

        private static DocumentManager instance;

        private static readonly object instanceLock;

        private object syncRoot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DocumentManager Instance()
        {
            // The outer test skips the lock once the instance exists. The inner test at the next
            // check covers a thread that waited on the lock while another thread created the
            // instance.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new DocumentManager();
                    }
                }
            }
            return instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenDocument(string index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNumberOfPages(string index)
        {
            throw new Exception(ResourceStrings.bfv(33480));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseDocument(string index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExtractPage(string index, int sourcePageIndex, int destPageIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteObject(string index)
        {
            if (this.imageStorage.ContainsKey(index))
            {
                this.imageStorage.DeleteObject(index);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetObject(string index)
        {
            if (this.imageStorage.ContainsKey(index))
            {
                // The cast throws InvalidCastException if SetObject stored something other than a
                // byte array under this key.
                return (byte[])this.imageStorage.GetObject(index);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetObject(string index, object value)
        {
            // For an existing key the new value is dropped. Two SetObject calls for "a" leave
            // count 2, so "a" stays stored until DeleteObject has been called twice.
            if (this.imageStorage.ContainsKey(index))
            {
                this.imageStorage.AddObjectRef(index);
            }
            else
            {
                this.imageStorage.SetObject(index, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddObjectRef(string index)
        {
            this.imageStorage.AddObjectRef(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(string index)
        {
            return this.imageStorage.ContainsKey(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetThumbnail(string index, int width, int height)
        {
            // A missing key makes GetObject return null, and MemoryStream then throws
            // ArgumentNullException. The stored bytes must decode to an image that casts to
            // Bitmap.
            Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream((byte[])this.imageStorage.GetObject(index)));
            Bitmap resized = BelreTo.Utils.TwUtil.ResizeBitmap(bitmap, width, height, true, PixelFormat.Format32bppArgb);
            // The source is released once the resized copy exists, and the copy is released after
            // it has been turned into bytes.
            bitmap.Dispose();
            byte[] result = BelreTo.Utils.TwUtil.ImageToByte(resized);
            resized.Dispose();
            GC.Collect();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetThumbnailFromFile(string index, int page, int width, int height)
        {
            // The lookup key is the document key, a separator string and the page number. Page
            // images must be stored under that same composed key for the lookup to find them.
            string pageKey = index + ResourceStrings.bfv(33516) + page;
            return this.GetThumbnail(pageKey, width, height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DocumentManager()
        {
            instance = null;
            // The static constructor runs before Instance() is first called, so the lock object is
            // never null there.
            instanceLock = new object();
        }
    }
}
