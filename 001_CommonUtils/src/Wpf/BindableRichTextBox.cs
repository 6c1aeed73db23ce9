using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CommonUtils.Wpf
{
    /// <summary>
    /// A RichTextBox whose Document is a dependency property, so it can be bound, for example
    /// Document="{Binding RtfDocument}". A null document shows an empty one.
    /// </summary>
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
            nameof(Document), typeof(FlowDocument), typeof(BindableRichTextBox),
            new FrameworkPropertyMetadata(null, OnDocumentChanged));

        public new FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RichTextBox)d).Document = (FlowDocument)e.NewValue ?? new FlowDocument();
        }
    }
}
