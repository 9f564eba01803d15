using System.Windows;

// The popup presenter's and popup's default templates are in Themes/Generic.xaml. Mono can't read this WPF
// attribute and aborts when it looks up the assembly's friends, so the tests reach the internal popup stack and
// message model by reflection, not through InternalsVisibleTo.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
