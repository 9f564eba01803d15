using System.Windows;

// The default template of the pre-calculated graphics control (the graphic export of devices and slots) is in
// Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
