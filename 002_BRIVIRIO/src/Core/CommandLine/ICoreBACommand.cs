/*
 * Command-line results exposed as read-only properties (version, flags, culture id and the Apps
 * display option), next to ParseCommandLine, which takes the raw argument array.
 */
using System;

using BRIVIRIO.Common.Config.Data;

namespace BRIVIRIO.Core.CommandLine
{
    public interface ICoreBACommand
    {
        Version AssemblyVersion { get; }
        bool Debug { get; }
        bool FCode { get; }
        bool IgnoreReboot { get; }
        bool DryMode { get; }
        bool Uninstall { get; }
        string CultureId { get; }
        DisplayInAppsOptions DisplayInAppsOption { get; }

        void ParseCommandLine(string[] cmdLineArgs);
    }
}
