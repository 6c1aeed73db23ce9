namespace CommonUtils.OsSystem.EventWaitHandleWrapper
{
    /// <summary>
    /// A named system event that other processes can wait on.
    /// </summary>
    public interface IEventWaitHandleWrapper
    {
        void Set();
    }
}
