/*
 * Declares the dialog operations offered to view models: creating Windows Forms folder and file
 * dialogs, showing windows or content views for a view model, and showing message boxes with plain
 * or localized text. The aliases fix FileDialog to the Windows Forms type and MessageBoxButton to
 * the WPF type.
 */
using System.Collections.Generic;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FileDialog = System.Windows.Forms.FileDialog;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace Cyravex.Base.Windows.Prism.Dialogs
{
    public interface IDialogService
    {
        FolderBrowserDialog CreateFolderBrowserDialog(string directoryPath);

        FileDialog CreateOpenFileDialog(string defaultExt, string format);

        FileDialog CreateOpenFileDialog(string defaultExt, string format, string initialDirectory, string fileName);

        /// <summary>
        /// Takes the filters as a list of tuples; the directory and file name are optional and
        /// default to null.
        /// </summary>
        FileDialog CreateOpenFileDialog(IEnumerable<FileDialogFilterTuple> filters, string initialDirectory = null, string fileName = null);

        FileDialog CreateSaveFileDialog(string defaultExt, string format);

        FileDialog CreateSaveFileDialog(string defaultExt, string format, string initialDirectory, string fileName);

        void Register(FrameworkElement view);

        /// <summary>
        /// The view type must be a Window; the result is a nullable bool, where null means no
        /// result was set.
        /// </summary>
        bool? ShowDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel)
            where T : Window;

        bool? ShowDialogInOwenThread<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel)
            where T : Window;

        /// <summary>
        /// Takes the text and title as ids for the provider, next to a locale independent text.
        /// </summary>
        MessageBoxResult ShowLocalizedMessageBox(
            ITextProvider<string> provider,
            string messageBoxTextId,
            string titleId,
            string localeIndependentText,
            MessageBoxButton button,
            MessageBoxImage icon);

        MessageBoxResult ShowMessageBox(
            IViewModelBase ownerViewModel,
            string messageBoxText,
            string title,
            MessageBoxButton button,
            MessageBoxImage icon);

        MessageBoxResult ShowMessageBox(string message, string title, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// Accepts any ContentControl as the view type, not only a Window; the resize mode defaults
        /// to Resize.
        /// </summary>
        bool? ShowModalDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel, DialogResizeModus resizeModus = DialogResizeModus.Resize)
            where T : ContentControl;

        void Unregister(FrameworkElement view);
    }
}
