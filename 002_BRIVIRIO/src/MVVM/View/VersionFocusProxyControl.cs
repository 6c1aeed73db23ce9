/*
 * A control that Tab navigation skips but code can still focus, and that reports itself to screen
 * readers through its own automation peer.
 */
using System.Windows.Automation.Peers;

namespace BRIVIRIO.MVVM.View;

using System.Windows.Controls;

public class VersionFocusProxyControl : Control {
   public VersionFocusProxyControl() {
      Focusable = true;
      IsTabStop = false;
   }

   protected override AutomationPeer OnCreateAutomationPeer() {
      return new VersionFocusProxyAutomationPeer(this);
   }
}
