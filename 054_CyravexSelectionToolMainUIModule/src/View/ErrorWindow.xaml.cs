/*
 * Closes the error dialog once its view model reports CloseSignal as true. Whenever the data
 * context changes, the window subscribes to the new context's PropertyChanged if it implements
 * INotifyPropertyChanged. It then reacts only to CloseSignal notifications that come from an
 * ErrorViewModel.
 */
namespace Cyravex.SelectionTool.MainUIModule.View {
    using System.ComponentModel;
    using System.Windows;
    using ViewModel;

    /// <summary>
    /// Window of the fatal error dialog; it closes when its <see cref="ErrorViewModel"/> raises
    /// CloseSignal.
    /// </summary>
    public partial class ErrorWindow {
        public ErrorWindow() {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var viewModel = e.NewValue as INotifyPropertyChanged;
            if (viewModel != null) {
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var errorViewModel = sender as ErrorViewModel;
            // A CloseSignal notification with the value false leaves the window open, as does one
            // from a sender that is not an ErrorViewModel.
            if (e.PropertyName == nameof(ErrorViewModel.CloseSignal) && errorViewModel != null && errorViewModel.CloseSignal) {
                Close();
            }
        }
    }
}
