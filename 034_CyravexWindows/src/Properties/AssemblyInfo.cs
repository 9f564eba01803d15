using System.Windows;

// The default styles of the icon button, the header combo box, the svg icon and the popup control are in
// Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
