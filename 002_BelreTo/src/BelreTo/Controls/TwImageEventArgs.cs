/*
 * Carries an image's numeric id, storage key and full file path as event data, set once in the
 * constructor and exposed only through read-only getters.
 */
using System;
using System.Windows.Forms;

namespace BelreTo.Controls
{
    public class TwImageEventArgs : EventArgs
    {
        private string sFileFullPath;
        private string sStorageKey;
        private int iImageId;

        /// <summary>
        /// Values are stored exactly as passed, without null or range checks, so handlers can
        /// receive null strings or any id.
        /// </summary>
        public TwImageEventArgs(int imageId, string storageKey, string fileFullPath)
        {
            iImageId = imageId;
            sStorageKey = storageKey;
            sFileFullPath = fileFullPath;
        }

        public string StorageKey
        {
            get
            {
                return this.sStorageKey;
            }
        }

        public int ImageId
        {
            get
            {
                return this.iImageId;
            }
        }

        public string FileFullPath
        {
            get
            {
                return this.sFileFullPath;
            }
        }
    }
}
