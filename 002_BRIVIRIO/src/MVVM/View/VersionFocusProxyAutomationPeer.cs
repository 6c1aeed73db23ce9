/*
 * Automation peer that presents a VersionFocusProxyControl to UI Automation as a text element, in
 * both the control and content views, under a fixed class name.
 */
using System.Windows.Automation;
using System.Windows.Automation.Peers;

namespace BRIVIRIO.MVVM.View;

internal class VersionFocusProxyAutomationPeer : FrameworkElementAutomationPeer {
   public VersionFocusProxyAutomationPeer(VersionFocusProxyControl owner) : base(owner) { }

   protected override string GetClassNameCore() {
      return "VersionFocusProxyControl";
   }

   /// <summary>
   /// Uses the AutomationProperties.Name set on the owner, and falls back to the base name when
   /// that is null or empty.
   /// </summary>
   protected override string GetNameCore() {
      string name = AutomationProperties.GetName(Owner);
      if (!string.IsNullOrEmpty(name)) {
         return name;
      }
      return base.GetNameCore();
   }

   protected override AutomationControlType GetAutomationControlTypeCore() {
      return AutomationControlType.Text;
   }

   protected override bool IsControlElementCore() {
      return true;
   }

   protected override bool IsContentElementCore() {
      return true;
   }
}
