/*
 * Creates a new EventWaitHandle with the given initial state, reset mode and name on each call,
 * then wraps it.
 */
using System.Threading;

namespace CommonUtils.OsSystem.EventWaitHandleWrapper
{
    public class EventWaitHandleWrapperProvider : IEventWaitHandleWrapperProvider
    {
        public virtual IEventWaitHandleWrapper GetEventWaitHandleWrapper(bool initialState, EventResetMode mode, string name)
        {
            return new EventWaitHandleWrapper(new EventWaitHandle(initialState, mode, name));
        }
    }
}
