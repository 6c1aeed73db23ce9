// Stand-in for the MaterialDesignThemes dialog host: shows DialogContent over its content while open.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf;

/// <summary>Arguments of <see cref="DialogHost.DialogOpened"/>.</summary>
public class DialogOpenedEventArgs : EventArgs { }

/// <summary>Arguments of <see cref="DialogHost.DialogClosed"/>: the parameter of the close command (null when IsOpen was just set to false).</summary>
public class DialogClosedEventArgs : EventArgs
{
    public DialogClosedEventArgs(object parameter) { Parameter = parameter; }
    public object Parameter { get; }
}

public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

public delegate void DialogClosedEventHandler(object sender, DialogClosedEventArgs eventArgs);

/// <summary>
/// Content control that lays <see cref="DialogContent"/> on a dimmed overlay above its content while
/// <see cref="IsOpen"/> is true. <see cref="CloseDialogCommand"/>, sent from inside the dialog,
/// closes it and hands its command parameter to <see cref="DialogClosed"/>.
/// </summary>
public class DialogHost : ContentControl
{
    /// <summary>Closes the dialog that contains the command source; the parameter goes to DialogClosed.</summary>
    public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand(nameof(CloseDialogCommand), typeof(DialogHost));

    public static readonly DependencyProperty DialogContentProperty =
        DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost),
            new PropertyMetadata(null, (d, e) => ((DialogHost)d).ShowDialogContent()));

    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsOpenChanged));

    private const string DIALOG_PART = "PART_Dialog";

    private object _closeParameter;

    private Border _dialogBorder;

    public DialogHost()
    {
        var root = new FrameworkElementFactory(typeof(Grid));
        root.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

        var overlay = new FrameworkElementFactory(typeof(Border));
        overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)));
        overlay.SetBinding(VisibilityProperty, new Binding(nameof(IsOpen))
        {
            RelativeSource = RelativeSource.TemplatedParent,
            Converter = new BooleanToVisibilityConverter()
        });
        var card = new FrameworkElementFactory(typeof(Border), DIALOG_PART);
        card.SetValue(Border.BackgroundProperty, Brushes.White);
        card.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
        card.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        overlay.AppendChild(card);
        root.AppendChild(overlay);
        Template = new ControlTemplate(typeof(DialogHost)) { VisualTree = root };

        CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, e) =>
        {
            _closeParameter = e.Parameter;
            IsOpen = false;
        }));
    }

    /// <summary>Raised when the dialog opens.</summary>
    public event DialogOpenedEventHandler DialogOpened;

    /// <summary>Raised when the dialog closes.</summary>
    public event DialogClosedEventHandler DialogClosed;

    /// <summary>What the dialog shows.</summary>
    public object DialogContent
    {
        get => GetValue(DialogContentProperty);
        set => SetValue(DialogContentProperty, value);
    }

    /// <summary>Whether the dialog is shown.</summary>
    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _dialogBorder = GetTemplateChild(DIALOG_PART) as Border;
        ShowDialogContent();
    }

    /// <summary>The dialog element becomes the child of the dialog border, so it inherits this host's DataContext.</summary>
    private void ShowDialogContent()
    {
        if (_dialogBorder != null)
        {
            _dialogBorder.Child = DialogContent as UIElement;
        }
    }

    private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var host = (DialogHost)d;
        if ((bool)e.NewValue)
        {
            host._closeParameter = null;
            host.DialogOpened?.Invoke(host, new DialogOpenedEventArgs());
        }
        else
        {
            host.DialogClosed?.Invoke(host, new DialogClosedEventArgs(host._closeParameter));
        }
    }
}
