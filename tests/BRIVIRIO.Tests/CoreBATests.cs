/*
 * Runs CoreBA's data parsing and apply completion against Engine objects built from arguments and
 * a host data file in the test output folder. TestCoreBA sets Command and Engine, then calls
 * InitializeBAInterfaces with real parsers, a burn variable provider and its own reset event.
 * ParseData then parses the command line and calls ParseInstallDataConfigurationFiles.
 * JoinApplyStage builds an InstallerModel and an ApplyStage that share the engine, the command and
 * the variable provider.
 */
using BRIVIRIO.Common.Config;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.BurnVariables.Context;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.InstallStages;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.ViewModel;
using CommonUtils.OsCommandLine;
using CommonUtils.OsFiles;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using CommonUtils.OsSystem.ResetEventWrapper;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WixToolset.BootstrapperApplicationApi;
using Xunit;

// Mono's configuration system is not safe when two test classes first load schema-checked XML at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRIVIRIO.Tests
{
    // CoreBA on the engine stand-in. Its OnCreate cannot be compiled under Mono (it builds
    // CommonUtils.Wpf.WpfWindowWrapperProvider, whose signature names a PresentationFramework
    // Window), so the test gives CoreBA the services OnCreate gives it for this step, then runs
    // CoreBA's own ParseInstallDataConfigurationFiles. Under Mono it needs MONO_IOMAP=all.
    public class CoreBATests : IDisposable
    {
        private class TestCoreBA : CoreBA
        {
            /// <summary>
            /// Command and Engine are set before InitializeBAInterfaces, because the localization
            /// parser and the variable provider are built from Command and the engine.
            /// </summary>
            public TestCoreBA(Engine engine)
            {
                Command = engine.Command;
                Engine = engine;
                var xmlDocumentWrapperProvider = new XmlDocumentWrapperProvider();
                InitializeBAInterfaces(new CoreBAContext
                {
                    BADataParser = new BADataParser(xmlDocumentWrapperProvider),
                    BundleDefinitionParser = new BundleDefinitionParser(xmlDocumentWrapperProvider),
                    BundleSettingsParser = new BundleSettingsParser(xmlDocumentWrapperProvider),
                    LocalizationParser = new LocalizationParser(xmlDocumentWrapperProvider, Command.BootstrapperWorkingFolder),
                    BurnVariableProvider = new BurnVariableProvider(new BurnVariableProviderContext { Engine = engine, FileSystem = new FileSystem(new DirectoryInfoWrapper()), BootstrapperCommand = Command }),
                    CoreBACommand = new CoreBACommand(new CommandLineParser()),
                    BAManualResetEventWrapper = BAClosed
                });
                // Points at the XSD copied under the working folder, the same path
                // BundleSettingsParserTests uses.
                _bundleSettingsSchemaFilePath = Path.Combine(Command.BootstrapperWorkingFolder, "Core", "CustomBAConfig", "Data", "Schema", "BundleSettingsSchema.xsd");
            }

            /// <summary>
            /// Given to CoreBA as its closing event; the restart test waits on it to confirm that
            /// closing the window signals it.
            /// </summary>
            public ManualResetEventWrapper BAClosed { get; } = new ManualResetEventWrapper(false);

            public InstallDataContext ParseData(params string[] args)
            {
                // Parses into the command object CoreBA received, so '-lang' chooses the culture
                // for the parse that follows.
                _coreBACommand.ParseCommandLine(args);
                return ParseInstallDataConfigurationFiles();
            }

            // The model and the apply stage as Run joins them, with CoreBA as their interaction
            // service; the bundle data is left out, as it holds WPF values that Mono cannot load.
            public (IInstallerModel, ApplyStage) JoinApplyStage()
            {
                var model = new InstallerModel(new InstallerModelContext { InstallDataContext = new InstallDataContext(), InteractionService = this, Engine = Engine, BootstrapperCommand = Command, BurnVariableProvider = _burnVariableProvider });
                return (model, new ApplyStage(new InstallStageContext { InteractionService = this, Engine = Engine, InstallerModel = model, BurnVariableProvider = _burnVariableProvider, BootstrapperCommand = Command }));
            }
        }

        // The window's view model; its Init builds WPF values that Mono cannot load, so the model
        // is handed in directly.
        private class TestInstallWindowViewModel : InstallWindowViewModel
        {
            public TestInstallWindowViewModel(IInstallerModel installerModel)
            {
                // Only the model is set; the test only calls CloseWindow on this object.
                _installerModel = installerModel;
            }
        }

        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            // The folder only holds the engine log and is never created here, hence the existence
            // check.
            if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
        }

        private TestCoreBA Create(string baDataFile, params string[] variables)
        {
            // WixBundleLog comes first, followed by the test's own variable assignments.
            var engine = new Engine(new[] { "WixBundleLog=" + Path.Combine(m_folder, "bundle.log") }.Concat(variables).ToArray(),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, baDataFile));
            return new TestCoreBA(engine);
        }

        /// <summary>
        /// The rows cover an exact locale, another region of the same language and an unrelated
        /// language; each expects the en-us tables.
        /// </summary>
        [Theory]
        [InlineData("en-US")] // a locale of the bundle
        [InlineData("en-gb")] // same language: the primary locale
        [InlineData("fr-fr")] // no match: the default culture
        public void ParseInstallDataConfigurationFiles_SampleBundle_JoinsAllParsers(string lang)
        {
            InstallDataContext data = Create(ManagedBootstrapperApplication.BootstrapperApplicationDataFileName, "UseBundleSettings=1").ParseData("-lang", lang);

            Assert.Equal(new[] { "Pre_Install", "MainMsi", "WifiDriver" }, data.Bundle.Packages.Keys);
            Assert.Equal(new[] { "Pre_Install", "MainMsi", "WifiDriver" }, data.BundleDefinition.Packages.Keys);
            Assert.Equal("Full", ((SetupFlags)data.BundleSettings.SetupFlags).InstallationMode);
            // Lowercase en-us is expected for every row, including 'en-US'.
            Assert.Equal("en-us", data.LocalizationProvider.CultureId);
            Assert.Equal("Sample Bundle", data.LocalizationProvider.GetString("IDS_Bundle_Title"));
            Assert.Equal("Cancel", data.LocalizationProvider.GetString("IDS_BootStrapper_Cancel"));
            Assert.True(File.Exists(data.LocalizationProvider.LicenseFilePath));
        }

        [Fact]
        public void ApplyComplete_RestartPending_ClosingTheWindow_ReleasesTheWaitWithoutRestart()
        {
            TestCoreBA ba = Create(ManagedBootstrapperApplication.BootstrapperApplicationDataFileName);
            (IInstallerModel model, ApplyStage applyStage) = ba.JoinApplyStage();
            // Marks a restart as needed before ApplyComplete, so the stage stops in Finalize until
            // the window closes.
            model.RebootRequired = true;
            var args = new ApplyCompleteEventArgs();

            // ApplyComplete blocks, so it runs on a pool thread. The test waits up to 5 s for
            // Finalize, then checks that the call is still blocked after 300 ms.
            Task apply = Task.Run(() => applyStage.ApplyComplete(null, args));
            Assert.True(SpinWait.SpinUntil(() => model.State == InstallerState.Finalize, 5000));
            Assert.False(apply.Wait(300));

            // Closing the window is expected to release ApplyComplete without choosing Restart,
            // keep the return code as RebootRequired and signal BAClosed.
            new TestInstallWindowViewModel(model).CloseWindow();

            Assert.True(apply.Wait(5000));
            Assert.NotEqual(BOOTSTRAPPER_APPLYCOMPLETE_ACTION.Restart, args.Action);
            Assert.Equal(BAReturnCode.RebootRequired, model.ReturnCode);
            Assert.True(Task.Run(ba.BAClosed.WaitOne).Wait(5000));
        }

        [Fact]
        public void ParseInstallDataConfigurationFiles_WithoutUseBundleSettings_LeavesSettingsOut()
        {
            // Without UseBundleSettings=1 among the variables, the settings are expected to stay
            // null.
            Assert.Null(Create(ManagedBootstrapperApplication.BootstrapperApplicationDataFileName).ParseData().BundleSettings);
        }

        [Fact]
        public void ParseInstallDataConfigurationFiles_MissingHostData_Throws()
        {
            // A missing host data file is expected to surface as TaskSchedulerException rather
            // than as a file error.
            Assert.Throws<TaskSchedulerException>(() => Create("Missing.xml").ParseData("-lang", "en-us"));
        }
    }
}
