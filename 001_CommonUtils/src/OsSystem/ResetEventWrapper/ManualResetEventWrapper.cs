using System.Threading;

namespace CommonUtils.OsSystem.ResetEventWrapper
{
    /// <summary>
    /// Stays signaled after Set until Reset, so every WaitOne in between returns at once.
    /// Methods are virtual so tests can substitute signaling behavior.
    /// </summary>
    public class ManualResetEventWrapper
    {
        private ManualResetEvent m_manualResetEvent;

        public ManualResetEventWrapper(bool initialState)
        {
            m_manualResetEvent = new ManualResetEvent(initialState);
        }

        public virtual void Set()
        {
            m_manualResetEvent.Set();
        }

        public virtual void Reset()
        {
            m_manualResetEvent.Reset();
        }

        public virtual void WaitOne()
        {
            m_manualResetEvent.WaitOne();
        }
    }
}
