/*
 * Puts an AutoResetEvent behind virtual methods, so callers can depend on the interface and
 * subclasses can override signalling.
 */
using System.Threading;

namespace CommonUtils.OsSystem.ResetEventWrapper
{
    public class AutoResetEventWrapper : IAutoResetEventWrapper
    {
        private AutoResetEvent m_autoResetEvent;

        public AutoResetEventWrapper(bool initialState = false)
        {
            // When initialState is true, the first WaitOne returns at once and resets the event.
            m_autoResetEvent = new AutoResetEvent(initialState);
        }

        public virtual void Set()
        {
            m_autoResetEvent.Set();
        }

        public virtual void WaitOne()
        {
            m_autoResetEvent.WaitOne();
        }
    }
}
