using System;
using System.IO;

namespace MPDisplayUtils
{
    /// <summary>
    /// A plain text log: each line holds the time, the level and the message, in folder + name + ".log".
    /// </summary>
    public class MPD2_Log
    {
        private static readonly object WriteLock = new object();
        private string logFile;

        /// <param name="append">false starts the file afresh, dropping the previous run's lines; true adds to it.</param>
        public void StartLogging(string folder, string name, bool append)
        {
            Directory.CreateDirectory(folder);
            logFile = folder + name + ".log";
            if (!append)
                lock (WriteLock)
                    File.WriteAllText(logFile, String.Empty);
        }

        public void Info(string message) { Write("INFO", message); }

        public void Error(string message) { Write("ERROR", message); }

        public void Debug(string message) { Write("DEBUG", message); }

        private void Write(string level, string message)
        {
            if (logFile == null)
                return;
            try
            {
                lock (WriteLock)
                    File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message + Environment.NewLine);
            }
            catch (IOException)
            {
                // A line that cannot be written is lost rather than failing the caller.
            }
        }
    }
}
