/*
 * Finish-page bindings: a title, an icon kind and brush from MaterialDesignThemes, result text,
 * and failure text whose visibility and focusability are separate properties. The log-folder and
 * more-info texts are read-only, and OpenLogFolder takes a path.
 */
using System.Windows;
using System.Windows.Media;

using MaterialDesignThemes.Wpf;

namespace BRIVIRIO.MVVM.ViewModel
{
    public interface IFinishViewModel
    {
        string FinishTitleText { get; set; }
        PackIconKind PackIconKind { get; set; }
        SolidColorBrush PackIconForeground { get; set; }
        string FinishText { get; set; }
        string FailureText { get; set; }
        Visibility FailureTextVisibility { get; set; }
        bool IsFailureTextFocusable { get; set; }
        string FailureMoreInfoText { get; }
        string LogFolderText { get; }
        string LogFolderLink { get; }
        string FailureMoreInfoTextNarrator { get; }

        void OpenLogFolder(string filePath);
    }
}
