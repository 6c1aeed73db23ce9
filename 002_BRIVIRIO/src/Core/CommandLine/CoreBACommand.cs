/*
 * Registers CoreBA's command-line switches and value options on a supplied parser, then turns
 * parse results into typed properties. The constructor reads the assembly version and registers
 * five switches and two value options. ParseCommandLine must be called afterwards to fill the
 * properties. Before that, every switch reads false, CultureId is null and DisplayInAppsOption
 * holds its default. The option ids passed at registration are the same constants later used to
 * query the parser, so the two must stay in step.
 */
using CommonUtils.OsCommandLine;
using System;
using System.Reflection;

namespace BRIVIRIO.Core.CommandLine
{
	public class CoreBACommand : ICoreBACommand
	{
		// Program settings
		private const string CMD_ProgramName = "CoreBA";

		/// <summary>
		/// Passed to the parser with the program name and version.
		/// </summary>
		private const string CMD_ProgramDescription =
			"CoreBA is a DLL that is loaded by Wix's Burn engine. The engine provides the BA an interface to control the engine called IBootstrapperEngine. The engine expects the BA to provide an interface called IBootstrapperApplication so the engine can provide progress.";

		internal const string CMD_DEBUG_DESC =
			"Debug mode";

		internal const string CMD_DEBUG_ID =
			"debug";

		internal const string CMD_DEBUG_PARAMS =
			"dbg|debug";

		internal const string CMD_DRY_MODE_DESC =
			"Don't install/uninstall INFs";

		internal const string CMD_DRY_MODE_ID =
			"drymode";

		internal const string CMD_DRY_MODE_PARAMS =
			"dry|drymode";

		internal const string CMD_FCODE_DESC =
			"Override install blocking mechanism";

		internal const string CMD_FCODE_ID =
			"fcode";

		internal const string CMD_FCODE_PARAMS =
			"fcode";

		internal const string CMD_IGNORE_REBOOT_DESC =
			"Ignore reboot";

		internal const string CMD_IGNORE_REBOOT_ID =
			"ignorereboot";

		internal const string CMD_IGNORE_REBOOT_PARAMS =
			"ignorereboot";

		internal const string CMD_LANG_DESC =
			"Change installer language";

		internal const string CMD_LANG_ID =
			"lang";

		internal const string CMD_LANG_PARAMS =
			"lang";

		internal const string CMD_UNINSTALL_DESC =
			"Uninstall bundle";

		internal const string CMD_UNINSTALL_ID =
			"uninstall";

		internal const string CMD_UNINSTALL_PARAMS =
			"u|uninstall";

		internal const string CMD_BUNDLE_DISP_IN_APPS_DESC =
			"Display bundle in Apps & Features";

		internal const string CMD_BUNDLE_DISP_IN_APPS_ID =
			"bundleDisplayInApps";

		internal const string CMD_BUNDLE_DISP_IN_APPS_PARAMS =
			"disp|display";

		/// <summary>
		/// Set only in InitCommandLineParser and used by every later parse and query.
		/// </summary>
		private ICommandLineParser _commandLineParser;

		internal const string CMD_VALUE_YES =
			"yes";

		internal const string CMD_VALUE_NO =
			"no";

		public Version AssemblyVersion { get; private set; }

		public bool Debug { get; private set; }

		public bool FCode { get; private set; }

		public bool IgnoreReboot { get; private set; }

		public bool DryMode { get; private set; }

		public bool Uninstall { get; private set; }

		public string CultureId { get; private set; }

		/// <summary>
		/// YES or NO when the option is given, UNSPECIFIED when it is absent.
		/// </summary>
		public BRIVIRIO.Common.Config.Data.DisplayInAppsOptions DisplayInAppsOption { get; private set; }

		// Constructor

		public CoreBACommand(ICommandLineParser cmdParser)
		{
			// Must come before InitCommandLineParser, which calls AssemblyVersion.ToString() for
			// the parser's version text.
			AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

			// init cmd line parser
			InitCommandLineParser(cmdParser);
		}

		// Public Methods

		public virtual void ParseCommandLine(string[] cmdLineArgs)
		{
			// parse user input
			CommandLineParserReturnCode parserReturnCode =
				_commandLineParser.Parse(cmdLineArgs, true);

			// Any code other than PARSER_NO_ERROR becomes an ArgumentException carrying that code,
			// and no property is updated.
			if (parserReturnCode != CommandLineParserReturnCode.PARSER_NO_ERROR)
			{
				throw new ArgumentException(
					string.Format("Failed to parse command line, error code: {0}", parserReturnCode));
			}

			// Runs only after a successful parse.
			FillKnownArguments();
		}

