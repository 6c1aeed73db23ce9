/*
 * Drives the installer's final page: it listens for propagated property changes and, once the
 * installer model's State reaches Finalize, picks icon, color, title and message from the return
 * code and launch action. Success and reboot-required results get their own icon, brush and
 * per-action strings; every other return code takes the failure path, which also fills and shows a
 * detailed failure message. All page state lives in bindable properties that raise PropertyChanged
 * on each set, so the view refreshes as soon as UpdateFinishText writes them. Texts come from
 * LocalizationProvider by key, and the log path comes from the bundle's burn variables.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Media;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model.Data;
using MaterialDesignThemes.Wpf;
using PackIconKind = MaterialDesignThemes.Wpf.PackIconKind;

namespace BRIVIRIO.MVVM.ViewModel;

public class FinishViewModel : ViewModelBase, IFinishViewModel {

   private string? _finishTitleText;

   public string? FinishTitleText {
      get { return _finishTitleText; }
      set {
         _finishTitleText = value;
         OnPropertyChanged(nameof(FinishTitleText));
      }
   }

   private PackIconKind _packIconKind;
   public PackIconKind PackIconKind {
      get { return _packIconKind; }
      set {
         _packIconKind = value;
         OnPropertyChanged(nameof(PackIconKind));
      }
   }

   private SolidColorBrush _packIconForeground;
   public SolidColorBrush PackIconForeground {
      get { return _packIconForeground; }
      set {
         _packIconForeground = value;
         OnPropertyChanged(nameof(PackIconForeground));
      }
   }

   private string? _finishText;

   public string? FinishText {
      get { return _finishText; }
      set {
         _finishText = value;
         OnPropertyChanged(nameof(FinishText));
      }
   }

   private string? _failureText;

   public string? FailureText {
      get { return _failureText; }
      set {
         _failureText = value;
         OnPropertyChanged(nameof(FailureText));
      }
   }

   /// <summary>
   /// Collapsed from construction until UpdateFailureText runs.
   /// </summary>
   private Visibility _failureTextVisibility;

   public Visibility FailureTextVisibility {
      get { return _failureTextVisibility; }
      set {
         _failureTextVisibility = value;
         OnPropertyChanged(nameof(FailureTextVisibility));
      }
   }

   /// <summary>
   /// Lets the failure text take focus only once there is a failure to read; set together with
   /// FailureTextVisibility.
   /// </summary>
   private bool _isFailureTextFocusable;

   public bool IsFailureTextFocusable {
      get { return _isFailureTextFocusable; }
      set {
         _isFailureTextFocusable = value;
         OnPropertyChanged(nameof(IsFailureTextFocusable));
      }
   }

   /// <summary>
   /// Re-read from LocalizationProvider on every get with no change notification, so a binding sees
   /// the value current when it reads.
   /// </summary>
   public string FailureMoreInfoText {
      get { return LocalizationProvider.GetString("IDS_More_Information"); }
   }

   public string? LogFolderText {
      get { return LocalizationProvider.GetString("IDS_LogFolder"); }
   }

   /// <summary>
   /// Read live from the burn variable provider on each get rather than cached.
   /// </summary>
   public string LogFolderLink {
      get { return InstallWindowViewModel.InstallerModel.BurnVariableProvider.WixBundleLog; }
   }

   /// <summary>
   /// Joins the more-information text, a space, the log folder label and a newline into one string
   /// for the screen reader; a null LogFolderText concatenates as empty.
   /// </summary>
   public string? FailureMoreInfoTextNarrator {
      get { return string.Empty + FailureMoreInfoText + " " + LogFolderText + "\n"; }
   }

   /// <summary>
   /// Parameter names that UpdateFailureText fills into the localized error templates.
   /// </summary>
   private const String PARAM_EXTENSIONS = "Extensions";
   private const String PARAM_INSTALLATION_MODE = "InstallationMode";
   /// <summary>
   /// Instance brushes, one set per view model, picked by the three state setters: green for
   /// success, red for failure, orange for reboot-required.
   /// </summary>
   internal readonly SolidColorBrush SUCCESS_COLOR = new SolidColorBrush(Colors.DarkGreen);
   internal readonly SolidColorBrush FAILURE_COLOR = new SolidColorBrush(Colors.DarkRed);
   internal readonly SolidColorBrush INFO_COLOR = new SolidColorBrush(Colors.DarkOrange);

   /// <summary>
   /// Starts in a neutral success look with empty texts and the failure block hidden and
   /// unfocusable, so nothing misleading shows before Finalize.
   /// </summary>
   public FinishViewModel(IInstallWindowViewModel installWindowViewModel) : base(installWindowViewModel) {
      FinishText = String.Empty;
      FinishTitleText = String.Empty;
      FailureText = String.Empty;
      FailureTextVisibility = Visibility.Collapsed;
      IsFailureTextFocusable = false;
      PackIconKind = PackIconKind.CheckCircleOutline;
      PackIconForeground = SUCCESS_COLOR;
   }

   /// <summary>
   /// Hands the path to the installer model, which opens the file explorer there; virtual so it can
   /// be overridden.
   /// </summary>
   public virtual void OpenLogFolder(string filePath) {
      InstallWindowViewModel.InstallerModel.OpenFileExplorer(filePath);
   }

   /// <summary>
   /// Runs the base handler first, then builds a dotted name from the sender's type and the
   /// propagated property name and compares it with the installer model's State path. For example,
   /// with types named InstallWindowViewModel and InstallerModel the target is
   /// "InstallWindowViewModel.InstallerModel.State", matched when the window view model forwards
   /// "InstallerModel.State". Other changes, and State values other than Finalize, are ignored;
   /// sender must not be null.
   /// </summary>
   protected override void OnPropogatedPropertyChangedEvent(object? sender, PropertyChangedEventArgs e) {
      base.OnPropogatedPropertyChangedEvent(sender, e);
      String propertyName = sender!.GetType().Name + "." + e.PropertyName;
      if ((propertyName == InstallWindowViewModel.GetType().Name + "."
           + InstallWindowViewModel.InstallerModel.GetType().Name + "." + nameof(Model.IInstallerModel.State)) &&
          InstallWindowViewModel.InstallerModel.State == InstallerState.Finalize) {
         UpdateFinishText();
      }
   }

   /// <summary>
   /// Green check icon plus per-action text and title; any launch action other than Install,
   /// Modify, Repair or Uninstall throws ArgumentException after the icon and brush are already
   /// set.
   /// </summary>
   void SetSuccessStateText() {
      PackIconKind = PackIconKind.CheckCircleOutline;
      PackIconForeground = SUCCESS_COLOR;
      switch (InstallWindowViewModel.InstallerModel.LaunchAction) {
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Install:
            FinishText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccess");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessInstallTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Modify:
            FinishText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeModifySuccess");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessModifyTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Repair:
            FinishText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeRepairSuccess");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessRepairTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall:
            FinishText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeUninstallSuccess");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessUninstallTitle");
            break;
         default:
            throw new ArgumentException($"Invalid launch action: {InstallWindowViewModel.InstallerModel.LaunchAction}.");
      }
   }

   /// <summary>
   /// Same shape as the success case but with the restart icon, orange brush and reboot-required
   /// messages; the titles reuse the success title for each action.
   /// </summary>
   void SetRebootRequiredStateText() {
      PackIconKind = PackIconKind.RestartAlert;
      PackIconForeground = INFO_COLOR;
      switch (InstallWindowViewModel.InstallerModel.LaunchAction) {
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Install:
            FinishText = LocalizationProvider.GetString("IDS_FinalSummary_Installed_Reboot_Required");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessInstallTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Modify:
            FinishText = LocalizationProvider.GetString("IDS_FinalSummary_Modified_Reboot_Required");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessModifyTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Repair:
            FinishText = LocalizationProvider.GetString("IDS_FinalSummary_Repaired_Reboot_Required");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessRepairTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall:
            FinishText = LocalizationProvider.GetString("IDS_FinalSummary_Uninstalled_Reboot_Required");
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallSuccessUninstallTitle");
            break;
         default:
            throw new ArgumentException($"Invalid launch action: {InstallWindowViewModel.InstallerModel.LaunchAction}.");
      }
   }

   /// <summary>
   /// Warning icon, red brush and one shared error-context message; only the title depends on the
   /// launch action. An unknown action throws before UpdateFailureText runs, leaving the failure
   /// detail unset.
   /// </summary>
   void SetFailureStateText() {
      PackIconKind = PackIconKind.WarningOutline;
      PackIconForeground = FAILURE_COLOR;
      FinishText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeErrorContext");
      switch (InstallWindowViewModel.InstallerModel.LaunchAction) {
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Install:
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallFailedInstallTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Modify:
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallFailedModifyTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Repair:
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallFailedRepairTitle");
            break;
         case WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall:
            FinishTitleText = LocalizationProvider.GetString("IDS_BootStrapper_FinalizeInstallFailedUninstallTitle");
            break;
         default:
            throw new ArgumentException($"Invalid launch action: {InstallWindowViewModel.InstallerModel.LaunchAction}.");
      }
      UpdateFailureText();
   }

   /// <summary>
   /// Routes on the installer's return code: Success and RebootRequired have their own setters, and
   /// every other code, whether UpdateFailureText lists it or not, is treated as a failure.
   /// </summary>
   private void UpdateFinishText() {
      switch (InstallWindowViewModel.InstallerModel.ReturnCode) {
         case BAReturnCode.Success:
            SetSuccessStateText();
            break;

         case BAReturnCode.RebootRequired:
            SetRebootRequiredStateText();
            break;

         default:
            SetFailureStateText();
            break;
      }
   }

   /// <summary>
   /// Shows the failure block and makes it focusable, then maps the return code to a localized
   /// message; codes without a case fall to the generic Error_1603 text. paramList is fresh per
   /// call and filled only by cases whose template takes a parameter.
   /// </summary>
   private void UpdateFailureText() {
      FailureTextVisibility = Visibility.Visible;
      IsFailureTextFocusable = true;
      List<Tuple<string, string>> paramList = new List<Tuple<string, string>>();
      switch (InstallWindowViewModel.InstallerModel.ReturnCode) {
         // Puts each blocked entry on its own line under the message: entries "a" and "b" become
         // newline, a, newline, b for the Extensions parameter; an empty list yields just a
         // newline.
         case BAReturnCode.BlockedExtension:
            paramList.Add(new Tuple<string, string>(PARAM_EXTENSIONS, "\n" + String.Join("\n"
               , InstallWindowViewModel.InstallerModel.BlockedInfs)));
            FailureText = LocalizationProvider.GetString("Error_107", paramList);
            break;
         case BAReturnCode.Canceled:
            FailureText = LocalizationProvider.GetString("Error_1602");
            break;
         case BAReturnCode.CMDError:
            FailureText = LocalizationProvider.GetString("Error_1605");
            break;
         case BAReturnCode.ElevationError:
            FailureText = LocalizationProvider.GetString("Error_1604");
            break;
         case BAReturnCode.InstallerAlreadyRunning:
            FailureText = LocalizationProvider.GetString("Error_1618");
            break;
         case BAReturnCode.LowBatteryLevel:
            FailureText = LocalizationProvider.GetString("IDS_INTEL_INSUFFICIENTBATTERYLVL_ERROR");
            break;
         case BAReturnCode.InvalidInstallationMode:
            // Throws NullReferenceException if Bundle is not an IBundle or has no
            // InstallationMode; a null Id is passed on as it is.
            String invalidInstallationModeId = (InstallWindowViewModel.InstallerModel.Bundle as IBundle)!.InstallationMode!.Id!;
            paramList.Add(new Tuple<string, string>(PARAM_INSTALLATION_MODE, invalidInstallationModeId));
            FailureText = LocalizationProvider.GetString("IDS_SETUP_XML_INVALID_INSTALLATION_MODE", paramList);
            break;
         case BAReturnCode.NewerProductFound:
            FailureText = LocalizationProvider.GetString("IDS_INTEL_NEWER_PRODUCT_INSTALLED");
            break;
         case BAReturnCode.OEMBlock:
            FailureText = LocalizationProvider.GetString("Error_1625");
            break;
         case BAReturnCode.PendingReboot:
            FailureText = LocalizationProvider.GetString("Error_350");
            break;
         case BAReturnCode.UnsupportedProductUpgrade:
            FailureText = LocalizationProvider.GetString("IDS_INTEL_NOT_SUPPORTED_UPGRADE");
            break;
         case BAReturnCode.UnsupportedOs:
            FailureText = LocalizationProvider.GetString("IDS_INTEL_NOT_SUPPORTED_PLATFORM_OR_ADAPTER");
            break;
         default:
            FailureText = LocalizationProvider.GetString("Error_1603");
            break;
      }
   }
}
