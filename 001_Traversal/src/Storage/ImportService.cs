using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BelreTo.Data;
using BelreTo.Forms;

namespace Storage
{
    /// <summary>
    /// What the main window records for its caller: the dialog mode it ends in and the last
    /// complete error.
    /// </summary>
    static class ErrorState
    {
        public static MivaToNS.DialogSwitch DialogMode;
        public static bool EmailReadyErr;
        public static Exception CompleteErr { get; private set; }

        public static void SetCompleteErr(Exception exception)
        {
            CompleteErr = exception;
        }
    }

    /// <summary>
    /// Numbered import sessions: each session's images go into its own folder. A run's first
    /// session follows the highest session folder an earlier run left.
    /// </summary>
    class ImportService
    {
        private static ImportService instance;
        private int session = 1;
        private bool ended;
        private bool started;

        public static ImportService GetInstance()
        {
            if (instance == null)
                instance = new ImportService();
            return instance;
        }

        public bool IsEnded
        {
            get { return ended; }
        }

        /// <summary>
        /// The folder of the current session under the given folder.
        /// </summary>
        public string GetSessionFolder(string folder)
        {
            if (!started)
            {
                started = true;
                session += HighestSession(folder);
            }
            return Path.Combine(folder, "Session" + session);
        }

        private static int HighestSession(string folder)
        {
            int highest = 0;
            foreach (string directory in Directory.GetDirectories(folder, "Session*"))
            {
                int number;
                if (int.TryParse(Path.GetFileName(directory).Substring("Session".Length), out number) && number > highest)
                    highest = number;
            }
            return highest;
        }

        public void NextSession()
        {
            session++;
            ended = false;
        }

        public void EndSession()
        {
            ended = true;
        }
    }

    /// <summary>
    /// Hands captured images on: writes each item's image as a file into the current import
    /// session's folder beside the user-data file.
    /// </summary>
    class StorageImporter
    {
        private static StorageImporter instance;

        public static StorageImporter GetInstance()
        {
            if (instance == null)
                instance = new StorageImporter();
            return instance;
        }

        public List<string> Import(List<StorageItem> items, string userDataPath, bool noPrompt)
        {
            List<string> files = new List<string>();
            if (!noPrompt && TwMessageBox.Show("Import " + items.Count + " image(s)?", Application.ProductName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return files;

            // An import after the session ended starts the next one.
            if (ImportService.GetInstance().IsEnded)
                ImportService.GetInstance().NextSession();
            string folder = ImportService.GetInstance().GetSessionFolder(Path.GetDirectoryName(userDataPath));
            Directory.CreateDirectory(folder);
            foreach (StorageItem item in items)
            {
                string file = Path.Combine(folder, "Image" + (Directory.GetFiles(folder).Length + 1) + ".png");
                using (System.Drawing.Bitmap image = item.GetOrginalBitmap())
                    image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                files.Add(file);
            }
            return files;
        }
    }
}
