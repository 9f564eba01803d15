using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Base class for printing commands shares base methods for printing on the output path of the SG project and shows automatically the pdf file in the default pdf viewer.
    /// </summary>
    public class PrintCommandBase : BaseCommand
    {
        #region Member vars

        /// <summary>
        /// The app settings of the SG
        /// </summary>
        private IAppSettings _appSettings;

        /// <summary>
        /// The dialog service of the SG.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// The infoWaitingPopUpService of the SG.
        /// </summary>
        private IInfoWaitingPopUpService _infoWaitingPopUpService;
        /// <summary>
        /// The popup service of the SG.
        /// </summary>
        private IPopupService _popupService;

        /// <summary>
        /// The print service
        /// </summary>
        private IPrintingService _printingService;
        #endregion member vars

        #region Properties

        /// <summary>
        /// Gets the app settings of the SG
        /// </summary>
        private IAppSettings AppSettings
        {
            get
            {
                return _appSettings ?? (_appSettings = ServiceLocator.GetInstance<IAppSettings>());
            }
        }

        /// <summary>
        /// Gets the dialog service of the SG
        /// </summary>
        public IDialogService DialogService
        {
            get
            {
                return _dialogService ?? (_dialogService = ServiceLocator.GetInstance<IDialogService>());
            }
        }

        /// <summary>
        /// Gets the infoWaitingPopUpService of the SG.
        /// </summary>
        private IInfoWaitingPopUpService InfoWaitingPopUpService
        {
            get
            {
                return _infoWaitingPopUpService ?? (_infoWaitingPopUpService = ServiceLocator.GetInstance<IInfoWaitingPopUpService>());
            }
        }
        /// <summary>
        /// Gets the popup service of the SG.
        /// </summary>
        public IPopupService PopupService
        {
            get
            {
                return _popupService ?? (_popupService = ServiceLocator.GetInstance<IPopupService>());
            }
        }

        /// <summary>
        /// Gets the print service
        /// </summary>
        public IPrintingService PrintingService
        {
            get
            {
                return _printingService ?? (_printingService = ServiceLocator.GetInstance<IPrintingService>());
            }
        }
        #endregion properties

        /// <summary>
        /// Determines whether file as specified by the parameter is locked.
        /// </summary>
        /// <param name="destinationPath">The destination path.</param>
        /// <returns>
        /// True if file is locked, false otherwise
        /// </returns>
        private bool IsFileLocked(string destinationPath)
        {
            // A missing file counts as unlocked, so a new export target or an empty path (direct
            // printing) passes the check.
            if (!System.IO.File.Exists(destinationPath))
            {
                return false;
            }

            System.IO.FileStream stream = null;
            try
            {
                // Opening with FileShare.None fails while any other process, such as a PDF viewer,
                // still holds the file; that failure is the lock signal.
                stream = System.IO.File.Open(destinationPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (System.IO.IOException e)
            {
                // The IOException is logged and swallowed; callers only see true and show their
                // own message.
                Logger.Error(e, "IO-Error happened while printing");

                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                // The probe stream is closed here so the check itself does not leave the file
                // locked for the print that follows.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// The catch routine for an exception while printing or opening the documentation.
        /// Stops the infoWaitingPopUp and show the errorPopUp.
        /// </summary>
        /// <param name="ioException">The io exception.</param>
        /// <param name="errorTextId">The error text identifier.</param>
        private void OnException(Exception ioException, string errorTextId)
        {
            Logger.Error(ioException, this);

            // The waiting popup is stopped before the error popup is shown, so the error message
            // is not hidden behind the wait indicator.
            InfoWaitingPopUpService.StopWaitingPopUp();
            string popUpMessage = TextProvider.GetText(errorTextId);
            string headText = TextProvider.GetText("PrintDialog.PrintError.Title");
            PopupService.ShowMessage(headText, popUpMessage, PopupButtons.Ok, PopupIcon.Error);
        }

        #region PrintPdfExportDialogResult

        /// <summary>
        /// Evaluates PrintOptions based on the data from the result of exportDialog.
        /// If any options are missing the default options are used for these options.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void PrintPdfExportDialogResult(PrintDialogResultTechMessage message)
        {
            PrintOptions options = message.PrintOptionResult;
            // Sort options come from the application-wide settings, not from the dialog result, so
            // they override whatever the dialog supplied.
            var spec = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<Cyravex.Base.Settings.IAppSettingsBase>();
            options.OrderListSortOptions = new Cyravex.Base.SelectionTool.OrderListSortOptions(spec.OrderListSorting, spec.OrderListSortDirection, spec.OrderListGrouping);

            switch (message.Mode)
            {
                case PrintDialogResultTechMessage.Modes.File:
                case PrintDialogResultTechMessage.Modes.PdfExport:
                case PrintDialogResultTechMessage.Modes.Pdf:
                    PrintFormats targetFormat = message.PrintOptionResult.TargetFormat;
                    string type = targetFormat.ToString();
                    // Falls back to the user's documents folder when no earlier save folder has
                    // been stored.
                    string path = AppSettings.PrintSaveFilePath ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    FileDialog saveDialog = DialogService.CreateSaveFileDialog(type.ToLower(), string.Empty, path, string.Empty);
                    saveDialog.ShowDialog();
                    // An empty file name means the save dialog was cancelled; nothing is printed
                    // and no popup is started.
                    if (string.IsNullOrEmpty(saveDialog.FileName))
                    {
                        return;
                    }

                    // The chosen folder is remembered so the next file export opens in the same
                    // place.
                    AppSettings.PrintSaveFilePath = System.IO.Path.GetDirectoryName(saveDialog.FileName);
                    options.TargetPath = saveDialog.FileName;
                    break;
                default:
                    // Every mode other than File prints directly: no target path and the format
                    // forced to Print, which also makes the lock check below pass.
                    options.TargetPath = string.Empty;
                    options.TargetFormat = PrintFormats.Print;
                    break;
            }

            if (IsFileLocked(options.TargetPath))
            {
                InfoWaitingPopUpService.StopWaitingPopUp();
                string popUpMessage = string.Format(TextProvider.GetText("PrintDialog.PrintErrorIO.Text"), options.TargetPath);
                string headText = TextProvider.GetText("PrintDialog.PrintError.Title");
                PopupService.ShowMessage(headText, popUpMessage, PopupButtons.Ok, PopupIcon.Error);
                return;
            }

            // Materialised once because the providers are enumerated both for printing and for the
            // order list statistics check.
            List<IPrintProvider> printProviders = message.PrintProviders.ToList();

            try
            {
                // Passing CancelPrint lets the waiting popup cancel the running print job.
                var processInfo = new ProcessInformation(PrintingService.Manager.CancelPrint, false);
                InfoWaitingPopUpService.StartWaitingPopUp("DokumentationInPreparation", " ", TextProvider, processInfo);
                PrintingService.Manager.Print(options, printProviders);

                // Failures while opening the result or recording statistics are only logged; the
                // document has already been produced, so no error popup is shown.
                try
                {
                    if (!string.IsNullOrEmpty(options.TargetPath) )
                    {
                        if (options.TargetFormat == PrintFormats.Pdf || options.TargetFormat == PrintFormats.PrintOnly)
                        {
                            // A cancelled job may leave no complete file, so the viewer is only
                            // launched when printing was not cancelled.
                            if (!PrintingService.Manager.IsCancelled)
                            {
                                // Process.Start with a file path opens it in the program
                                // registered for that file type.
                                System.Diagnostics.Process.Start(options.TargetPath);
                            }
                        }                        
                    }

                    if (options.TargetFormat == PrintFormats.Pdf)
                    {
                        //Order list export
                        if (printProviders.Any(target => target.ProviderId == "OrderList"))
                        {
                            // Only PDF exports that include the order list provider are counted;
                            // other formats are not recorded.
                            StatisticsService.RecordOrderListExportAsync(StatisticsEventIds.OrderListExportPdf);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, this);
                }
                
                // Reached only on success; the outer catch blocks stop the popup through
                // OnException instead.
                InfoWaitingPopUpService.StopWaitingPopUp();
            }
            catch (System.IO.IOException ioExp)
            {
                OnException(ioExp, "PrintDialog.PrintErrorIO.Text");
            }
            catch (Exception ex)
            {
                OnException(ex, "PrintDialog.PrintError.Text");
            }
        }
        #endregion PrintPdfExportDialogResult
    }
}
