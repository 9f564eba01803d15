/*
 * Implements IDialogService without showing any user interface. Members that return do so at once
 * with fixed results, and two of them log a DialogServiceException as a warning through the
 * injected logger instead of opening a dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Logging;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxIcon = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Cyravex.TstCloud.Base.Services
{
    public class WebDialogService : IDialogService
    {
        /// <summary>
        /// Used only to record the warnings raised in place of a save dialog or a localized message
        /// box.
        /// </summary>
        private readonly ILogger _logger;

        public WebDialogService(ILogger logger)
        {
            _logger = logger;
        }

        #region Imlementations of IDialogService

        public FolderBrowserDialog CreateFolderBrowserDialog(string directoryPath)
        {
            throw new NotImplementedException();
        }

        public FileDialog CreateOpenFileDialog(string defaultExt, string format)
        {
            throw new NotImplementedException();
        }

        public FileDialog CreateOpenFileDialog(string defaultExt, string format, string initialDirectory, string fileName)
        {
            throw new NotImplementedException();
        }

        public FileDialog CreateOpenFileDialog(IEnumerable<FileDialogFilterTuple> filters, string initialDirectory, string fileName)
        {
            throw new NotImplementedException();
        }

        public FileDialog CreateSaveFileDialog(string defaultExt, string format)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Logs a warning and returns null, so callers of this overload receive no FileDialog
        /// object to configure or show.
        /// </summary>
        public FileDialog CreateSaveFileDialog(string defaultExt, string format, string initialDirectory, string fileName)
        {
            _logger.Warning(new DialogServiceException("dialogs are not allowed inside the Web"), this);
            return null;
        }

        public void Unregister(FrameworkElement view)
        {
            throw new NotImplementedException();
        }

        public bool? ShowModalDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel, DialogResizeModus resizeModus = DialogResizeModus.NoResize) where T : ContentControl
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Returns OK whatever the buttons or icon (the WPF MessageBoxImage, through the alias).
        /// For a Yes/No prompt the result is therefore OK, which matches neither Yes nor No.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string message, string title, MessageBoxButton button, MessageBoxIcon icon)
        {
            return MessageBoxResult.OK;
        }

        public MessageBoxResult ShowMessageBox(IViewModelBase ownerViewModel, string messageBoxText, string title, MessageBoxButton button, MessageBoxIcon icon)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the warning text from the raw title id and the localized message looked up by its
        /// id. It returns None, unlike the OK returned by the four-argument ShowMessageBox.
        /// </summary>
        public MessageBoxResult ShowLocalizedMessageBox(ITextProvider<string> provider, string messageBoxTextId, string titleId, string localeIndependentText, MessageBoxButton button, MessageBoxIcon icon)
        {
            _logger.Warning(new DialogServiceException($"{titleId}\n{provider.GetText(messageBoxTextId)}"), this);
            return MessageBoxResult.None;
        }

        /// <summary>
        /// Returns true without creating a window, so callers continue as if the dialog had been
        /// accepted.
        /// </summary>
        public bool? ShowDialogInOwenThread<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel) where T : Window
        {
            return true;
        }

        public bool? ShowDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel) where T : Window
        {
            throw new NotImplementedException();
        }

        public void Register(FrameworkElement view)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
