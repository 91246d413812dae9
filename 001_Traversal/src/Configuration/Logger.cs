using System;
using System.IO;

namespace Configuration
{
    /// <summary>
    /// Severity of a log message; a logger writes the messages at or above its level.
    /// </summary>
    enum LogLevel
    {
        atz
    }

    /// <summary>
    /// The program's log: timestamped lines appended to a file.
    /// </summary>
    class Logger
    {
        private static Logger shared;
        private readonly object syncRoot = new object();

        public LoggerSettings Settings { get; } = new LoggerSettings();

        /// <summary>
        /// Makes a new logger, disabled until its settings enable it.
        /// </summary>
        public static Logger Create()
        {
            return new Logger();
        }

        /// <summary>
        /// The shared logger, writing to the temp folder.
        /// </summary>
        public static Logger GetShared()
        {
            if (shared == null)
            {
                shared = new Logger();
                shared.Settings.SetEnabled(true);
                shared.Settings.SetFileName(AppDomain.CurrentDomain.FriendlyName + ".log");
                shared.Settings.SetFolder(Path.GetTempPath());
            }
            return shared;
        }

        /// <summary>
        /// Writes one timestamped line; append false starts the file anew.
        /// </summary>
        public void Write(string message, LogLevel level, bool append)
        {
            if (!Settings.Enabled || level < Settings.Level || Settings.FileName == null)
                return;
            lock (syncRoot)
            {
                try
                {
                    string path = Path.Combine(Settings.Folder ?? "", Settings.FileName);
                    using (StreamWriter writer = new StreamWriter(path, append))
                        writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    class LoggerSettings
    {
        public bool Enabled { get; private set; }
        public string FileName { get; private set; }
        public string Folder { get; private set; }
        public LogLevel Level { get; private set; }

        public void SetEnabled(bool enabled) { Enabled = enabled; }
        public void SetFileName(string fileName) { FileName = fileName; }
        public void SetFolder(string folder) { Folder = folder; }
        public void SetLevel(LogLevel level) { Level = level; }
    }
}
