// Stand-in for ComponentOne's C1.WPF.4 (not served by any registry): maps the ComponentOne XAML namespace onto the
// stand-in's CLR namespaces, as XAML with xmlns:c1="http://schemas.componentone.com/winfx/2006/xaml" expects.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF")]
[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.C1Chart")]
[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.C1Chart.Extended")]
