/*
 * Keeps one process-wide logger. Info and Error both funnel into Write, which appends a line
 * stamped to the millisecond and tagged with its level to a log file under the common
 * application-data folder.
 */
using System;
using System.IO;

namespace launcher
{
    /// <summary>
    /// Process-wide log that appends one line per call, with the time, the level and the message,
    /// to a file beside the database and the preference file.
    /// </summary>
    public class SimpleLogger
    {
        private SimpleLogger()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            logPath = Path.Combine(folder, "Fenlavik 3ds\\launcher.log");
        }

        public static SimpleLogger Instance {
            get
            {
                // The unlocked check skips the lock once an instance exists. The check inside the
                // lock stops two threads that both saw null from each creating one, and volatile
                // keeps the first check from reading a stale null.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new SimpleLogger();
                        }
                    }
                }
                return instance;
            }
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            // The same lock that guards creation serialises appends, so lines from concurrent
            // callers do not interleave.
            lock (syncRoot)
            {
                File.AppendAllText(logPath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }

        private readonly string logPath;
        private static volatile SimpleLogger instance;
        private static object syncRoot = new Object();
    }
}
