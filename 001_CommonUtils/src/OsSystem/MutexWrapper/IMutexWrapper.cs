using System;

namespace CommonUtils.OsSystem.MutexWrapper
{
    /// <summary>
    /// A named system mutex. Ownership belongs to the thread that acquired it, so ReleaseMutex
    /// must be called on that thread.
    /// </summary>
    public interface IMutexWrapper : IDisposable
    {
        /// <summary>
        /// Waits up to timeout milliseconds for the mutex. True when acquired (also when another
        /// owner abandoned it), false on timeout, null when the mutex could not be opened.
        /// </summary>
        bool? WaitOne(int timeout);

        /// <summary>
        /// Releases the mutex once if this wrapper holds it; does nothing otherwise.
        /// </summary>
        void ReleaseMutex();
    }
}
