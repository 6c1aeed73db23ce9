/*
 * Builds a new MutexWrapper on each call; the wrapper handles creating or opening the mutex.
 */
namespace CommonUtils.OsSystem.MutexWrapper
{
    public class MutexWrapperProvider : IMutexWrapperProvider
    {
        public virtual IMutexWrapper GetMutexWrapper(bool initialOwner, string name)
        {
            return new MutexWrapper(initialOwner, name);
        }
    }
}
