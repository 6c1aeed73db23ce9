using System;
using System.Globalization;
using System.IO;

namespace CommonUtils.OsDebugLog
{
    /// <summary>
    /// File logger shared by the whole process through Instance. Each message at or above Level is
    /// appended to LogFilePath as one line with a time stamp and the level; without a path the
    /// message is dropped. Init puts another logger in the place of the singleton.
    /// </summary>
    public class Logger : ILogger<LogLevel>
    {
        private static readonly object s_instanceLock = new object();

        private static ILogger<LogLevel> s_instance;

        // One name per level value: several LogLevel names share a value, and the enum's own ToString
        // would pick any of them.
        private static readonly string[] s_levelNames = { "Trace", "Verbose", "Debug", "Info", "Error", "Fatal" };

        private readonly object m_fileLock = new object();

        /// <summary>
        /// The process-wide logger; a Logger until Init replaces it.
        /// </summary>
        public static ILogger<LogLevel> Instance
        {
            get
            {
                lock (s_instanceLock)
                {
                    return s_instance ??= new Logger();
                }
            }
        }

        /// <summary>
        /// Makes the given logger the process-wide Instance.
        /// </summary>
        public static void Init(ILogger<LogLevel> logger)
        {
            lock (s_instanceLock)
            {
                s_instance = logger;
            }
        }

        public LogLevel Level { get; set; } = LogLevel.Error;

        /// <summary>
        /// File the messages are appended to; its folder is created when missing.
        /// </summary>
        public string LogFilePath { get; set; }

        public void Log(LogLevel level, string message)
        {
            if (level < Level || string.IsNullOrEmpty(LogFilePath))
            {
                return;
            }

            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                DateTime.Now, (int)level >= 0 && (int)level < s_levelNames.Length ? s_levelNames[(int)level] : level.ToString(),
                message, Environment.NewLine);

            try
            {
                lock (m_fileLock)
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(LogFilePath));
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    File.AppendAllText(LogFilePath, line);
                }
            }
            catch (Exception)
            {
                // Logging is called from catch blocks, so a failed write must not throw.
            }
        }

        public void Log(LogLevel level, Exception ex)
        {
            Log(level, ex?.ToString());
        }
    }
}
