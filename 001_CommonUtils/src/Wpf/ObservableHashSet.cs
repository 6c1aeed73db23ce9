using System.Collections.Generic;

namespace CommonUtils.Wpf
{
    /// <summary>
    /// A set of distinct items. The bundle fills it once when built and replaces it instead of
    /// changing it, so it raises no change notices of its own.
    /// </summary>
    public class ObservableHashSet<T> : HashSet<T>
    {
        public ObservableHashSet(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
