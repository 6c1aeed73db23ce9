using System.Threading;

namespace CommonUtils.OsSystem.EventWaitHandleWrapper
{
    public interface IEventWaitHandleWrapperProvider
    {
        /// <summary>
        /// Creates the named event, or opens it when another process already created it.
        /// </summary>
        IEventWaitHandleWrapper GetEventWaitHandleWrapper(bool initialState, EventResetMode mode, string name);
    }
}
