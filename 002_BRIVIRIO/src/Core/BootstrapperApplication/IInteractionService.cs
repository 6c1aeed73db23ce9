/*
 * Contract for coordinating the installer's threads and window: a mutex held by the BA, UI-thread
 * dispatch, the closing steps and the cancel interaction.
 */
using System;

namespace BRIVIRIO.Core.BootstrapperApplication
{
    public interface IInteractionService
    {
        bool IsPrimaryBundle { get; set; }
        IntPtr WindowHandle { get; }
        /// <summary>
        /// Defaults are two attempts with a delay of 2000 between them.
        /// </summary>
        bool AcquireBAMutex(int numOfAttempts = 2, int delayBetweenAttempts = 2000);
        void ReleaseBAMutex();
        void RunOnUIThread(Action action);
        void CloseInstaller();
        void CloseUIThread();
        void CloseBAThread();
        void ShowInstallerWindow();
        void CancelClicked();
        void CancelPopupClosed();
        void WaitForCancelInteraction();
    }
}
