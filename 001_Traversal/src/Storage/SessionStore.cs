/*
 * Holds process-wide session state reached through GetInstance, which creates the single instance
 * on its first call. Construction builds a session logger whose folder is a new directory under
 * the system temp path, so the temp folder exists from the first GetInstance on. LogMessage writes
 * each message to both the shared logger and this session logger. SaveImage numbers bitmaps into
 * the temp folder, and DeleteTempFolder removes the folder with its contents.
 */
using System;
using System.IO;
using Configuration;

namespace Storage
{
    class SessionStore
    {
        private Logger logger = null;
        private String tempFolder = String.Empty;
        /// <summary>
        /// Counts successful saves and supplies the number in the next image name.
        /// </summary>
        private int imageCounter = 0;

        private static SessionStore instance;

        private SessionStore()
        {
            logger = CreateLogger();
        }

        public static SessionStore GetInstance()
        {
            if (instance == null)
                instance = new SessionStore();
            return instance;
        }

        public String GetTempFolder()
        {
            return tempFolder;
        }

        private String GetOrCreateTempFolder()
        {
            // The folder is built once, and later calls return the cached path.
            if (tempFolder.Length > 0)
                return tempFolder;

            // The name comes from formatting the current time, and a directory that already exists
            // is reused.
            tempFolder = Path.GetTempPath() + string.Format(w.ResourceStrings.bfv(38190), DateTime.Now);
            if (!System.IO.Directory.Exists(tempFolder))
                System.IO.Directory.CreateDirectory(tempFolder);
            return tempFolder;
        }

        private Logger CreateLogger()
        {
            Logger sessionLogger = Logger.Create();

            sessionLogger.Settings.SetEnabled(true);
            sessionLogger.Settings.SetFileName(w.ResourceStrings.bfv(38252));
            sessionLogger.Settings.SetFolder(GetOrCreateTempFolder());
            sessionLogger.Settings.SetLevel(LogLevel.atz);

            return sessionLogger;
        }

        internal void LogMessage(String message)
        {
            Logger.GetShared().Write(message, LogLevel.atz, true);

            if (logger != null)
                logger.Write(message, LogLevel.atz, true);
        }

        internal void SaveImage(System.Drawing.Bitmap bitmap)
        {
            try
            {
                String fileName = string.Format(w.ResourceStrings.bfv(38280), imageCounter);
                // A name that leaves no place for the number gets it appended, so the captures
                // stay numbered.
                if (fileName == w.ResourceStrings.bfv(38280))
                    fileName += imageCounter;
                fileName = Path.Combine(tempFolder, fileName);
                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                // The counter goes up only after Save returns, so a failed save reuses the same
                // number next time.
                imageCounter++;
            }
            catch (Exception ex)
            {
                Logger.GetShared().Write(w.ResourceStrings.bfv(38308) + ex.Message, LogLevel.atz, true);
            }
        }

        internal void DeleteTempFolder()
        {
            try
            {
                // The recursive delete also removes the session log written into this folder, and
                // failures are only logged.
                if (System.IO.Directory.Exists(tempFolder))
                    System.IO.Directory.Delete(tempFolder, true);
            }
            catch (Exception ex)
            {
                Logger.GetShared().Write(w.ResourceStrings.bfv(38374) + ex.Message, LogLevel.atz, true);
            }
        }
    }
}
