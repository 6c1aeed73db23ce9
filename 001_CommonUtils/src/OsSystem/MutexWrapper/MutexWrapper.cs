using System;
using System.Security.AccessControl;
using System.Threading;

namespace CommonUtils.OsSystem.MutexWrapper
{
    /// <summary>
    /// Wraps a named <see cref="Mutex"/> and counts its own acquisitions, so ReleaseMutex never
    /// throws for a mutex this wrapper does not hold. A mutex created by another account (such
    /// as Global\_MSIExecute) is opened with only the rights needed to wait and release.
    /// </summary>
    public class MutexWrapper : IMutexWrapper
    {
        private readonly Mutex m_mutex;
        private int m_ownedCount;

        public MutexWrapper(bool initialOwner, string name)
        {
            try
            {
                m_mutex = new Mutex(initialOwner, name, out bool createdNew);
                m_ownedCount = initialOwner && createdNew ? 1 : 0;
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    m_mutex = Mutex.OpenExisting(name, MutexRights.Synchronize | MutexRights.Modify);
                }
                catch (Exception)
                {
                    m_mutex = null;
                }
            }
        }

        public virtual bool? WaitOne(int timeout)
        {
            if (m_mutex == null)
            {
                return null;
            }

            bool acquired;
            try
            {
                acquired = m_mutex.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended without releasing; the wait still grants ownership.
                acquired = true;
            }

            if (acquired)
            {
                m_ownedCount++;
            }
            return acquired;
        }

        public virtual void ReleaseMutex()
        {
            if (m_ownedCount > 0)
            {
                m_mutex.ReleaseMutex();
                m_ownedCount--;
            }
        }

        public void Dispose()
        {
            m_mutex?.Dispose();
        }
    }
}
