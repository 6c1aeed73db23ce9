/*
 * Groups the bundle version, bootstrapper bundle, bundle definition and settings with the burn
 * variable, localization and file system services in one record with init-only properties, so a
 * built instance is changed only by copying it with a with expression.
 */
using CommonUtils.OsFiles;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.Localization;
using System;

namespace BRIVIRIO.MVVM.Model.Context
{
    public record BundleContext
    {
        public Version? Version { get; init; }
        public BABundle? BABundle { get; init; }
        public BundleDefinitionBase? BundleDefinition { get; init; }
        public BundleSettings? BundleSettings { get; init; }
        public IBurnVariableProvider? BurnVariableProvider { get; init; }
        public ILocalizationProvider? LocalizationProvider { get; init; }
        /// <summary>
        /// The only property not declared nullable.
        /// </summary>
        public IFileSystem FileSystem { get; init; }
    }
}
