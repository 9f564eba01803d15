/*
 * Opens, saves and closes the application's solution file and sends mails with an attachment.
 * Supported files are .tia, .tiacloud and .con. A chosen file is opened only after the current one
 * has been closed, so cancelling the save question stops the open. Loading runs version
 * conversion, deserialization, device-family checks and repair before unknown device types are
 * converted. Saves serialize either a clone or a graph that is restored afterwards, so the live
 * graph keeps its converted form. All file state lives in one FileProperties instance shared by
 * these paths, and results are announced through messenger tech messages and the application state
 * machine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Converters;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Services;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Settings;
using Cyravex.Base.ValueObjects;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.Specific.StarterKits;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.IO;
using Cyravex.MailInfo;
using Cyravex.Messaging;
using Cyravex.Net;
using Cyravex.Reflection;
using Cyravex.Runtime.Serialization;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Prism;
using Cyravex.State;
using Cyravex.Structures;
using Cyravex.SelectionTool.Platform.File;
using Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration;
using Cyravex.SelectionTool.Platform.Version;

namespace Cyravex.SelectionTool.Program.App
{
    public partial class AppComponent : SubscriberSerializer<string, XElement>, IAppComponent,
        IStructuredContextService,
        ICommandContext
    {
        /// <summary>
        /// Observer through which application shutdown asks this component to close the file;
        /// OnApplicationTermination reports the outcome back through Terminate.
        /// </summary>
        private readonly IApplicationTerminationObserver _applicationTerminationObserver;
        /// <summary>
        /// Worker that runs OnCommercialService, the keep-alive loop. It is started in the
        /// constructor only if the commercial service is connected at that moment, and it is
        /// cancelled by OnApplicationCloseExecute.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorkerCommercialService;

        /// <summary>
        /// Interval the keep-alive loop sleeps between two KeepAliveAsync calls; it also bounds how
        /// long a cancellation request can wait before the loop notices it.
        /// </summary>
        private readonly TimeSpan _commercialServiceKeepAliveTime = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Single shared record of file state: chosen and active paths, FileOpened, conversion and
        /// repair flags, the loaded graph and the structured context. Open, save and close all read
        /// and write it, so the order of their updates matters.
        /// </summary>
        private readonly FileProperties _fileProperties = new FileProperties();
        /// <summary>
        /// The live solution graph from the service locator. File saves clone it before converting
        /// unknown devices back, so this instance is never changed by a save.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Holds the services this component uses; the constructor fills most of them from the
        /// service locator before anything else runs.
        /// </summary>
        private readonly AppComponentServices _services = new AppComponentServices();

        /// <summary>
        /// Path passed to the one-argument constructor; it is only stored here.
        /// </summary>
        public string StartArgTiaPath { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AppComponent" /> class.
        /// </summary>
        public AppComponent()
        {
            // Services are resolved first because the subscriptions, the worker start and
            // RegistEvents below all dereference them.
            IServiceLocator serviceLocator = ServiceLocator.Current;

            this._services.Messenger = serviceLocator.GetInstance<IMessenger>();
            this._services.ChangeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
            this._services.CommandService = serviceLocator.GetInstance<Windows.ICommandService>();
            this._services.CommercialService = serviceLocator.GetInstance<ICommercialService>();
            this._services.ProductService = serviceLocator.GetInstance<IProductService>();
            this._services.IpcService = serviceLocator.GetInstance<IIpcService>();
            this._services.EditionsService = serviceLocator.GetInstance<IEditionsService>();
            this._services.IndustryConfiguration = serviceLocator.GetInstance<ISiemensIndustryConfigurationAppComponent>();
            this._services.InfoWaitingPopUpService = serviceLocator.GetInstance<IInfoWaitingPopUpService>();
            this._services.NonPersistentProductService = serviceLocator.GetInstance<INonPersistentProductService>();
            this._services.StateMachineClientApplication = serviceLocator.GetInstance<IStateMachineClientApplication>();
            this._services.StateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
            // Any business state change re-evaluates command enablement through
            // OnBusinessStateChanged.
            this._services.StateMachineClientBusiness.Subscribe<IState>(this.OnBusinessStateChanged);
            this._solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            this._services.ViolationReceiver = serviceLocator.GetInstance<IViolationReceiver>();

            // Title changes reset the window title without a document name; mail requests are
            // routed to the mail-client senders.
            this._services.Messenger.Subscribe<ApplicationTitleChangedTechMessage>(this.OnApplicationTitleChangedTechMessage);
            this._services.Messenger.Subscribe<SendMailTechMessage>(this.OnSendMailTechMessage);

            // Cancellation support is switched on here, which is what lets
            // OnApplicationCloseExecute call CancelAsync.
            this._backgroundWorkerCommercialService = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };
            this._backgroundWorkerCommercialService.DoWork +=
                this.OnCommercialService;

            // The termination observer is wired to OnApplicationTermination before it is
            // subscribed, so a shutdown notification cannot arrive without a handler.
            IApplicationTerminationService applicationTerminationService =
                serviceLocator.GetInstance<IApplicationTerminationService>();
            this._applicationTerminationObserver = applicationTerminationService.CreateObserver();
            this._applicationTerminationObserver.PublisherNotification +=
                this.OnApplicationTermination;
            applicationTerminationService.Subscribe(this._applicationTerminationObserver, 0);

            // The keep-alive loop starts only for a connection that exists now. A connection made
            // later does not start it from this constructor.
            if ( this._services.CommercialService.IsConnected() )
            {
                this._backgroundWorkerCommercialService.RunWorkerAsync();
            }

            // These three services are resolved after the worker has started. Code reached from
            // the keep-alive loop does not use them.
            this._services.OrderExportService = serviceLocator.GetInstance<IOrderExportService>();
            this._services.ServerFileService = serviceLocator.GetInstance<IServerFileService>();
            this._services.StatisticsService = serviceLocator.GetInstance<IStatisticsService>();

            // Hooks the mall-connection and active-path events. It runs last, once
            // CommercialService and _fileProperties are ready.
            this.RegistEvents();
        }

        /// <summary>
        /// Runs the full parameterless setup first, then keeps the given path in StartArgTiaPath.
        /// </summary>
        public AppComponent( string tiaPath )
            : this()
        {
            this.StartArgTiaPath = tiaPath;
        }

        /// <summary>
        /// Directory of the entry assembly, taken from its Location.
        /// </summary>
        public string ApplicationPath
        {
            get { return Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location); }
        }

        /// <summary>
        /// Raised by OnActivTiaFilePathChanged whenever FileProperties reports a new
        /// ActivTiaFilePath.
        /// </summary>
        public event Action FilePropertiesChanged;
        public FileProperties FileProperties
        {
            get { return this._fileProperties; }
        }

        /// <summary>
        /// Shortcut to the container inside FileProperties. LoadGraph replaces that container on
        /// each load, so callers should not cache the instance across file opens.
        /// </summary>
        public StructuredContextContainer StructuredContextContainer
        {
            get { return this._fileProperties.StructuredContextContainer; }
        }

        /// <summary>
        ///     Gets a value indicating whether the current environment is in debug mode.
        /// </summary>
        /// <value>
        ///     <c>true</c> if is debug; otherwise, <c>false</c>.
        /// </value>
        private bool IsDebug
        {
            // Constant false, so IsValidFileVersion always takes its non-debug branch and rejects
            // a version conflict without asking.
            get { return false; }
        }

        /// <summary>
        /// Prepares the file for a mail context. SaveFileAndAttachItAutomatically runs FileSave
        /// with the save question, and a cancelled or failed save returns false.
        /// ManuallyAttachmentNeeded needs nothing. A null or other context is logged and thrown as
        /// an AppComponentException.
        /// </summary>
        private bool CanSendMail(MailContexts? mailContext)
        {
            switch (mailContext)
            {
                case MailContexts.SaveFileAndAttachItAutomatically:
                    // askToSave is true, so the user may cancel here; OnShowSendMailViewerExecute
                    // then returns without opening the viewer.
                    if ( !this.FileSave(this._fileProperties.ActivTiaFilePath, true) )
                    {
                        return false;
                    }
                    break;
                case MailContexts.ManuallyAttachmentNeeded:
                    break;
                default:
                    AppComponentException exception = new AppComponentException("mail-context is not specified.", new NotImplementedException());
                    this._services.Logger.Warning(exception, this);
                    throw exception;
            }
            return true;
        }

        /// <summary>
        /// Removes every device whose DeviceTypeId the product service cannot map to a device
        /// family. For each such device it keeps a versioned backup copy of the file and shows a
        /// message naming the device.
        /// </summary>
        private void CheckDeviceFamilies( ISolutionGraph solutionGraph, string file, string version )
        {
            // ToList takes a snapshot first, so solutionGraph.Remove inside the loop does not
            // alter the sequence being iterated.
            List<Device> devices = solutionGraph.GetIdentifiables<Device>().ToList();
            foreach ( Device device in devices )
            {
                try
                {
                    this._services.ProductService.GetDeviceFamily(device.DeviceTypeId);
                }
                catch ( Exception e )
                {
                    // Any exception from GetDeviceFamily counts as an unsupported family; the
                    // device is removed before the backup and the message.
                    solutionGraph.Remove(device, true);

                    try
                    {
                        // Backup name is the file name plus "_V" and the file version, in the same
                        // folder. For example, plant.tia at version 2.1 becomes plant_V2.1.tia. An
                        // existing copy with that name is deleted first so File.Copy does not
                        // fail. A second unsupported device repeats the copy over the first one.
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file) + "_V" + version;
                        string fileExtension = Path.GetExtension(file);
                        string versionSavingFile = Path.GetDirectoryName(file) + "\\" + fileNameWithoutExtension + fileExtension;
                        if ( File.Exists(versionSavingFile) )
                        {
                            File.Delete(versionSavingFile);
                        }
                        File.Copy(file, versionSavingFile);
                    }
                    catch ( Exception exception )
                    {
                        this._services.Logger.Error(exception, this);
                    }

                    // The waiting pop-up is paused around the modal message box and resumed
                    // afterwards, so loading progress continues to show once the user confirms.
                    this._services.InfoWaitingPopUpService.Pause();

                    this._services.Logger.Error(e, this);
                    this._services.DialogService.ShowLocalizedMessageBox(
                        this._services.TextAppComponent,
                        "SGA.NoSupportedProductFamily",
                        this._services.AppSettings.ApplicationTitle,
                        device.Name,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand );

                    this._services.InfoWaitingPopUpService.Resume();
                }
            }
        }

        /// <summary>
        /// Builds a fresh SolutionGraph from the .con XML element. Errors come straight from the
        /// deserializer and have not been rectified yet; see DeserializeSimaticSelectionToolFile.
        /// </summary>
        private ISolutionGraph CreateGraphFromSimaticSelectionToolFile( XElement element, out IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> errors )
        {
            SolutionGraph solutionGraph = new SolutionGraph();
            SimaticSelectionToolDeserializer simaticSelectionToolDeserializer =
                new SimaticSelectionToolDeserializer(solutionGraph, this._services.ProductService);

            simaticSelectionToolDeserializer.Deserialize(element);
            errors = simaticSelectionToolDeserializer.Errors;

            return solutionGraph;
        }

        /// <summary>
        /// Creates the CSV attachment for the order list. Any context other than
        /// SaveFileAndAttachItAutomatically throws NotImplementedException. A missing or empty
        /// order list returns null, so no CSV is written and a null path is passed on.
        /// </summary>
        private string CreateScvAndGetPath( MailContexts? mailContext, object additionalInformations )
        {
            // SendMailViewer is used for more than one context
            if ( MailContexts.SaveFileAndAttachItAutomatically != mailContext )
            {
                throw new NotImplementedException(string.Format("mail context '{0}' has not specified prepare informations.", mailContext));
            }

            // The additional information must be an IList<OrderItem>; any other type becomes null
            // through the as-cast and is treated like an empty list.
            IList<OrderItem> orderItems = additionalInformations as IList<OrderItem>;
            if ( ( null == orderItems ) || ( !orderItems.Any() ) )
            {
                return null;
            }

            // Written with the order list's CSV export into a temporary file that the mail attaches.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            // All order items go into one group with an empty key; the configured
            // OrderListGrouping is passed to the export alongside.
            List<KeyValuePair<string, List<OrderItem>>> groups = new List<KeyValuePair<string, List<OrderItem>>>
            {
                new KeyValuePair<string, List<OrderItem>>(string.Empty, orderItems.ToList())
            };
            this._services.OrderExportService.CreateOrderAsCsvFile(groups, path, this._services.AppSettings.OrderListGrouping, false);

            return path;
        }

        /// <summary>
        /// Deserializes .con XML into a graph and then runs the three Rectify helpers on it. Errors
        /// from the ET200 and S7 helpers are appended to the deserializer's errors; the network
        /// helper's result is not collected.
        /// </summary>
        private ISolutionGraph DeserializeSimaticSelectionToolFile( XElement element, out IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> errors )
        {
            ISolutionGraph solutionGraph = this.CreateGraphFromSimaticSelectionToolFile(element, out errors);            

            if ( null != solutionGraph )
            {
                IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> et200Errors =
                    SimaticSelectionToolEt200Helper.Rectify(solutionGraph, this._services.ProductService);
                IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> s7Errors =
                    SimaticSelectionToolS7Helper.Rectify(solutionGraph, this._services.ProductService);
                SimaticSelectionToolNetworkHelper.Rectify(solutionGraph, this._services.ProductService);
                // ToList materializes the concatenated sequence so later enumerations see a fixed
                // error list.
                errors = errors.Concat(et200Errors).Concat(s7Errors).ToList();
            }
            return solutionGraph;
        }

        /// <summary>
        ///     Close the currently open file
        /// </summary>
        /// <param name="changeState">
        ///     if true change the system state to ApplicationWaitingForInputState,<br />
        ///     if false don't change the system state, e.g. because of loading a new file will follow.
        /// </param>
        /// <returns><value>true</value> if the file could be closed successfully, otherwise <value>false</value>.</returns>
        private bool FileClose( bool changeState = true )
        {
            // The cancel flag is cleared first, so it reflects only this close attempt.
            this._fileProperties.FileCloseCancelled = false;

            // A cancelled or failed save leaves the file open, sets FileCloseCancelled and returns
            // false. FileOpen, OnFileNewExecute and termination all stop on this result.
            if ( !this.FileSave(this._fileProperties.ActivTiaFilePath, true) )
            {
                this._fileProperties.FileCloseCancelled = true;
                return false;
            }
            
            // Files ending exactly in .tiacloud belong to server storage. Their solution is
            // unlocked by Id and the server-side solution is closed. This comparison is
            // case-sensitive, unlike the lower-cased matches in FileOpen and FileSave.
            if ( Path.GetExtension(this._fileProperties.ActivTiaFilePath) == ".tiacloud" )
            {
                Solution solution = this._solutionGraph.GetSolution();

                if ( null != solution )
                {
                    ServerFile[] serverFiles = {new ServerFile(solution.Id)};

                    // CloseSolution runs even if unlocking failed; the failure is only logged, and
                    // closing continues.
                    bool unlocked = this._services.ServerFileService.UnlockFile(serverFiles);
                    this._services.ServerFileService.CloseSolution();
                    if ( !unlocked )
                    {
                        this._services.Logger.Error(new AppComponentException("unlock server file failed. More information in log file."), this);
                    }
                }
            }

            // Local state is reset before FileCloseTechMessage is published and before the
            // structured context is cleared.
            this._fileProperties.FileOpened = false;
            this._fileProperties.ActivTiaFilePath = null;
            this.SetMainWindowTitle("");
            this._services.ViolationReceiver.Clear();

            this._services.Messenger.Publish(new FileCloseTechMessage(this));

            this.StructuredContextContainer.Clear();
            // changeState false keeps the current application state; FileOpen passes true,
            // OnApplicationTermination passes false.
            if ( changeState )
            {
                this._services.StateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
            }

            // Command enablement is re-evaluated after FileOpened has been reset.
            this.RaiseCanExecuteChanged();

            return true;
        }

        /// <summary>
        ///     Open a new project via FileDialog.
        /// </summary>
        /// <param name="fileName">String of filename</param>
        private void FileOpen(
            IEnumerable<FileDialogFilterTuple> filterTuples,
            string fileName,
            bool withoutMlfbConverter,
            bool addInRecentFiles,
            bool applyAsCurrentFile
        )
        {
            // FileName is cleared so that a cancelled dialog leaves it empty and the open stops
            // below.
            this._fileProperties.FileName = string.Empty;

            // With no file name given, the open dialog decides; it is built from the filter tuples
            // that OnFileOpenExecute supplies.
            if ( string.IsNullOrEmpty(fileName) )
            {
                System.Windows.Forms.FileDialog fileDialog = this._services.DialogService.CreateOpenFileDialog(filterTuples, null, null);

                if ( System.Windows.Forms.DialogResult.OK == fileDialog.ShowDialog() )
                {
                    this._fileProperties.FileName = fileDialog.FileName;
                }

                this._services.Messenger.Publish(new FileOpenCancelledTechMessage(this));
            }
            else
            {
                this._fileProperties.FileName = fileName;
            }

            // An empty name, from a cancelled dialog or an empty argument, returns here before the
            // current file is touched.
            if ( String.IsNullOrEmpty(this._fileProperties.FileName) )
            {
                return;
            }

            string fileExtension = Path.GetExtension(this._fileProperties.FileName);

            // The current file is closed before loading; its save question can cancel the whole
            // open. FileClose clears ActivTiaFilePath but not FileName, so the loaders below still
            // read the chosen name.
            if ( !this.FileClose(true) )
            {
                return;
            }

            // Hide ribbon elements because SST is no longer open.
            this._fileProperties.SstDocumentLoaded = false;

            try
            {
                // Lower-casing makes ".TIA" and ".tia" equal. .con files set SstDocumentLoaded
                // before loading, because OnConvertMlfbsResultTechMessage checks that flag to
                // choose the .con conversion path.
                switch ( fileExtension.ToLower() )
                {
                    case ".tiacloud":
                    case ".tia":
                        this.LoadFileAsTiaSolution(withoutMlfbConverter, addInRecentFiles, applyAsCurrentFile);
                        break;
                    case ".con":
                        this._fileProperties.SstDocumentLoaded = true;
                        this.LoadFileAsSstDocument();
                        break;
                    default:
                        this._services.Logger.Warning(new AppComponentException("File format not recognized: " + fileExtension), this);
                        this.ShowUnknownFileFormatErrorDialog();
                        break;
                }
            }
            catch ( IOException ioEx )
            {
                // Each failure stops the waiting pop-up before its dialog, so the modal message is
                // not hidden behind the loading indicator.
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ioEx, this);
                this.ShowNoFileAccessDialog();
            }
            catch ( XmlException xmlEx )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(xmlEx, this);
                this.ShowInvalidXmlDialog();
            }
            catch ( Exception ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this.ShowUnknownLoadErrorDialog();
            }
        }

        /// <summary>
        ///     Save the current opened file
        /// </summary>
        /// <param name="askToSave">Show the "save-file-question"</param>
        /// <returns><value>true</value> if the file could be saved successfully, otherwise <value>false</value>.</returns>
        private bool FileSave( string file, bool askToSave, Stream solutionStream, ISolutionGraph graphToSave = null )
        {
            // A null stream means a save to the file path. With a stream and no graph, a clone of
            // the live graph is saved. With a stream and a graph, that graph is saved in place and
            // restored afterwards.
            if (solutionStream == null)
            {
                return this.FileSave(file, askToSave); 
            }
            // The stream overloads never show a save question or dialog, so askToSave has no
            // effect here.
            return graphToSave == null ? this.FileSave(solutionStream) : this.FileSaveAutoWithoutClone(solutionStream, graphToSave);
        }

        /// <summary>
        ///     Saves the current solution.
        /// </summary>
        /// <param name="solutionStream">
        ///     The stream where the the solution gets written to.
        /// </param>
        private bool FileSave( Stream solutionStream )
        {
            // The clone receives ConvertBack, so the live graph keeps its converted device types
            // while the written file gets the converted-back form.
            ISolutionGraph solutionGraph = (ISolutionGraph) this._solutionGraph.Clone();
            new UnknownDeviceTypeConverter(
                this._services.ProductService,
                this._services.EditionsService).ConvertBack(solutionGraph);

            TiaFileSerializer serializer =
                new TiaFileSerializer
                {
                    SolutionGraph = solutionGraph,
                    StructuredContextContainer = this.StructuredContextContainer
                };

            try
            {
                serializer.Serialize(solutionStream);
                // The change and converted flags are cleared only after serialization succeeded; a
                // failure returns false with both left as they were.
                this._services.ChangeTrackingService.Manager.HasSubjectChanged = false;
                this._fileProperties.FileVersionConvertedOrRepaired = false;
            }
            catch ( Exception ex )
            {
                this._services.Logger.Error(ex, this);
                return false;
            }

            // IsAutoSave is false here, unlike FileSaveAutoWithoutClone, so subscribers can tell a
            // user save from an automatic one.
            this._services.Messenger.Publish(
                new FileSaveTechMessage(this)
                {
                    IsAutoSave = false
                });

            return true;
        }

        /// <summary>
        ///     Save the current opened file
        /// </summary>
        /// <param name="file">optional: to select the saving-directory</param>
        /// <param name="askToSave">show the "save-file-question"</param>
        /// <returns><value>true</value> if the file could be saved successfully, otherwise <value>false</value>.</returns>
        private bool FileSave( string file, bool askToSave )
        {
            // Returns true without saving when there is nothing to save. Three things must all
            // hold: no .con document is open, the file was not converted or repaired (or no file
            // is open), and nothing changed (or no file is open). For example, with FileOpened
            // true, no changes and no conversion, the method returns true at once. A .con document
            // always passes on to a save.
            if ( !this._fileProperties.FileSimaticSelectionToolOpened &&
                 ( !this._fileProperties.FileVersionConvertedOrRepaired || !this._fileProperties.FileOpened ) &&
                 ( !this._fileProperties.FileOpened || !this._services.ChangeTrackingService.Manager.HasSubjectChanged ) )
            {
                return true;
            }

            // With the question enabled the method never writes itself. Cancel returns false, No
            // discards the changes and returns true, and Yes runs the SaveAs command and returns
            // false only if the user cancelled it.
            if ( askToSave )
            {
                MessageBoxResult result =
                    this._services.DialogService.ShowLocalizedMessageBox(
                        this._services.TextAppComponent,
                        "SGA.FileShouldSave",
                        "APP.Name",
                        null,
                        MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Warning);

                if ( MessageBoxResult.Cancel == result )
                {
                    return false;
                }
                // Choosing No also clears the .con flag, so a following FileSave call returns
                // early.
                if ( MessageBoxResult.No == result )
                {
                    // unsaved data doesn't matter
                    this._services.ChangeTrackingService.Manager.HasSubjectChanged = false;

                    this._fileProperties.FileSimaticSelectionToolOpened = false;

                    // no save necessary
                    return true;
                }

                // show save dialog
                ShowLoadSaveCommand showLoadSaveCommand = new ShowLoadSaveCommand();
                // Yes delegates to the SaveAs command; the writing code below is reached only with
                // askToSave false.
                showLoadSaveCommand.Execute(ProjectActions.SaveAs);
                return !showLoadSaveCommand.IsCancel;
            }

            // Without a path, the save dialog picks one and stores the folder and path in
            // FileProperties. A null dialog counts as success, and a cancelled dialog returns
            // false.
            if ( String.IsNullOrEmpty(file) )
            {
                System.Windows.Forms.FileDialog saveDialog =
                    this._services.DialogService.CreateSaveFileDialog(
                        "tia",
                        GetTiaFileFormat(),
                        this._fileProperties.TiaFileDirectory,
                        this._fileProperties.ActivTiaFilePath);

                if ( saveDialog == null )
                {
                    return true;
                }

                if ( System.Windows.Forms.DialogResult.OK == saveDialog.ShowDialog() )
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(saveDialog.FileName);
                    this._fileProperties.TiaFileDirectory = fileInfo.DirectoryName;
                    this._fileProperties.ActivTiaFilePath = saveDialog.FileName;
                    file = saveDialog.FileName;
                }
                else
                {
                    return false;
                }
            }

            // solutionName stays null when the graph has no solution, and SetMainWindowTitle then
            // receives null.
            string solutionName = null;

            // Some authorization does not have a solution - e.g. the Tia SimaticSelectionTool client.
            Solution solution = this._solutionGraph.GetSolution();

            if ( null != solution )
            {
                // The solution is renamed after the target file, for example C:\p\plant.tia gives
                // plant. A path without a file name throws, and the catch-all below shows the
                // cannot-save message.
                solutionName = Path.GetFileNameWithoutExtension(file);
                if ( string.IsNullOrEmpty(solutionName) )
                {
                    throw new AppComponentException("no file name defined");
                }

                solution.Name = solutionName;
            }

            // A relative path is made absolute against the current directory before it is
            // serialized or added to recent projects.
            if ( !Path.IsPathRooted(file) )
            {
                file = Path.GetFullPath(file);
            }

            // Replace unknown devices with Profinet devices
            ISolutionGraph solutionGraph = (ISolutionGraph) this._solutionGraph.Clone();
            // ConvertBack works on this clone only; the live _solutionGraph keeps its converted
            // form.
            new UnknownDeviceTypeConverter(this._services.ProductService, this._services.EditionsService).ConvertBack(solutionGraph);

            TiaFileSerializer serializer =
                new TiaFileSerializer
                {
                    SolutionGraph = solutionGraph,
                    StructuredContextContainer = this.StructuredContextContainer
                };

            try
            {
                // An extension other than .tia or .tiacloud matches no case. Nothing is written,
                // but the flags below are still cleared.
                string extension = Path.GetExtension(file);

                // The extension is matched in lower case here, as in FileOpen.
                switch ( extension.ToLower() )
                {
                    case ".tiacloud":
                        if ( null == solution )
                        {
                            throw new AppComponentException("solutionGraph has no solution.");
                        }

                        this._services.InfoWaitingPopUpService.StartWaitingPopUp("LOA.SAV.5", "LoadSave.Cloud.Upload.Text",
                            this._services.TextAppComponent);

                        // The cloud upload serializes into memory; the stream is disposed once the
                        // server call and its checks are done.
                        using ( MemoryStream stream = new MemoryStream() )
                        {
                            serializer.Serialize(stream);
                            // The position is reset to 0 so the server service reads the
                            // serialized content from its start.
                            stream.Position = 0;

                            List<ServerFile> serverFiles = this._services.ServerFileService.Save(new[]
                            {
                                new ServerFile(solution.Id)
                                {
                                    Content = stream,
                                    Name = solution.Name
                                }
                            }).ToList();

                            // An empty result counts as a failed save. Any file reported as locked
                            // throws WebContentLockedException, which the first catch turns into
                            // the locked-file message.
                            if ( !serverFiles.Any() )
                            {
                                throw new AppComponentException("save server file failed. More information in log file.");
                            }

                            if ( serverFiles.Any(serverFile => FileStatus.Locked == serverFile.Status) )
                            {
                                throw new WebContentLockedException("save server file failed. the file is locked.");
                            }
                        }

                        this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                        break;
                    // A local save writes the file and then records it in the recent projects,
                    // which AppSettings.Save persists below.
                    case ".tia":
                        serializer.Serialize(file);

                        Cyravex.IO.FileInfo fileInfo = PathHelper.GetPathFileInfo(file);
                        this._services.AppSettings.AddRecentProject(fileInfo);
                        break;
                }

                // unsaved data are now saved
                this._services.ChangeTrackingService.Manager.HasSubjectChanged = false;
                // The file is marked clean, the title shows the new name, and settings are
                // persisted. These steps only run when no exception was thrown before them.
                this._fileProperties.FileVersionConvertedOrRepaired = false;

                //change MainWindowTitle to saved file
                this.SetMainWindowTitle(solutionName);

                this._services.AppSettings.Save();
            }
            catch ( WebContentLockedException ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Warning(ex, this);
                this._services.DialogService.ShowMessageBox(null, this._services.TextAppComponent.GetText("LoadSave.Cloud.OpenError.Locked.Text"), 
                    this._services.TextAppComponent.GetText("LoadSave.Cloud.OpenError.Locked.Title"), MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            catch ( MaxUploadSizeExceededException ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Warning(ex, this);

                string message = this._services.TextAppComponent.GetText("SGA.MaxUploadSizeExceeded");
                this._services.DialogService.ShowMessageBox(null, string.Format(message, ex.MaxAllowedSize), this._services.AppSettings.ApplicationTitle, 
                    MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            catch ( UnauthorizedAccessException ex )
            {
                this._services.Logger.Error(ex, this);
                this._services.DialogService.ShowLocalizedMessageBox(
                    this._services.TextAppComponent,
                    "SGA.CanNotSave",
                    this._services.AppSettings.ApplicationTitle,
                    null,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand );
            }
            catch ( IOException ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this._services.DialogService.ShowLocalizedMessageBox(
                    this._services.TextAppComponent,
                    "SGA.CanNotSave",
                    this._services.AppSettings.ApplicationTitle,
                    null,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand );
            }
            catch ( Exception ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(new AppComponentException("Could not save file. Look at inner exception.", ex), this);
                this._services.DialogService.ShowLocalizedMessageBox(
                    this._services.TextAppComponent,
                    "SGA.CanNotSave",
                    this._services.AppSettings.ApplicationTitle,
                    null,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand );
            }

            // Reached after success and after any handled exception alike. The .con flag is
            // cleared, a non-auto FileSaveTechMessage is published, and true is returned in both
            // cases.
            this._fileProperties.FileSimaticSelectionToolOpened = false;

            this._services.Messenger.Publish(
                new FileSaveTechMessage(this)
                {
                    IsAutoSave = false
                });

            return true;
        }

        private void FileSaveAs( string filePath = null )
        {
            if ( string.IsNullOrEmpty(filePath) )
            {
                System.Windows.Forms.FileDialog saveDialog =
                    this._services.DialogService.CreateSaveFileDialog(
                        "tia",
                        GetTiaFileFormat(),
                        this._fileProperties.TiaFileDirectory,
                        this._fileProperties.ActivTiaFilePath);

                if ( System.Windows.Forms.DialogResult.OK != saveDialog.ShowDialog() )
                {
                    return;
                }

                filePath = saveDialog.FileName;
            }

            // FileInfo normalizes the chosen path to its full name before it becomes the active
            // file.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            this._fileProperties.TiaFileDirectory = fileInfo.DirectoryName;
            this._fileProperties.ActivTiaFilePath = fileInfo.FullName;

            // unsaved data
            this._services.ChangeTrackingService.Manager.HasSubjectChanged = true;
            // Forcing changed and opened makes FileSave skip its early return, so the file is
            // written even when nothing changed. With askToSave false, no question is shown.
            this._fileProperties.FileOpened = true;

            // The result of FileSave is not checked; command enablement is refreshed either way.
            this.FileSave(this._fileProperties.ActivTiaFilePath, false);

            this._services.CommandService.RaiseContextChanged();
        }

        /// <summary>
        ///     Saves the current solution.
        /// </summary>
        /// <param name="solutionStream">
        ///     The stream where the the solution gets written to.
        /// </param>
        private bool FileSaveAutoWithoutClone( Stream solutionStream, ISolutionGraph graphToSave )
        {
            // Converts the given graph back in place for writing. The finally block converts it
            // forward again, so the caller's graph returns to its converted form even when
            // serialization fails.
            UnknownDeviceTypeConverter unknownDeviceTypeConverter = new UnknownDeviceTypeConverter(this._services.ProductService, this._services.EditionsService);
            unknownDeviceTypeConverter.ConvertBack(graphToSave);
            try
            {
                TiaFileSerializer serializer =
                    new TiaFileSerializer
                    {
                        SolutionGraph = graphToSave,
                        StructuredContextContainer = this.StructuredContextContainer
                    };

                try
                {
                    serializer.Serialize(solutionStream);
                }
                catch ( Exception ex )
                {
                    this._services.Logger.Error(ex, this);
                    return false;
                }
            }
            finally
            {
                unknownDeviceTypeConverter.Convert(graphToSave);
            }

            // Published only after a successful write, with IsAutoSave true.
            this._services.Messenger.Publish(new FileSaveTechMessage(this){ IsAutoSave = true });

            return true;
        }

        /// <summary>
        /// Builds the edition suffix for the window title. For example, edition Pro with the
        /// localized label Edition gives " (Edition: Pro)". No edition gives an empty string.
        /// </summary>
        private string GetEditionStringForTitle()
        {
            if ( String.IsNullOrEmpty(this._services.AppSettings.ActualEdition) )
            {
                return string.Empty;
            }

            string editionString = this._services.TextAppComponent.GetText("Editions.Edition");
            
            return string.Format(" ({0}: {1})", editionString, this._services.AppSettings.ActualEdition);
        }

        private string GetOutlookInstallationPath()
        {
            // Reads the Path value of the OUTLOOK.EXE App Paths key in the local machine hive. A
            // missing key or empty value gives null.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE");
            string path = (string)key?.GetValue("Path");

            return String.IsNullOrEmpty(path) ? null : path;
        }

        /// <summary>
        ///     returns only one filetype
        /// </summary>
        private string GetTiaFileFormat()
        {
            return this._services.TextAppComponent.GetText("AppComponent.TiaFile");
        }

        public void Init()
        {
        }

        /// <summary>
        /// Returns false only for a null extension, which Path.GetExtension gives for a null path.
        /// A file without an extension, or with any extension other than .tia or .tiacloud in any
        /// case, throws AppComponentException. For example, plant.xml throws and Plant.TIA passes.
        /// </summary>
        private static bool IsFileExtensionValid( string file )
        {
            string extension = Path.GetExtension(file);

            if ( extension == null )
            {
                return false;
            }

            if ( !( extension.ToLower().Equals(".tia") || extension.ToLower().Equals(".tiacloud") ) )
            {
                throw new AppComponentException($"Unkown file extension '{extension}'");
            }

            return true;
        }

        public bool IsFileOpened()
        {
            return this._fileProperties.FileOpened;
        }

        /// <remarks> 
        ///     For security reasons, they no longer create a separate subkey 
        ///     for Outlook. The value of their app is now stored in the 
        ///     value key of the main Mail subkey.
        /// </remarks>
        private static bool IsOutlookDefaultClient()
        {
            // New Outlook client
            const string newOutlookDefaultClient = @"HKEY_CURRENT_USER\SOFTWARE\Clients\Mail";
            const string oldOutlookDefaultClient = @"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail";

            // Registry.GetValue returns null when the key does not exist and the default "none"
            // when the key exists but has no default value.
            object newClientValue = Registry.GetValue(newOutlookDefaultClient, "", "none");
            object oldClientValue = Registry.GetValue(oldOutlookDefaultClient, "", "none");

            // The current-user key decides whenever it exists; the local-machine key is consulted
            // only when it is missing. A current-user key without a value gives "none" and false,
            // without looking further.
            if ( null != newClientValue )
            {
                return newClientValue.ToString() == "Microsoft Outlook";
            }

            if ( null == oldClientValue )
            {
                return false;
            }

            return oldClientValue.ToString() == "Microsoft Outlook";
        }

        /// <summary>
        ///     Check if the version of the loading file is valid for this programm release
        /// </summary>
        /// <param name="version">Version Number of Version like "10.0.0.1"</param>
        /// <returns>true if file vervion is valid, otherwise false</returns>
        private bool IsValidFileVersion( string version )
        {
            //Check version
            string currentVersion = AssemblyHelper.GetEntryAssembly().GetAssemblyTitle();
            // versionCombination is shown in the conflict message, for example "v2.0 <> v1.5" for
            // file version 2.0 and program version 1.5.
            string ProgramVersion = AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();
            string versionCombination = $"v{version} <> v{ProgramVersion}";

            //test/release version
            if ( -1 ==
                 AssemblyHelper.CompareVersions(ProgramVersion, version) )
            {
                // The check takes the DEBUG prompt only if IsDebug is true. Otherwise the pop-up
                // is stopped, the newer-version message is shown, and the load is rejected.
                if ( this.IsDebug )
                {
                    this._services.InfoWaitingPopUpService.Pause();

                    if ( MessageBoxResult.No ==
                         this._services.DialogService.ShowMessageBox(
                             "Versionskonflikt. Trotzdem laden? (DEBUG only)",
                             versionCombination,
                             MessageBoxButton.YesNo,
                             MessageBoxImage.Warning) )
                    {
                        this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                        return false;
                    }

                    this._services.InfoWaitingPopUpService.Resume();
                }
                else
                {
                    this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                    this._services.DialogService.ShowLocalizedMessageBox(
                        this._services.TextAppComponent,
                        "SGA.FileNewerVersion",
                        versionCombination,
                        null,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);

                    return false;
                }
            }

            if ( ( 0 <= AssemblyHelper.CompareVersions(ProgramVersion, "1.0.0.0") ) &&
                 ( -1 == AssemblyHelper.CompareVersions(version, "1.0.0.0") ) )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.DialogService.ShowLocalizedMessageBox(
                    this._services.TextAppComponent,
                    "SGA.FileTestVersion",
                    currentVersion,
                    null,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads a .con document through the MLFB converter dialog. All MLFB element values are
        /// collected into a temporary graph and handed to the converter. The resulting graph
        /// arrives later through OnConvertMlfbsResultTechMessage, which sets LoadedGraph.
        /// </summary>
        private void LoadFileAsSstDocument()
        {
            this._services.InfoWaitingPopUpService.StartWaitingPopUp(
                "FileOpen.Tia.Generally", 
                "FileOpen.Tia.Generally2", 
                this._services.TextAppComponent);

            this._fileProperties.LoadedGraph = null;

            // Descendants finds MLFB elements at any depth; each element's text becomes one
            // article.
            IEnumerable<string> mlfbs = XElement.Load(this._fileProperties.FileName).Descendants("MLFB").Select(x => x.Value);

            // The temporary graph holds one solution, one project and one article container with
            // every collected article.
            ISolutionGraph graph = SolutionFactory.CreateGraphWithSolutionAndProject("SubGraphSolution", "SubGraphProject");
            
            ArticleContainer articleContainer = SolutionFactory.CreateArticleContainer("SingleArticles");
            IEnumerable<Article> articles = mlfbs.Select(SolutionFactory.CreateArticle);
            ArticleContainerHelper.
                AddArticles(graph,
                    articleContainer,
                    articles.ToArray(), true);

            this._fileProperties.FileSimaticSelectionToolOpened = true;

            // The as-cast gives null in states without a module, and the converter dialog is then
            // opened with a null module.
            ApplicationModuleSelectedState projectState = this._services.StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;

            // This subscription is removed by its handler on the first result, so each .con load
            // listens for exactly one converter result.
            this._services.Messenger.Subscribe(new Action<ConvertMlfbsResultTechMessage>(this.OnConvertMlfbsResultTechMessage));

            this._services.InfoWaitingPopUpService.SetInfoText("FileOpen.Tia.CheckMlfbs", this._services.TextAppComponent);
            // The temporary graph travels as AdditionalInformation to the MlfbConverter dialog.
            this._services.StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(this, "MlfbConverter", projectState?.AppModule, "Project")
            {
                AdditionalInformation = graph
            });

            this._services.InfoWaitingPopUpService.Resume();

            // LoadedGraph was reset above. It is non-null here only if a converted graph has been
            // stored by now; after a converter abort none is stored, and the load stops without a
            // title or open message.
            Solution solution = this._fileProperties.LoadedGraph?.GetSolution();

            if ( null == solution )
            {
                return;
            }

            this.SetMainWindowTitle(solution.Name);

            this._services.Messenger.Publish(new FileOpenTechMessage(this)
            {
                File = this._fileProperties.FileName,
                SolutionGraph = this._fileProperties.LoadedGraph
            });

            // Counts devices per DeviceTypeId as strings for the statistics event. For example,
            // two devices of type A and one of type B give A=2 and B=1.
            Dictionary<string, string> deviceIdDeviceCounts = this._fileProperties.LoadedGraph.GetIdentifiables<Device>().GroupBy(device => device.DeviceTypeId).ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString());
            this._services.StatisticsService.RecordAsync(StatisticsEventIds.FileOpen, deviceIdDeviceCounts);
        }

        /// <summary>
        /// Loads a .tia or .tiacloud file as the current solution. A null result from ReadTiaFile
        /// runs FileNewCommand, so an empty solution takes the place of the failed load.
        /// </summary>
        private void LoadFileAsTiaSolution( bool withoutMlfbConverter, bool addInRecentFiles, bool applyAsCurrentFile )
        {
            this._services.InfoWaitingPopUpService.StartWaitingPopUp(
                "FileOpen.Tia.Generally",
                "FileOpen.Tia.Generally2",
                this._services.TextAppComponent);

            // loadAsSolution is true, so on success ReadTiaFile has already set FileOpened and
            // LoadedGraph, which the code below reads.
            ISolutionGraph graph = this.ReadTiaFile(this._fileProperties.FileName, true, withoutMlfbConverter);
            
            this._fileProperties.FileSimaticSelectionToolOpened = false;

            // applyAsCurrentFile false leaves ActivTiaFilePath null, as FileClose set it; the
            // loaded content is then not bound to its file for later saves.
            if ( applyAsCurrentFile )
            {
                this._fileProperties.ActivTiaFilePath = this._fileProperties.FileName;
            }

            string solutionId = string.Empty;

            if ( null != graph )
            {
                this._services.InfoWaitingPopUpService.Resume();

                Solution solution = this._fileProperties.LoadedGraph.GetSolution();

                if ( null == solution )
                {
                    return;
                }

                solutionId = solution.Id;

                this.SetMainWindowTitle(solution.Name);
                this._services.Messenger.Publish(new FileOpenTechMessage(this)
                {
                    File = this._fileProperties.FileName,
                    SolutionGraph = this._fileProperties.LoadedGraph
                });

                // A file whose MLFBs were replaced on load counts as changed, so closing it raises
                // the save question.
                if ( this._fileProperties.MlfbConvertedOnFileLoad )
                {
                    this._services.ChangeTrackingService.Manager.HasSubjectChanged = true;
                }

                // The recent-project entry carries the solution Id, and settings are saved at
                // once.
                if ( addInRecentFiles )
                {
                    Cyravex.IO.FileInfo fileInfo = PathHelper.GetPathFileInfo(this._fileProperties.FileName);
                    fileInfo.Id = solutionId;
                    this._services.AppSettings.AddRecentProject(fileInfo);
                    this._services.AppSettings.Save();
                }
            }
            else
            {
                FileNewCommand fileNewCommand = new FileNewCommand();
                fileNewCommand.Execute(null);
            }
        }

        /// <summary>
        /// Turns a file into a solution graph in a fixed order. The extension is checked, the file
        /// version is converted with the embedded patch description, and the version is validated.
        /// Then the file is deserialized, unsupported device families are removed, and the graph is
        /// repaired. Returns null if the extension or the version is rejected.
        /// </summary>
        private ISolutionGraph LoadGraph( string file, bool loadAsSolution )
        {
            this._fileProperties.FileVersionConvertedOrRepaired = false;
            this._fileProperties.MlfbConvertedOnFileLoad = false;

            // This call throws for unknown extensions; ReadTiaFile catches the exception and shows
            // the unknown-error dialog.
            if ( !IsFileExtensionValid(file) )
            {
                return null;
            }

            //extract stylesheet for converting & convert
            Stream fileStream =
                Assembly.GetAssembly(typeof(FileVersionConverter)).
                    GetManifestResourceStream(typeof(FileVersionConverter).Namespace + ".PatchDescription.xml");

            // The patch description is an embedded resource next to FileVersionConverter, named
            // after that type's namespace plus ".PatchDescription.xml". Without it no file can be
            // loaded.
            if ( null == fileStream )
            {
                throw new AppComponentException("Embedded Resource PatchDescription.xml could not be found");
            }

            FileVersionConverter converter = new FileVersionConverter(fileStream);

            this._services.InfoWaitingPopUpService.SetInfoText("FileOpen.Tia.CheckFileVersion", this._services.TextAppComponent);
            XElement preProcessedFile;
            
            // Convert returns the preprocessed XML and reports whether the file had to be
            // converted or repaired; converter.Version is read after this call.
            bool fileVersionConvertedOrRepaired = converter.Convert(file, out preProcessedFile);

            if ( !this.IsValidFileVersion(converter.Version) )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();
                return null;
            }

            // Both flags are only recorded when loading as the current solution, so reading a file
            // as a plain graph does not mark the open file as changed.
            if ( loadAsSolution )
            {
                this._fileProperties.FileVersionConvertedOrRepaired = fileVersionConvertedOrRepaired;
            }

            // The resource stream is closed after Convert has used it.
            fileStream.Close();

            this._services.InfoWaitingPopUpService.SetInfoText("FileOpen.Tia.ReadFileContent", this._services.TextAppComponent);

            TiaFileSerializer serializer = new TiaFileSerializer();

            serializer.Deserialize(preProcessedFile);

            this._fileProperties.FileVersion = serializer.Version;
            // Runs before repair, so the repairer never sees devices of an unsupported family;
            // this call may also write the versioned backup copy.
            this.CheckDeviceFamilies(serializer.SolutionGraph, file, serializer.Version);

            this._services.InfoWaitingPopUpService.SetInfoText("FileOpen.Tia.CheckFileContent", this._services.TextAppComponent);

            bool graphRepaired = new TiaFileSolutionGraphRepairer(
                serializer.SolutionGraph,
                this._services.ProductService,
                this._services.IpcService,
                this._services.TextAppComponent,
                this._services.LocaleAppComponent,
                this._services.SolutionGraphRepairService,
                this._services.GroupService).InvestigateSolutionGraph(this._fileProperties.FileVersion, this._services.AppSettings.AppVersion, true);

            if ( loadAsSolution )
            {
                // The or-assignment keeps an earlier conversion flag true even when the repair
                // changed nothing.
                this._fileProperties.FileVersionConvertedOrRepaired |= graphRepaired;
            }

            // The structured context is replaced by the file's own, even when the file is not
            // loaded as the current solution.
            this._fileProperties.StructuredContextContainer = serializer.StructuredContextContainer;

            return serializer.SolutionGraph;
        }

        /// <summary>
        /// Forwards any active-path change to FilePropertiesChanged; the two paths are not used.
        /// </summary>
        private void OnActivTiaFilePathChanged( string newPath, string oldPath )
        {
            this.FilePropertiesChanged?.Invoke();
        }

        /// <summary>
        /// FileOpened is forced true so the save check in FileSave depends on pending changes, not
        /// on whether a file was formally opened. The close keeps the application state, and its
        /// result tells the termination service whether shutdown may go on.
        /// </summary>
        private void OnApplicationTermination()
        {
            this._fileProperties.FileOpened = true;
            bool fileClosed = this.FileClose(false);

            this._applicationTerminationObserver.Terminate(fileClosed);
        }

        /// <summary>
        /// An empty name resets the title to the application title and edition, without a document
        /// name.
        /// </summary>
        private void OnApplicationTitleChangedTechMessage( ApplicationTitleChangedTechMessage message )
        {
            this.SetMainWindowTitle("");
        }

        private void OnBusinessStateChanged( IState state )
        {
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Keep-alive loop on the worker thread. While the service reports a connection, it checks
        /// for cancellation, sends KeepAliveAsync and sleeps ten minutes. A cancel request during
        /// the sleep is seen only at the next pass. The loop ends by itself once the connection
        /// drops.
        /// </summary>
        private void OnCommercialService( object sender, DoWorkEventArgs e )
        {
            while ( this._services.CommercialService.IsConnected() )
            {
                if ( this._backgroundWorkerCommercialService.CancellationPending )
                {
                    e.Cancel = true;
                    break;
                }

                this._services.CommercialService.KeepAliveAsync();
                Thread.Sleep(this._commercialServiceKeepAliveTime);
            }
        }

        private void OnMallConnectionChanged()
        {
            this.UpdateStarterKitsProductAvailability();
        }

        /// <summary>
        /// Throws for a null message. Each mail is passed to the mail-client sender only when
        /// ViaMailClient is set; otherwise nothing is sent here.
        /// </summary>
        private void OnSendMailTechMessage( SendMailTechMessage message )
        {
            if ( message == null )
            {
                throw new ArgumentNullException("message");
            }

            foreach ( MailMessage mailMessage in message.Mails )
            {
                if ( message.ViaMailClient )
                {
                    this.SendMailViaMailClient(mailMessage);
                }
            }
        }

        public bool OnShowSendMailViewerCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Opens the send mail viewer for the given mail context.
        /// </summary>
        public void OnShowSendMailViewerExecute(MailContexts? mailContext, bool viaMailClient, object additionalInformations, SendMailInfo sendMailInfo)
        {
            // For the automatic-attachment context the file is saved first; a cancelled save stops
            // the viewer from opening.
            if ( !this.CanSendMail(mailContext) )
            {
                return;
            }

            // The viewer receives the mail context, the via-client flag, the send info and then
            // the attachment path, in this order. A null path is possible for an empty CSV order
            // list.
            List<object> arguments = new List<object>
            {
                mailContext,
                viaMailClient,
                sendMailInfo
            };

            // A file attachment uses the active file path, which CanSendMail has just saved. A CSV
            // attachment is written to a temporary file. Any other type throws.
            switch ( sendMailInfo.AttachmentType )
            {
                case AttachmentTypes.SimaticSelectionToolFile:
                    arguments.Add(this._fileProperties.ActivTiaFilePath);
                    break;
                case AttachmentTypes.Csv:
                    string path = this.CreateScvAndGetPath(mailContext, additionalInformations);
                    arguments.Add(path);
                    break;
                default:
                    throw new AppComponentException("unknown AttachmentType");
            }

            // The loaded and waiting states have no module: as the feedback dialog, the viewer
            // then opens over none. In any other state the viewer is not opened.
            IState currentState = this._services.StateMachineClientApplication.GetCurrentState();

            // Project-side states open the viewer in the Project area; the as-cast yields a null
            // module for the loaded and waiting states.
            if ( ( currentState is ModuleInProjectSelectedState ) ||
                 ( currentState is ApplicationLoadedState ) ||
                 ( currentState is ApplicationWaitingForInputState ) )
            {
                this._services.StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(
                    this,
                    "SendMailViewer",
                    (currentState as ApplicationModuleSelectedState)?.AppModule,
                    "Project")
                {
                    AdditionalInformation = arguments.ToArray()
                });
            }
            else if ( ( currentState is ModuleInPortalSelectedState ) || ( currentState is ModuleInPortalWizardSelectedState ) )
            {
                // Portal states use a direct cast, which throws InvalidCastException if the state
                // is not an ApplicationModuleSelectedState.
                this._services.StateMachineClientApplication.Process(new DialogModuleSelectedTechMessage(
                    this,
                    "SendMailViewer",
                    ((ApplicationModuleSelectedState)currentState).AppModule,
                    "Portal")
                {
                    AdditionalInformation = arguments.ToArray()
                });
            }
        }

        /// <summary>
        /// Marks each MLFB available exactly when its price is greater than zero. For example, a
        /// price of 0 makes the product unavailable.
        /// </summary>
        private void OnStarterKitsCommercialDataCallBack( IEnumerable<CommercialData> commercialDatas )
        {
            foreach ( CommercialData commercialData in commercialDatas )
            {
                bool availability = 0 < commercialData.Price;

                this._services.NonPersistentProductService.SetProductAvailabilty(commercialData.Mlfb, availability);
            }
        }

        /// <summary>
        ///     Raise RaiseCanExecuteChanged for Commands (like Save) for enabling/disabling
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            this._services.CommandService.RaiseContextChanged();
        }

        /// <summary>
        /// Reads a file through LoadGraph and then converts unknown device types. Load failures
        /// show a dialog and return null. Conversion failures show a dialog but still return the
        /// graph, whose state may then be only partly converted.
        /// </summary>
        public ISolutionGraph ReadTiaFile( string file, bool loadAsSolution, bool withoutMlfbConverter )
        {
            ISolutionGraph solutionGraph = null;

            try
            {
                // The waiting pop-up is stopped in each catch before its dialog, matching the
                // catches in FileOpen.
                solutionGraph = this.LoadGraph(file, loadAsSolution);
            }
            catch ( IOException ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this.ShowNoFileAccessDialog();
            }
            catch ( XmlException ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this.ShowInvalidXmlDialog();
            }
            catch ( Exception ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this.ShowUnknownLoadErrorDialog();
            }

            if ( null == solutionGraph )
            {
                return null;
            }

            try
            {
                if ( loadAsSolution )
                {
                    // FileOpened and LoadedGraph are set before conversion, so even a graph whose
                    // conversion fails counts as the open solution.
                    this._fileProperties.FileOpened = true;
                    this._fileProperties.LoadedGraph = solutionGraph;
                }

                // Convert is the counterpart of the ConvertBack calls in the save paths; loaded
                // graphs hold the converted form in memory.
                new UnknownDeviceTypeConverter(this._services.ProductService, this._services.EditionsService).Convert(solutionGraph);

                // MLFB conversion runs only for the current solution and only when not suppressed
                // by withoutMlfbConverter.
                if ( loadAsSolution && !withoutMlfbConverter )
                {
                    this.ConvertMlfbs(solutionGraph);
                }
            }
            catch ( Exception ex )
            {
                this._services.InfoWaitingPopUpService.StopWaitingPopUp();

                this._services.Logger.Error(ex, this);
                this.ShowConversionErrorDialog();
            }

            return solutionGraph;
        }

        /// <summary>
        /// Called once from the constructor. A mall connection change refreshes starter-kit
        /// availability, and an active-path change raises FilePropertiesChanged.
        /// </summary>
        private void RegistEvents()
        {
            this._services.CommercialService.MallConnectionChanged += this.OnMallConnectionChanged;
            this._fileProperties.ActivTiaFilePathChanged += this.OnActivTiaFilePathChanged;
        }

        /// <summary>
        /// Builds a mailto link for the system's default mail handler. A mailto link carries no
        /// file, so the folder of each file-backed attachment is opened in the file explorer for
        /// the user to attach it by hand.
        /// </summary>
        private void SendMailViaDefaultMailClient( MailMessage mailMessage )
        {
            if ( mailMessage == null )
            {
                return;
            }

            string mailAddresses = null;

            // Non-empty receivers are joined with commas; receivers A and B give "A,B".
            foreach ( MailAddress mailReceiver in mailMessage.To.Where(receiver => !string.IsNullOrEmpty(receiver.ToString())) )
            {
                if ( string.IsNullOrEmpty(mailAddresses) )
                {
                    mailAddresses = mailReceiver.ToString();
                    continue;
                }

                mailAddresses = mailAddresses + "," + mailReceiver;
            }

            // Only attachments whose content stream is a FileStream have a folder; any other
            // attachment is skipped.
            foreach ( Attachment attachment in mailMessage.Attachments )
            {
                FileStream fileStream = attachment.ContentStream as FileStream;
                if ( fileStream == null )
                {
                    continue;
                }

                string folderPath = Path.GetDirectoryName(fileStream.Name);

                if ( !string.IsNullOrEmpty(folderPath) &&
                     Directory.Exists(folderPath) )
                {
                    try
                    {
                        Process.Start("explorer.exe", folderPath);
                    }
                    catch
                    {
                        this._services.Logger.Warning("Path for solution file can not open.", this);
                        this._services.DialogService.ShowLocalizedMessageBox(
                            this._services.TextAppComponent,
                            "Path for solution file can not open.",
                            "Failure on sending e-mail",
                            null,
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                    }
                }
            }

            // Without receivers no mail client is started, although attachment folders may already
            // have been opened.
            if ( String.IsNullOrEmpty(mailAddresses) )
            {
                return;
            }

            // Subject and body are escaped with Uri.EscapeDataString so spaces and reserved
            // characters survive in the query; a null subject or body becomes empty.
            Process.Start($"mailto:{mailAddresses}?subject={Uri.EscapeDataString(mailMessage.Subject ?? string.Empty)}&body={Uri.EscapeDataString(mailMessage.Body ?? string.Empty)}");
        }

        /// <summary>
        /// Rejects mails with more than one attachment with a message, then chooses the sender.
        /// Outlook is used when it is the default client and its install path is known; otherwise
        /// the default mail client is used, and any exception there shows the no-mail-client
        /// message.
        /// </summary>
        private void SendMailViaMailClient( MailMessage mailMessage )
        {
            if ( mailMessage.Attachments.Count > 1 )
            {
                this._services.DialogService.ShowMessageBox(
                    "Multi attachments are not allowed",
                    "Failure on sending e-mail",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            bool isOutlook = IsOutlookDefaultClient();
            string outlookPath = this.GetOutlookInstallationPath();

            if ( isOutlook && !String.IsNullOrEmpty(outlookPath) )
            {
                SendMailViaOutlook(mailMessage, outlookPath);
            }
            else
            {
                try
                {
                    this.SendMailViaDefaultMailClient(mailMessage);
                }
                catch
                {
                    this._services.Logger.Warning("There is no default mail client available.", this);
                    this._services.DialogService.ShowLocalizedMessageBox(
                        this._services.TextAppComponent,
                        "AppComponent.Error.NoMailClientMessage",
                        "AppComponent.Error.NoMailClientTitle",
                        null,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        ///     sends a mail via outlook
        /// </summary>
        /// <param name="mailMessage">mail</param>
        /// <param name="outlookPath">installation outlook path</param>
        private static void SendMailViaOutlook( MailMessage mailMessage, string outlookPath )
        {
            // Starts Outlook with a new message from command-line switches. Nothing starts without
            // an install path or without at least one receiver.
            if ( String.IsNullOrEmpty(outlookPath) )
            {
                return;
            }

            string mailAddresses = null;
            string attachmentFile = null;

            foreach ( MailAddress mailReceiver in mailMessage.To.Where(receiver => !string.IsNullOrEmpty(receiver.ToString())) )
            {
                if ( string.IsNullOrEmpty(mailAddresses) )
                {
                    mailAddresses = mailReceiver.ToString();
                    continue;
                }

                mailAddresses = mailAddresses + "," + mailReceiver;
            }

            if ( String.IsNullOrEmpty(mailAddresses) )
            {
                return;
            }

            // Only the first attachment is used, and only if it is file-backed; the caller has
            // already rejected mails with more than one.
            Attachment attachment = mailMessage.Attachments.FirstOrDefault();
            if (attachment != null)
            {
                string fileStreamName = (attachment.ContentStream as FileStream)?.Name;
                if (!String.IsNullOrEmpty(fileStreamName))
                {
                    attachmentFile = fileStreamName;
                }
            }

            // The /m argument holds the comma-joined receivers followed by escaped subject and
            // body fields; /a adds the attachment file when there is one.
            string commands = $" /c ipm.note /m \"{mailAddresses}&subject={Uri.EscapeDataString(mailMessage.Subject ?? string.Empty)}&body={Uri.EscapeDataString(mailMessage.Body ?? string.Empty)}\"";

            if ( !String.IsNullOrEmpty(attachmentFile) )
            {
                commands = commands + $" /a \"{attachmentFile}\"";
            }

            // The install path is joined directly with OUTLOOK.EXE, so the registry Path value
            // must end with a path separator.
            Process.Start($"\"{outlookPath}OUTLOOK.EXE\"", commands);
        }

        /// <summary>
        ///     Set Title of Mainwindow
        /// </summary>
        /// <param name="solutionName"></param>
        private void SetMainWindowTitle( string solutionName )
        {
            // Builds the window title from the application title and the document name, then
            // appends the edition suffix.
            WindowTitle appTitle;
            ISiemensIndustryConfigurationAppComponent industryConfiguration = this._services.IndustryConfiguration;

            // When the industry configuration is active and has values, the title also shows the
            // caller. It reads application title, the localized called-from text and the caller's
            // name attribute.
            if ( ( null != industryConfiguration ) && ( industryConfiguration.IsActive ) && ( industryConfiguration.HasValues ) )
            {
                // First throws InvalidOperationException when no caller attribute has the key
                // name.
                KeyValuePair<string, string> nameAttribute =
                    industryConfiguration.CallerAttributes.First(kvp => kvp.Key == "name");

                if ( string.IsNullOrEmpty(nameAttribute.Key) )
                {
                    throw new IndustryConfigurationException("missing name attribute");
                }

                string calledFromText = this._services.TextAppComponent.GetText("Application.CalledFrom");
                string applicationTitle = string.Format("{0} {1} {2}", this._services.AppSettings.ApplicationTitle, calledFromText, nameAttribute.Value);

                appTitle = new WindowTitle
                {
                    ApplicationName = applicationTitle,
                    DocumentName = solutionName
                };
            }
            else
            {
                appTitle = new WindowTitle
                {
                    ApplicationName = this._services.AppSettings.ApplicationTitle,
                    DocumentName = solutionName
                };
            }

            // Without a running application or main window the title is built but not applied.
            if ( ( null != Application.Current ) && ( null != Application.Current.MainWindow ) )
            {
                Application.Current.MainWindow.Title = appTitle + this.GetEditionStringForTitle();
            }
        }

        /// <summary>
        /// These Show helpers each show one localized message box with the application title or a
        /// localized caption.
        /// </summary>
        private void ShowConversionErrorDialog()
        {
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                "SGA.ConversionError",
                this._services.AppSettings.ApplicationTitle,
                null,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        private void ShowInvalidXmlDialog()
        {
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                "SGA.FileInvalid",
                this._services.AppSettings.ApplicationTitle,
                null,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        private void ShowNoFileAccessDialog()
        {
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                "SGA.FileNoAccess",
                this._services.AppSettings.ApplicationTitle,
                null,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        private void ShowUnknownFileFormatErrorDialog()
        {
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                "FileOpen.Tia.UnknownFormatContent",
                "FileOpen.Tia.UnknownFormatTitle",
                null,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        private void ShowUnknownLoadErrorDialog()
        {
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                "SGA.UnknownError",
                this._services.AppSettings.ApplicationTitle,
                null,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        /// <summary>
        /// Runs only for members of the commercial service. It selects the starter-kit MLFBs from
        /// all products with no edition filter and requests their commercial data asynchronously.
        /// Availability is set in OnStarterKitsCommercialDataCallBack.
        /// </summary>
        private void UpdateStarterKitsProductAvailability()
        {
            if ( !this._services.CommercialService.IsMember() )
            {
                return;
            }

            IEnumerable<string> starterKitMlfbs = from mlfb in this._services.ProductService.GetAllMlfb(EditionsFilterMode.NoFilter)
                where
                    StarterKitsHelper.IsStarterKit(mlfb, this._services.ProductService)
                select mlfb;

            this._services.CommercialService.GetCommercialDatasAsync(starterKitMlfbs, this.OnStarterKitsCommercialDataCallBack);
        }

        /// <summary>
        /// Writes the .con conversion protocol into the Logging folder under the entry assembly's
        /// directory. The file name holds the source file's name and a time stamp, and the full
        /// path is returned for the result message.
        /// </summary>
        private string WriteSimaticSelectionToolProtocol(
            string file,
            ISolutionGraph graph,
            IEnumerable<KeyValuePair<string, object>> changedMlfbs,
            IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> errors )
        {
            SimaticSelectionToolProtocol simaticSelectionToolProtocol =
                new SimaticSelectionToolProtocol(graph, changedMlfbs, this._services.TextAppComponent, errors);
            Assembly applicationAssembly = AssemblyHelper.GetEntryAssembly();            
            // The sortable "s" format gives yyyy-MM-ddTHH:mm:ss; colons and the T become hyphens,
            // giving yyyy-MM-dd-HH-mm-ss, which is valid in a file name.
            string exactDate = DateTime.Now.ToString("s", DateTimeFormatInfo.InvariantInfo).Replace(":", "-").Replace("T", "-");
            string exportFile =
                Path.GetDirectoryName(applicationAssembly.Location) + string.Format(@"\Logging\SIMATIC_Selection_Tool_Converter_{0}_{1}.log", Path.GetFileNameWithoutExtension(file), exactDate);

            simaticSelectionToolProtocol.WriteFile(exportFile);

            return exportFile;
        }

        public void OnApplicationCloseExecute()
        {
            // Cancellation support was switched on in the constructor, so this always requests
            // cancellation. The loop notices it only after its current sleep.
            if ( this._backgroundWorkerCommercialService.WorkerSupportsCancellation )
            {
                this._backgroundWorkerCommercialService.CancelAsync();
            }
        }

        public bool OnFileCloseCanExecute()
        {
            return true;
        }

        public void OnFileCloseExecute()
        {
            this.FileClose();
        }

        public bool OnFileNewCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Closes the current file with its save question, stopping on cancel. It then resets the
        /// title, publishes FileNewTechMessage with the requested name and project option, and
        /// marks a file as open.
        /// </summary>
        public void OnFileNewExecute(string fileName, bool inclusiveNewProject)
        {
            if ( !this.FileClose() )
            {
                return;
            }

            this.SetMainWindowTitle("");
            this._services.Messenger.Publish(new FileNewTechMessage(this)
            {
                FileName = fileName,
                InclusiveNewProject = inclusiveNewProject
            });
            this._fileProperties.FileOpened = true;

            this.RaiseCanExecuteChanged();
        }

        public bool OnFileOpenCanExecute()
        {
            return true;
        }

        /// <summary>
        /// </summary>
        /// <param name="addInRecentFiles">The file should be added in recent files.</param>
        /// <param name="applyAsCurrentFile">The file path should be set as current file path.</param>
        public void OnFileOpenExecute( string filePath, bool withoutMlfbConverter, bool addInRecentFiles, bool applyAsCurrentFile )
        {
            // The open dialog offers the tia format and .con documents; FileOpen picks the loader
            // by the chosen file's extension.
            List<FileDialogFilterTuple> filterTuples =
                new List<FileDialogFilterTuple>
                {
                    new FileDialogFilterTuple(this.GetTiaFileFormat(), "tia"),
                    new FileDialogFilterTuple("SIMATIC Selection Tool", "con")
                };

            this.FileOpen(filterTuples, filePath, withoutMlfbConverter, addInRecentFiles, applyAsCurrentFile);
        }

        public bool OnFileSaveCanExecute()
        {
            return true;
        }

        /// <summary>
        /// FileOpened is forced true before saving; with askToSave false and no stream, FileSave
        /// writes to the active path without a question.
        /// </summary>
        public void OnFileSaveExecute( Stream solutionStream, ISolutionGraph graphToSave = null )
        {
            this._fileProperties.FileOpened = true;
            this.FileSave(this._fileProperties.ActivTiaFilePath, false, solutionStream, graphToSave);
            this._services.CommandService.RaiseContextChanged();
        }

        public bool OnFileSaveAsCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     This command is opens a save file dialog
        /// </summary>
        public void OnFileSaveAsExecute( string filePath = null )
        {
            this.FileSaveAs(filePath);
        }
        
        /// <summary>
        ///     Handles the ConvertMlfbsResultTechMessage message.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        private void OnConvertMlfbsResultTechMessage( ConvertMlfbsResultTechMessage message )
        {
            // Unsubscribes at once, so each subscription made in LoadFileAsSstDocument handles a
            // single converter result.
            this._services.Messenger.Unsubscribe(new Action<ConvertMlfbsResultTechMessage>(this.OnConvertMlfbsResultTechMessage));

            // On abort nothing is replaced and LoadedGraph stays as it was; for a .con load it
            // stays null.
            if ( message.IsConverterAbort )
            {
                return;
            }

            // A .con load rebuilds its graph from the file with the conversion results. Otherwise
            // the invalid MLFBs are replaced in ConvertedGraph and in its user selection
            // configurations.
            if ( this._fileProperties.SstDocumentLoaded )
            {
                this.OnMlfbConvertedForSst(message);
            }
            else
            {
                MlfbHelper.ReplaceMlfbs(this._fileProperties.ConvertedGraph, message.InvalidMlfbsRelations);
                UserSelectionPersistenceHelper.ReplaceAllMlfbsInUserSelectionConfigurations(this._fileProperties.ConvertedGraph, message.InvalidMlfbsRelations);

                // Any replaced MLFB marks the load as converted, which LoadFileAsTiaSolution turns
                // into a pending change.
                this._fileProperties.MlfbConvertedOnFileLoad = message.InvalidMlfbsRelations.Any();
            }

            this._services.ViolationReceiver.Clear();
        }

        /// <summary>
        /// Rebuilds a .con document with the converter's results. It reloads the XML, maps each
        /// MLFB it replaces to the same text prefixed with invalid, and deserializes and rectifies
        /// the result into LoadedGraph. Then it writes the protocol and shows a success or warning
        /// message with the protocol path.
        /// </summary>
        private void OnMlfbConvertedForSst( ConvertMlfbsResultTechMessage message )
        {
            XElement xml = XElement.Load(this._fileProperties.FileName);
            // The mapping gives, for example, invalidABC for ABC.
            MlfbHelper.ReplaceMlfbs(xml, message.InvalidMlfbsRelations, mlfb => "invalid"+mlfb);

            IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> errorTuples;
            this._fileProperties.LoadedGraph = this.DeserializeSimaticSelectionToolFile(xml, out errorTuples);
            // The errors are materialized once, so the protocol and the Any check below see the
            // same list.
            errorTuples = errorTuples.ToList();
            string exportFile =
                this.WriteSimaticSelectionToolProtocol(this._fileProperties.FileName, this._fileProperties.LoadedGraph, message.InvalidMlfbsRelations, errorTuples);
            string logLevel = "SIMATIC Selection Tool Converter completed successfully - NO Errors";
            string converterErrors = "SGA.FileSimaticSelectionToolConvertSuccessful";
            MessageBoxImage messageBoxImage = MessageBoxImage.Information;

            // Any error switches the log text, the message key and the icon from success to
            // warning.
            if ( errorTuples.Any() )
            {
                logLevel = "SIMATIC Selection Tool Converter completed with errors";
                converterErrors = "SGA.FileSimaticSelectionToolConvertErrors";
                messageBoxImage = MessageBoxImage.Warning;
            }

            this._services.Logger.Info(logLevel, this);
            this._services.DialogService.ShowLocalizedMessageBox(
                this._services.TextAppComponent,
                converterErrors,
                this._services.AppSettings.ApplicationTitle,
                exportFile,
                MessageBoxButton.OK,
                messageBoxImage);
        }
    }
}
