#pragma warning disable CS1591

namespace BRIVIRIO.Core.Localization.Data
{
    /// <summary>
    /// Static and made of const strings, so each value is inlined where it is used; changing a
    /// value means rebuilding every assembly that references it.
    /// </summary>
    public static class LocalizationStrings
    {
        /// <summary>
        /// The welcome text is split into an info key and an action key.
        /// </summary>
        public const string IDS_BootStrapper_Title = "IDS_BootStrapper_Title";
        public const string IDS_BootStrapper_WelcomeTitle = "IDS_BootStrapper_WelcomeTitle";
        public const string IDS_BootStrapper_WelcomeMessageInfo = "IDS_BootStrapper_WelcomeMessageInfo";
        public const string IDS_BootStrapper_WelcomeMessageAction = "IDS_BootStrapper_WelcomeMessageAction";
        /// <summary>
        /// One summary message for each of four actions: install, repair, uninstall and modify; the
        /// same four actions recur in the finalize and progress groups below.
        /// </summary>
        public const string IDS_BootStrapper_SummaryMessageInstallComponents = "IDS_BootStrapper_SummaryMessageInstallComponents";
        public const string IDS_BootStrapper_SummaryMessageRepairComponents = "IDS_BootStrapper_SummaryMessageRepairComponents";
        public const string IDS_BootStrapper_SummaryMessageUninstallComponents = "IDS_BootStrapper_SummaryMessageUninstallComponents";
        public const string IDS_BootStrapper_SummaryMessageModifyComponents = "IDS_BootStrapper_SummaryMessageModifyComponents";
        /// <summary>
        /// Navigation and accept button labels.
        /// </summary>
        public const string IDS_BootStrapper_Finish = "IDS_BootStrapper_Finish";
        public const string IDS_BootStrapper_Cancel = "IDS_BootStrapper_Cancel";
        public const string IDS_BootStrapper_Next = "IDS_BootStrapper_Next";
        public const string IDS_BootStrapper_Back = "IDS_BootStrapper_Back";
        public const string IDS_BootStrapper_Accept = "IDS_BootStrapper_Accept";
        public const string IDS_BootStrapper_Install = "IDS_BootStrapper_Install";
        /// <summary>
        /// The EULA keys are EulaLink, EulaNotify and, after the two accessibility keys,
        /// EulaDocLink, so link text and notice are separate ids.
        /// </summary>
        public const string IDS_BootStrapper_EulaLink = "IDS_BootStrapper_EulaLink";
        public const string IDS_BootStrapper_EulaNotify = "IDS_BootStrapper_EulaNotify";
        /// <summary>
        /// Accessibility texts: one for the unavailable Next button and one for the progress bar
        /// label.
        /// </summary>
        public const string IDS_Accessibility_NextUnavailable = "IDS_Accessibility_NextUnavailable";
        public const string IDS_Accessibility_ProgressBarLabel = "IDS_Accessibility_ProgressBarLabel";
        public const string IDS_BootStrapper_EulaDocLink = "IDS_BootStrapper_EulaDocLink";
        /// <summary>
        /// Finish-page titles form a 4 by 2 grid: install, uninstall, repair and modify, each with
        /// a success and a failed variant, giving eight keys.
        /// </summary>
        public const string IDS_BootStrapper_FinalizeInstallSuccessInstallTitle = "IDS_BootStrapper_FinalizeInstallSuccessInstallTitle";
        public const string IDS_BootStrapper_FinalizeInstallSuccessUninstallTitle = "IDS_BootStrapper_FinalizeInstallSuccessUninstallTitle";
        public const string IDS_BootStrapper_FinalizeInstallSuccessRepairTitle = "IDS_BootStrapper_FinalizeInstallSuccessRepairTitle";
        public const string IDS_BootStrapper_FinalizeInstallSuccessModifyTitle = "IDS_BootStrapper_FinalizeInstallSuccessModifyTitle";
        public const string IDS_BootStrapper_FinalizeInstallFailedInstallTitle = "IDS_BootStrapper_FinalizeInstallFailedInstallTitle";
        public const string IDS_BootStrapper_FinalizeInstallFailedUninstallTitle = "IDS_BootStrapper_FinalizeInstallFailedUninstallTitle";
        public const string IDS_BootStrapper_FinalizeInstallFailedRepairTitle = "IDS_BootStrapper_FinalizeInstallFailedRepairTitle";
        public const string IDS_BootStrapper_FinalizeInstallFailedModifyTitle = "IDS_BootStrapper_FinalizeInstallFailedModifyTitle";
        /// <summary>
        /// Finish-page body texts: one success text per action, then cancelled, failed and blocked
        /// outcomes, a help line and an error-context line.
        /// </summary>
        public const string IDS_BootStrapper_FinalizeInstallSuccess = "IDS_BootStrapper_FinalizeInstallSuccess";
        public const string IDS_BootStrapper_FinalizeUninstallSuccess = "IDS_BootStrapper_FinalizeUninstallSuccess";
        public const string IDS_BootStrapper_FinalizeRepairSuccess = "IDS_BootStrapper_FinalizeRepairSuccess";
        public const string IDS_BootStrapper_FinalizeModifySuccess = "IDS_BootStrapper_FinalizeModifySuccess";
        public const string IDS_BootStrapper_FinalizeCancelled = "IDS_BootStrapper_FinalizeCancelled";
        public const string IDS_BootStrapper_FinalizeFailed = "IDS_BootStrapper_FinalizeFailed";
        public const string IDS_BootStrapper_FinalizeBlocked = "IDS_BootStrapper_FinalizeBlocked";
        public const string IDS_BootStrapper_FinalizeHelp = "IDS_BootStrapper_FinalizeHelp";
        public const string IDS_BootStrapper_FinalizeErrorContext = "IDS_BootStrapper_FinalizeErrorContext";
        /// <summary>
        /// Final-summary lines start with a lead-in key. Each completed action has a plain key and
        /// a _Reboot_Required key. Installed and Upgraded also have _Clean_Uninstall_Failed. Each
        /// of the five actions (install, uninstall, repair, modify, upgrade) has a _Failed key,
        /// giving 18 keys in all.
        /// </summary>
        public const string IDS_FinalSummary_FollowingComponents = "IDS_FinalSummary_FollowingComponents";
        public const string IDS_FinalSummary_Installed = "IDS_FinalSummary_Installed";
        public const string IDS_FinalSummary_Installed_Reboot_Required = "IDS_FinalSummary_Installed_Reboot_Required";
        public const string IDS_FinalSummary_Installed_Clean_Uninstall_Failed = "IDS_FinalSummary_Installed_Clean_Uninstall_Failed";
        public const string IDS_FinalSummary_Uninstalled = "IDS_FinalSummary_Uninstalled";
        public const string IDS_FinalSummary_Uninstalled_Reboot_Required = "IDS_FinalSummary_Uninstalled_Reboot_Required";
        public const string IDS_FinalSummary_Repaired = "IDS_FinalSummary_Repaired";
        public const string IDS_FinalSummary_Repaired_Reboot_Required = "IDS_FinalSummary_Repaired_Reboot_Required";
        public const string IDS_FinalSummary_Modified = "IDS_FinalSummary_Modified";
        public const string IDS_FinalSummary_Modified_Reboot_Required = "IDS_FinalSummary_Modified_Reboot_Required";
        public const string IDS_FinalSummary_Upgraded = "IDS_FinalSummary_Upgraded";
        public const string IDS_FinalSummary_Upgraded_Reboot_Required = "IDS_FinalSummary_Upgraded_Reboot_Required";
        public const string IDS_FinalSummary_Upgraded_Clean_Uninstall_Failed = "IDS_FinalSummary_Upgraded_Clean_Uninstall_Failed";
        public const string IDS_FinalSummary_Install_Failed = "IDS_FinalSummary_Install_Failed";
        public const string IDS_FinalSummary_Uninstall_Failed = "IDS_FinalSummary_Uninstall_Failed";
        public const string IDS_FinalSummary_Repair_Failed = "IDS_FinalSummary_Repair_Failed";
        public const string IDS_FinalSummary_Modify_Failed = "IDS_FinalSummary_Modify_Failed";
        public const string IDS_FinalSummary_Upgrade_Failed = "IDS_FinalSummary_Upgrade_Failed";
        /// <summary>
        /// Help texts for four options, one key each: Silent, Log, Passive, Uninstall.
        /// </summary>
        public const string IDS_HelpText_Silent = "IDS_HelpText_Silent";
        public const string IDS_HelpText_Log = "IDS_HelpText_Log";
        public const string IDS_HelpText_Passive = "IDS_HelpText_Passive";
        public const string IDS_HelpText_Uninstall = "IDS_HelpText_Uninstall";
        /// <summary>
        /// Dialog answer labels: Yes, No, Retry, Ignore and OK.
        /// </summary>
        public const string IDS_BootStrapper_Yes = "IDS_BootStrapper_Yes";
        public const string IDS_BootStrapper_No = "IDS_BootStrapper_No";
        public const string IDS_BootStrapper_Retry = "IDS_BootStrapper_Retry";
        public const string IDS_BootStrapper_Ignore = "IDS_BootStrapper_Ignore";
        public const string IDS_BootStrapper_OK = "IDS_BootStrapper_OK";
        /// <summary>
        /// Cancel confirmation text, a separate id from IDS_Progress_CancelConfirm below.
        /// </summary>
        public const string IDS_BootStrapper_ConfirmCancelMsg = "IDS_BootStrapper_ConfirmCancelMsg";
        public const string IDS_NeedNewerOS = "IDS_NeedNewerOS";
        public const string IDS_Hidcheck = "IDS_Hidcheck";
        /// <summary>
        /// Context keys for four views; Customize appears only here and in
        /// IDS_Modify_CustomizeDesc.
        /// </summary>
        public const string IDS_Install_Context = "IDS_Install_Context";
        public const string IDS_Customize_Context = "IDS_Customize_Context";
        public const string IDS_Modify_Context = "IDS_Modify_Context";
        public const string IDS_Uninstall_Context = "IDS_Uninstall_Context";
        /// <summary>
        /// Progress titles: a generic IDS_Progress_Title plus one per action.
        /// </summary>
        public const string IDS_Progress_Title = "IDS_Progress_Title";
        public const string IDS_Progress_Title_Install = "IDS_Progress_Title_Install";
        public const string IDS_Progress_Title_Uninstall = "IDS_Progress_Title_Uninstall";
        public const string IDS_Progress_Title_Repair = "IDS_Progress_Title_Repair";
        public const string IDS_Progress_Title_Modify = "IDS_Progress_Title_Modify";
        public const string IDS_Progress_CancelConfirm = "IDS_Progress_CancelConfirm";
        /// <summary>
        /// Progress context keys list Upgrade and Update separately, besides install, uninstall,
        /// repair and modify, so there are six in all.
        /// </summary>
        public const string IDS_Progress_Context_Upgrade = "IDS_Progress_Context_Upgrade";
        public const string IDS_Progress_Context_Install = "IDS_Progress_Context_Install";
        public const string IDS_Progress_Context_Uninstall = "IDS_Progress_Context_Uninstall";
        public const string IDS_Progress_Context_Update = "IDS_Progress_Context_Update";
        public const string IDS_Progress_Context_Repair = "IDS_Progress_Context_Repair";
        public const string IDS_Progress_Context_Modify = "IDS_Progress_Context_Modify";
        /// <summary>
        /// Progress verbs cover the phases (initializing, plan, cache), the actions and Cancelling;
        /// Uninstall and Remove are separate verbs.
        /// </summary>
        public const string IDS_ProgressVerb_Initializing = "IDS_ProgressVerb_Initializing";
        public const string IDS_ProgressVerb_Plan = "IDS_ProgressVerb_Plan";
        public const string IDS_ProgressVerb_Cache = "IDS_ProgressVerb_Cache";
        public const string IDS_ProgressVerb_Install = "IDS_ProgressVerb_Install";
        public const string IDS_ProgressVerb_Upgrade = "IDS_ProgressVerb_Upgrade";
        public const string IDS_ProgressVerb_Repair = "IDS_ProgressVerb_Repair";
        public const string IDS_ProgressVerb_Modify = "IDS_ProgressVerb_Modify";
        public const string IDS_ProgressVerb_Uninstall = "IDS_ProgressVerb_Uninstall";
        public const string IDS_ProgressVerb_Remove = "IDS_ProgressVerb_Remove";
        public const string IDS_ProgressVerb_Cancelling = "IDS_ProgressVerb_Cancelling";
        /// <summary>
        /// The install page has two labels: a fresh install and an upgrade.
        /// </summary>
        public const string IDS_Install_Install = "IDS_Install_Install";
        public const string IDS_Install_Upgrade = "IDS_Install_Upgrade";
        /// <summary>
        /// Modify page: a title, a label and description per choice, a component-selection heading
        /// and three action messages naming the choices offered: repair alone, repair plus
        /// uninstall, or repair, modify and uninstall.
        /// </summary>
        public const string IDS_Modify_Title = "IDS_Modify_Title";
        public const string IDS_Modify_Repair = "IDS_Modify_Repair";
        public const string IDS_Modify_Modify = "IDS_Modify_Modify";
        public const string IDS_Modify_Uninstall = "IDS_Modify_Uninstall";
        public const string IDS_Modify_ComponentsSelection = "IDS_Modify_ComponentsSelection";
        public const string IDS_Modify_RepairDesc = "IDS_Modify_RepairDesc";
        public const string IDS_Modify_CustomizeDesc = "IDS_Modify_CustomizeDesc";
        public const string IDS_Modify_ModifyMessageActionRepair = "IDS_Modify_ModifyMessageActionRepair";
        public const string IDS_Modify_ModifyMessageActionRepairUninstall = "IDS_Modify_ModifyMessageActionRepairUninstall";
        public const string IDS_Modify_ModifyMessageActionRepairModifyUninstall = "IDS_Modify_ModifyMessageActionRepairModifyUninstall";
        public const string IDS_Modify_UninstallDesc = "IDS_Modify_UninstallDesc";
        /// <summary>
        /// Summary page: a lead message, then one line each for install, uninstall, repair, modify
        /// and upgrade, plus IDS_Summary_None.
        /// </summary>
        public const string IDS_Summary_Message = "IDS_Summary_Message";
        public const string IDS_Summary_Install = "IDS_Summary_Install";
        public const string IDS_Summary_Uninstall = "IDS_Summary_Uninstall";
        public const string IDS_Summary_Repair = "IDS_Summary_Repair";
        public const string IDS_Summary_Modify = "IDS_Summary_Modify";
        public const string IDS_Summary_Upgrade = "IDS_Summary_Upgrade";
        public const string IDS_Summary_None = "IDS_Summary_None";
        /// <summary>
        /// Standalone page texts: reboot confirmation, product and previous version,
        /// more-information and log-folder labels, and the bundle title and description.
        /// </summary>
        public const string IDS_ConfirmReboot = "IDS_ConfirmReboot";
        public const string IDS_ProductVersion = "IDS_ProductVersion";
        public const string IDS_More_Information = "IDS_More_Information";
        public const string IDS_LogFolder = "IDS_LogFolder";
        public const string IDS_PreviousVersion = "IDS_PreviousVersion";
        public const string IDS_Bundle_Title = "IDS_Bundle_Title";
        public const string IDS_Bundle_Description = "IDS_Bundle_Description";
        /// <summary>
        /// One name per tab, seven in all: Welcome, Modify, EULA, Summary, Progress, Finish, Help.
        /// </summary>
        public const string IDS_Tab_Welcome = "IDS_Tab_Welcome";
        public const string IDS_Tab_Modify = "IDS_Tab_Modify";
        public const string IDS_Tab_EULA = "IDS_Tab_EULA";
        public const string IDS_Tab_Summary = "IDS_Tab_Summary";
        public const string IDS_Tab_Progress = "IDS_Tab_Progress";
        public const string IDS_Tab_Finish = "IDS_Tab_Finish";
        public const string IDS_Tab_Help = "IDS_Tab_Help";
        /// <summary>
        /// Setup-XML messages: general parse and missing-info errors, one key each for battery
        /// level, minimum OS and installation mode, then ILLEGAL or INVALID keys for bad values of
        /// those fields and of skip-block-extensions, plus missing setup flags.
        /// </summary>
        public const string IDS_SETUP_XML_PARSE_FAIL = "IDS_SETUP_XML_PARSE_FAIL";
        public const string IDS_SETUP_XML_MISSING_INFO = "IDS_SETUP_XML_MISSING_INFO";
        public const string IDS_SETUP_XML_MINIMUM_BATTERY_LEVEL = "IDS_SETUP_XML_MINIMUM_BATTERY_LEVEL";
        public const string IDS_SETUP_XML_MINIMUM_OS = "IDS_SETUP_XML_MINIMUM_OS";
        public const string IDS_SETUP_XML_INSTALLATION_MODE = "IDS_SETUP_XML_INSTALLATION_MODE";
        public const string IDS_SETUP_XML_ILLEGAL_MIN_BATTERY_LEVEL = "IDS_SETUP_XML_ILLEGAL_MIN_BATTERY_LEVEL";
        public const string IDS_SETUP_XML_ILLEGAL_MIN_SUPPORTED_OS = "IDS_SETUP_XML_ILLEGAL_MIN_SUPPORTED_OS";
        public const string IDS_SETUP_XML_ILLEGAL_MIN_SUPPORTED_OS_VERSION = "IDS_SETUP_XML_ILLEGAL_MIN_SUPPORTED_OS_VERSION";
        public const string IDS_SETUP_XML_ILLEGAL_SKIP_BLOCK_EXTENSIONS = "IDS_SETUP_XML_ILLEGAL_SKIP_BLOCK_EXTENSIONS";
        public const string IDS_SETUP_XML_INVALID_INSTALLATION_MODE = "IDS_SETUP_XML_INVALID_INSTALLATION_MODE";
        public const string IDS_SETUP_XML_MISSING_SETUP_FLAGS = "IDS_SETUP_XML_MISSING_SETUP_FLAGS";
        /// <summary>
        /// Four error texts outside the setup-XML group: insufficient battery, newer product
        /// installed, unsupported upgrade, unsupported platform or adapter.
        /// </summary>
        public const string IDS_INTEL_INSUFFICIENTBATTERYLVL_ERROR = "IDS_INTEL_INSUFFICIENTBATTERYLVL_ERROR";
        public const string IDS_INTEL_NEWER_PRODUCT_INSTALLED = "IDS_INTEL_NEWER_PRODUCT_INSTALLED";
        public const string IDS_INTEL_NOT_SUPPORTED_UPGRADE = "IDS_INTEL_NOT_SUPPORTED_UPGRADE";
        public const string IDS_INTEL_NOT_SUPPORTED_PLATFORM_OR_ADAPTER = "IDS_INTEL_NOT_SUPPORTED_PLATFORM_OR_ADAPTER";
        /// <summary>
        /// Error ids carry a number: 107, 350, 1602, 1603, 1604, 1605 and 1618 equal the
        /// BAReturnCode values BlockedExtension, PendingReboot, Canceled, PackageError,
        /// ElevationError, CMDError and InstallerAlreadyRunning, while 1606 and 1625 match none of
        /// its members.
        /// </summary>
        public const string Error_107 = "Error_107";
        public const string Error_350 = "Error_350";
        public const string Error_1602 = "Error_1602";
        public const string Error_1603 = "Error_1603";
        public const string Error_1604 = "Error_1604";
        public const string Error_1605 = "Error_1605";
        public const string Error_1606 = "Error_1606";
        public const string Error_1618 = "Error_1618";
        public const string Error_1625 = "Error_1625";
    }
}
