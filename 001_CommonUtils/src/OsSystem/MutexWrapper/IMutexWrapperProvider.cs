namespace CommonUtils.OsSystem.MutexWrapper
{
    public interface IMutexWrapperProvider
    {
        /// <summary>
        /// Creates the named mutex, or opens it when it already exists.
        /// </summary>
        IMutexWrapper GetMutexWrapper(bool initialOwner, string name);
    }
}
