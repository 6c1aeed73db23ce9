/*
 * Forwards Set to the EventWaitHandle given to the constructor, signalling the event so waiting
 * threads or processes are released.
 */
using System.Threading;

namespace CommonUtils.OsSystem.EventWaitHandleWrapper
{
    public class EventWaitHandleWrapper : IEventWaitHandleWrapper
    {
        private readonly EventWaitHandle m_eventWaitHandle;

        public EventWaitHandleWrapper(EventWaitHandle eventWaitHandle)
        {
            m_eventWaitHandle = eventWaitHandle;
        }

        public virtual void Set()
        {
            m_eventWaitHandle.Set();
        }
    }
}
