// Stand-in for the WpfAnimatedGif XAML namespace mapping: the URI the views use resolves to this assembly's namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]
[assembly: XmlnsPrefix("http://wpfanimatedgif.codeplex.com", "gif")]
