/*
 * Lets code block on WaitOne until Set signals, through any implementation.
 */
namespace CommonUtils.OsSystem.ResetEventWrapper
{
    public interface IAutoResetEventWrapper
    {
        void WaitOne();
        void Set();
    }
}
