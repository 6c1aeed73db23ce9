using System;

namespace CommonUtils.OsDebugLog
{
    /// <summary>
    /// A logger that writes messages at or above its Level.
    /// </summary>
    /// <typeparam name="T">The level type.</typeparam>
    public interface ILogger<T>
    {
        /// <summary>
        /// Messages below this level are dropped.
        /// </summary>
        T Level { get; set; }

        void Log(T level, string message);

        void Log(T level, Exception ex);
    }
}
