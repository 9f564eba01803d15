/*
 * Backs a popup that offers new software connections for one device and creates the one the user
 * chooses. The constructor resolves the solution graph and statistics services, builds item view
 * models from the candidates that can be created, and listens for each item's checked changes. The
 * checked-change handler keeps at most one item checked and refreshes the apply command, which is
 * enabled only while an item is checked. Applying turns the checked items into device meta infos,
 * runs one create-or-update command, records a statistics event and closes the popup as Ok.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Services;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel
{
    public class CreateNewSoftwarePopupViewModel : BasePopupViewModel
    {
        #region Private Fields

        private readonly Device _device;
        private ISolutionGraph _solutionGraph;
        private IStatisticsService _statisticsService;

        #endregion

        #region Constructors and Destructors

        public CreateNewSoftwarePopupViewModel(string softwareSelectorType, Device device, string addConnectionTextId)
        {
            SoftwareSelectorType = softwareSelectorType;
            _device = device;
            NewConnectionsTextId = addConnectionTextId;

            // Created before the list is built, because the checked-change handler calls
            // RaiseCanExecuteChanged on this command.
            ApplyChangesCommand = new DelegateCommand(OnApplyChangesExecute, OnApplyChangesCanExecute);

            DefineServices();
            CreateSoftwareList();
        }

        #endregion

        #region Public Properties

        public DelegateCommand ApplyChangesCommand { get; }

        public string NewConnectionsTextId { get; }

        public List<NewSoftwareViewModel> NewSoftwares { get; private set; }

        public string SoftwareSelectorType { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps only candidates with CanBeCreate set. The constructor is chosen by whether an Mlfb
        /// is present: a null or empty Mlfb uses the single-argument form.
        /// </summary>
        private void CreateSoftwareList()
        {
            IEnumerable<SoftwareInfo> possibleSoftwarePackages =
                SoftwareConnectionsHelper.GetPossibleNewSoftwareConnections(SoftwareSelectorType, _device);

            possibleSoftwarePackages = possibleSoftwarePackages.Where(info => info.CanBeCreate);

            NewSoftwares = possibleSoftwarePackages.Select(newSoftwareConnection =>
                string.IsNullOrEmpty(newSoftwareConnection.Mlfb)
                    ? new NewSoftwareViewModel(newSoftwareConnection.Software)
                    : new NewSoftwareViewModel(newSoftwareConnection.Software, newSoftwareConnection.Mlfb)).ToList();

            // Subscribing to every item lets the popup enforce single selection and keep the apply
            // command's enabled state current.
            foreach (var newSoftware in NewSoftwares)
            {
                newSoftware.IsCheckedChanged += OnNewSoftwareIsCheckedChanged;
            }
        }

        private void DefineServices()
        {
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _statisticsService = ServiceLocator.Current.GetInstance<IStatisticsService>();
        }

        /// <summary>
        /// Enabled only while at least one item is checked. If the list is empty, Any returns false
        /// and applying is never possible.
        /// </summary>
        private bool OnApplyChangesCanExecute()
        {
            return NewSoftwares.Any(item => item.IsChecked);
        }

        private void OnApplyChangesExecute()
        {
            var createNewConnectionCommand = new CreateOrUpdateSoftwareDeviceCommand();

            // The project that owns the device is looked up once and passed to every meta info
            // built below.
            var project = _solutionGraph.GetParent<Project>(_device);
            string itemAdded = null;

            foreach (var item in NewSoftwares)
            {
                if (item.IsChecked)
                {
                    itemAdded = item.DeviceType;

                    // This one device type is split into a hardware device and a software device
                    // with fixed type names. It therefore uses the combined meta info type instead
                    // of a connection type lookup.
                    if (item.DeviceType == "FieldPgM5WithStep7V14")
                    {
                        var fieldPgMetaInfos = new SoftwareAndHardwareDevicesMetaInfos(project, _device,
                            "FieldPgM5", "STEP7V14", "AutomationSoftware",
                            "EngineeringSoftware", 0);

                        createNewConnectionCommand.SoftwareDeviceMetaInfos.Add(fieldPgMetaInfos);
                    }
                    else if (!string.IsNullOrEmpty(item.Mlfb))
                    {
                        // The connection type is derived from the popup's selector type together
                        // with the item's device type.
                        var connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType,
                            item.DeviceType);

                        var infos = new SoftwareDeviceMetaInfos(project, _device, item.DeviceType, null, 0,
                            connectionType, item.Mlfb);

                        createNewConnectionCommand.SoftwareDeviceMetaInfos.Add(infos);
                    }
                    else
                    {
                        var connectionType = SoftwareSelectorHelper.GetConnectionType(SoftwareSelectorType,
                            item.DeviceType);

                        var infos = new SoftwareDeviceMetaInfos(project, _device, item.DeviceType, null, 0,
                            connectionType);

                        createNewConnectionCommand.SoftwareDeviceMetaInfos.Add(infos);
                    }
                }
            }

            // All collected meta infos are created in a single command run.
            createNewConnectionCommand.Execute(null);

            // itemAdded holds the device type of the last checked item in list order. Under the
            // single-selection rule, that is the one checked item.
            var values = new Dictionary<string, string>
            {
                {"DeviceTypeId", itemAdded}
            };

            _statisticsService.RecordAsync(StatisticsEventIds.ImpactIsCreatingConnection, values);
            ClosePopup(PopupCloseStates.Ok, null);
        }

        /// <summary>
        /// Example: with A checked, checking B makes the count 2, so A is unchecked and only B
        /// stays checked. Unchecking an item needs no correction and only refreshes the command.
        /// </summary>
        private void OnNewSoftwareIsCheckedChanged(NewSoftwareViewModel sender, bool isChecked)
        {
            bool moreThanOneSelected;

            if (isChecked)
            {
                moreThanOneSelected = NewSoftwares.Count(item => item.IsChecked) > 1;

                if (moreThanOneSelected)
                {
                    foreach (var item in NewSoftwares)
                    {
                        if (item != sender && item.IsChecked)
                        {
                            // If the IsChecked setter raises IsCheckedChanged, the nested call
                            // arrives with false and only refreshes the command.
                            item.IsChecked = false;
                        }
                    }
                }
            }

            ApplyChangesCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
