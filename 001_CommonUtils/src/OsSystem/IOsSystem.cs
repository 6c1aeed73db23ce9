using System;

namespace CommonUtils.OsSystem
{
    /// <summary>
    /// Operating system queries, behind an interface so callers can be tested on any OS version.
    /// </summary>
    public interface IOsSystem
    {
        /// <summary>
        /// The true version of the running OS (e.g. 10.0.22631), not the compatibility value 6.2
        /// that Windows reports to programs without a manifest.
        /// </summary>
        Version GetOSVersion();
    }
}
