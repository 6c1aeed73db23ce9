/*
 * Runs one PowerShell query per call and turns its XML output into the highest package Version
 * found. IsAppInstalled is only a non-null check on GetAppVersion, so both cost one PowerShell
 * run. A failed query, a missing output file or no matching package all give null.
 */
using CommonUtils.OsDebugLog;
using CommonUtils.OsExecute;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using CommonUtils.OsSystem.UWP.Data;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace CommonUtils.OsSystem.UWP
{
    /// <summary>
    /// Asks Windows PowerShell for the installed packages: Get-AppxPackage for the current user,
    /// Get-AppxProvisionedPackage for the machine (needs an elevated process). The versions found
    /// are saved as XML to a temporary file and read back through the XML document wrapper.
    /// </summary>
    public class AppInstallerWrapper : IAppInstallerWrapper
    {
        /// <summary>
        /// Size limit of 1 MiB passed to the XML load.
        /// </summary>
        private const int MAX_XML_SIZE = 1048576;
        /// <summary>
        /// ConvertTo-Xml writes each object as an Object element holding Property elements named by
        /// Name; this XPath selects the Version ones.
        /// </summary>
        private const string XML_PATH_VERSIONS = "/Objects/Object/Property[@Name='Version']";

        private readonly ILogger<LogLevel> m_logger;
        private readonly IOsExecute m_osExecute;
        private readonly IXmlDocumentWrapperProvider m_xmlDocumentWrapperProvider;

        public AppInstallerWrapper(AppInstallerWrapperContext context)
        {
            m_logger = context.Logger;
            m_osExecute = context.OsExecute;
            m_xmlDocumentWrapperProvider = context.XmlDocumentWrapperProvider;
        }

        public virtual bool IsAppInstalled(string name, bool perMachine)
        {
            return GetAppVersion(name, perMachine) != null;
        }

        public virtual Version GetAppVersion(string name, bool perMachine)
        {
            // A fresh GUID file name per call keeps concurrent queries from overwriting each
            // other's output.
            string xmlPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            string query = perMachine
                ? $"Get-AppxProvisionedPackage -Online | Where-Object DisplayName -eq '{name}'"
                : $"Get-AppxPackage -Name '{name}'";
            // Single quotes in the path are doubled to fit inside PowerShell's single-quoted
            // string literal.
            string command = $"({query} | Select-Object Version | ConvertTo-Xml -NoTypeInformation).Save('{xmlPath.Replace("'", "''")}')";

            try
            {
                int exitCode = m_osExecute.Run("powershell.exe", $"-NoProfile -NonInteractive -ExecutionPolicy Bypass -Command \"{command}\"", out Process process, true);
                process?.Dispose();
                // A failed run is logged as an error but returns the same null as "not installed".
                if (exitCode != 0 || !File.Exists(xmlPath))
                {
                    m_logger.Log(LogLevel.Error, $"App package query for '{name}' (perMachine = {perMachine}) failed with exit code {exitCode}.");
                    return null;
                }

                IXmlDocumentWrapper xmlDocumentWrapper = m_xmlDocumentWrapperProvider.GetXmlDocumentWrapper();
                xmlDocumentWrapper.Load(xmlPath, MAX_XML_SIZE, DtdProcessing.Prohibit);

                Version highestVersion = null;
                foreach (XmlNode versionNode in xmlDocumentWrapper.SelectNodes(XML_PATH_VERSIONS, new XmlNamespaceManager(xmlDocumentWrapper.GetNameTable())))
                {
                    var version = new Version(versionNode.InnerText);
                    if (highestVersion == null || version > highestVersion)
                    {
                        highestVersion = version;
                    }
                }
                m_logger.Log(LogLevel.Verbose, $"App package '{name}' (perMachine = {perMachine}): version {highestVersion?.ToString() ?? "not installed"}.");
                return highestVersion;
            }
            finally
            {
                // File.Delete does nothing when the file is missing, so the failure path also
                // passes through here.
                File.Delete(xmlPath);
            }
        }
    }
}
