/*
 * Wraps one print provider with its display text and the enabled and selected flags that the print
 * dialog's list binds to.
 */
using Cyravex.Base.Printing;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.PrintDialog.ViewModel
{
    /// <summary>
    ///     Helper Class to set up all Print Objects in an ObservableCollection
    /// </summary>
    public class PrintObjectViewModel : ViewModelBase
    {
        public PrintObjectViewModel(IPrintProvider provider, string providerText, bool isEnabled)
        {
            Provider = provider;
            ProviderText = providerText;
            IsEnabled = isEnabled;
            // Starts unselected; the creating code can override IsSelected in an object
            // initializer. IsSelected is a plain property and raises no change notification.
            IsSelected = false;
        }

        public bool IsEnabled { get; }

        public bool IsSelected { get; set; }

        public string ProviderText { get; }

        public IPrintProvider Provider { get; }
    }
}