		// Helper Methods (Private)

		private void FillKnownArguments()
		{
			// Reused for every switch; each IsSwitchSet must assign it through out, so one
			// switch's value cannot carry into the next.
			bool boolValue = false;

			_commandLineParser.IsSwitchSet(CMD_DEBUG_ID, out boolValue);
			Debug = boolValue;

			_commandLineParser.IsSwitchSet(CMD_FCODE_ID, out boolValue);
			FCode = boolValue;

			_commandLineParser.IsSwitchSet(CMD_IGNORE_REBOOT_ID, out boolValue);
			IgnoreReboot = boolValue;

			_commandLineParser.IsSwitchSet(CMD_DRY_MODE_ID, out boolValue);
			DryMode = boolValue;

			_commandLineParser.IsSwitchSet(CMD_UNINSTALL_ID, out boolValue);
			Uninstall = boolValue;

			bool isSet = false;

			// CultureId is assigned only when lang is given; otherwise it keeps any earlier value,
			// which is null on the first parse.
			_commandLineParser.IsValueSet(CMD_LANG_ID, out isSet);
			if (isSet == true)
			{
				string value;
				_commandLineParser.GetValue(CMD_LANG_ID, out value);
				CultureId = value;
			}

			// Unlike CultureId, this property is reset to UNSPECIFIED when the option is absent.
			_commandLineParser.IsValueSet(CMD_BUNDLE_DISP_IN_APPS_ID, out isSet);
			if (isSet == true)
			{
				string value;
				_commandLineParser.GetValue(CMD_BUNDLE_DISP_IN_APPS_ID, out value);
				// Case-insensitive match, so "YES" gives YES and "No" gives NO.
				if (string.Compare(value, CMD_VALUE_YES, StringComparison.OrdinalIgnoreCase) == 0)
				{
					DisplayInAppsOption = BRIVIRIO.Common.Config.Data.DisplayInAppsOptions.YES;
				}
				else if (string.Compare(value, CMD_VALUE_NO, StringComparison.OrdinalIgnoreCase) == 0)
				{
					DisplayInAppsOption = BRIVIRIO.Common.Config.Data.DisplayInAppsOptions.NO;
				}
				else
				{
					// Any other value, such as "maybe", throws. By this point the switches and
					// CultureId have already been updated.
					throw new ArgumentException(
						string.Format("Invalid value for {0}: {1}",
						CMD_BUNDLE_DISP_IN_APPS_ID,
						value));
				}
			}
			else
			{
				DisplayInAppsOption = BRIVIRIO.Common.Config.Data.DisplayInAppsOptions.UNSPECIFIED;
			}
		}

		private void InitCommandLineParser(ICommandLineParser cmdParser)
		{
			// Stored before configuration, so the parser that is set up here is the same one
			// ParseCommandLine uses.
			_commandLineParser = cmdParser;

			_commandLineParser.InitCommandLineParser(CMD_ProgramName,
				CMD_ProgramDescription,
				AssemblyVersion.ToString());

			// Add Commands
			_commandLineParser.AddSwitch(CMD_DEBUG_ID, CMD_DEBUG_PARAMS, CMD_DEBUG_DESC);
			_commandLineParser.AddSwitch(CMD_FCODE_ID, CMD_FCODE_PARAMS, CMD_FCODE_DESC);
			_commandLineParser.AddSwitch(CMD_IGNORE_REBOOT_ID, CMD_IGNORE_REBOOT_PARAMS, CMD_IGNORE_REBOOT_DESC);
			_commandLineParser.AddSwitch(CMD_DRY_MODE_ID, CMD_DRY_MODE_PARAMS, CMD_DRY_MODE_DESC);
			_commandLineParser.AddSwitch(CMD_UNINSTALL_ID, CMD_UNINSTALL_PARAMS, CMD_UNINSTALL_DESC);
			// Registered with AddValue rather than AddSwitch, so FillKnownArguments reads it
			// through IsValueSet and GetValue.
			_commandLineParser.AddValue(CMD_BUNDLE_DISP_IN_APPS_ID, CMD_BUNDLE_DISP_IN_APPS_PARAMS,
				CMD_BUNDLE_DISP_IN_APPS_DESC);
			_commandLineParser.AddValue(CMD_LANG_ID, CMD_LANG_PARAMS, CMD_LANG_DESC);
		}
	}
}
