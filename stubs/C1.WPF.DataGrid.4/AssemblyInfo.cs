// Stand-in for ComponentOne's C1.WPF.DataGrid.4 (not served by any registry): maps the ComponentOne XAML namespace
// onto the grid's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.DataGrid")]
