/*
 * Supplies the localized title and command-line help text for the help page, reading both from
 * LocalizationProvider on every access.
 */
using BRIVIRIO.MVVM.Model.Data;

namespace BRIVIRIO.MVVM.ViewModel;

public class HelpViewModel : ViewModelBase, IHelpViewModel {

   public string HelpTitleText {
      get { return LocalizationProvider.GetString("IDS_BootStrapper_FinalizeHelp"); }
   }

   public string HelpText {
      get {
         var helpText = LocalizationProvider.GetString("IDS_HelpText_Silent") + "\n";
         helpText += LocalizationProvider.GetString("IDS_HelpText_Log") + "\n";
         helpText += LocalizationProvider.GetString("IDS_HelpText_Passive") + "\n";
         // The silent, log and passive lines each end in a newline; the uninstall line is
         // appended, with no trailing newline, only when the burn variables enable uninstall.
         if (InstallWindowViewModel.InstallerModel.BurnVariableProvider.UninstallEnabled) {
            helpText += LocalizationProvider.GetString("IDS_HelpText_Uninstall");
         }
         return helpText;
      }
   }

   public HelpViewModel(IInstallWindowViewModel installWindowViewModel) : base(installWindowViewModel) {
   }
}
