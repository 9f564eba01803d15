using System.Runtime.CompilerServices;

// The tests reach the popup models and the popup stack beneath the views.
[assembly: InternalsVisibleTo("Cyravex.Windows.Prism.Tests")]
