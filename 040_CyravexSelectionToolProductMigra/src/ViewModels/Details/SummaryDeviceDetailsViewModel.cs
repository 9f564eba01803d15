/*
 * Device-details panel of the migration summary. For each device it builds top-level tree nodes
 * from the articles placed directly in that device in the migrated graph. The constructor only
 * sets the localized title and enables the panel. SummaryItems stays null until Refresh runs,
 * which the Devices setter triggers. Each Refresh replaces SummaryItems with a new collection and
 * rebuilds every node tree from scratch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details
{
    public class SummaryDeviceDetailsViewModel : SummaryDetailsViewModelBase
    {
        #region Fields
        private readonly ISolutionGraph _migratedDeviceSolutionGraph;
        private IEnumerable<Device> _devices;
        private ObservableCollection<SummaryDeviceDetailsItemViewModel> _summaryItems;
        #endregion

        #region Constructor
        public SummaryDeviceDetailsViewModel(MigrationWizardModel migrationWizardModel, ISolutionGraph migratedDeviceSolutionGraph, IEnumerable<Device> devices) : base(migrationWizardModel)
        {
            _migratedDeviceSolutionGraph = migratedDeviceSolutionGraph;
            _devices = devices;
            Init();
        }
        #endregion

        #region Properties
        public IEnumerable<Device> Devices
        {
            get
            {
                return _devices;
            }
            set
            {
                _devices = value;
                // Refresh runs before the Devices notification, so SummaryItems is already rebuilt
                // when listeners react to the new device list.
                Refresh();
                RaisePropertyChanged(()=> Devices);
            }
        }

        public ObservableCollection<SummaryDeviceDetailsItemViewModel> SummaryItems
        {
            get
            {
                return _summaryItems;
            }
            set
            {
                // Refresh always assigns a new collection, so this guard never suppresses its
                // notification.
                if (Equals(value, _summaryItems))
                {
                    return;
                }
                _summaryItems = value;
                RaisePropertyChanged(()=> SummaryItems);
            }
        }
        #endregion

        #region Methods
        private void Init()
        {
            ModuleName = MigrationWizardModel.TextAppComponent.GetText("Migration.Result.DeviceDetails");
            IsEnabled = true;
        }

        public override void Refresh()
        {
            base.Refresh();
            SummaryItems = new ObservableCollection<SummaryDeviceDetailsItemViewModel>(RefreshSummaryItems());
        }

        private IEnumerable<SummaryDeviceDetailsItemViewModel> RefreshSummaryItems()
        {
            var summaryItems = new List<SummaryDeviceDetailsItemViewModel>();
            foreach (var device in _devices)
            {
                // Materialized once, because the list is filtered twice below.
                var children = _migratedDeviceSolutionGraph.GetArticlesDirectlyInDevice<Article>(device, true).ToList();
                // racks needs to be the first items of the device
                summaryItems.AddRange(children.Where(article => article is Rack)
                    .OrderBy(rack => RackHelper.GetRackPosition(_migratedDeviceSolutionGraph, rack as Rack))
                    .Select(rack => new SummaryDeviceDetailsItemViewModel(rack, _migratedDeviceSolutionGraph, MigrationWizardModel)).ToList());
                // Everything that is neither a rack nor an OrderDelta follows the racks in graph
                // order, and OrderDelta articles get no node. Example: children [CPU, rack at
                // position 2, rack at position 1, OrderDelta] give rack 1, rack 2, CPU.
                summaryItems.AddRange(children.Where(article => !(article is Rack) && !(article is OrderDelta)).Select(article => new SummaryDeviceDetailsItemViewModel(article, _migratedDeviceSolutionGraph, MigrationWizardModel)));
            }
            return summaryItems;
        }
        #endregion
    }
}
