/*
 * Collects the invalid order numbers of the local solution graph and wraps each one in an
 * MlfbConvertItemViewModel for the conversion page. Refresh asks MlfbHelper for the invalid
 * entries, loads the full list of numbers once and shares it among all items, and then selects the
 * first item. Selecting an item refreshes it, and Reset empties the list and clears the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class MlfbConvertWrapperViewModel : ViewModelBase
    {
        private readonly ServiceWrapper _serviceWrapper;
        private readonly IUserSelectionConfiguratorCore _core;

        public MlfbConvertWrapperViewModel(ServiceWrapper serviceWrapper, IUserSelectionConfiguratorCore core)
        {
            _serviceWrapper = serviceWrapper;
            _core = core;
        }

        private ObservableCollection<MlfbConvertItemViewModel> _invalidMlfbs;

        public ObservableCollection<MlfbConvertItemViewModel> InvalidMlfbs
        {
            get
            {
                // Created on first access, so the getter never returns null, even right after
                // Reset.
                return _invalidMlfbs ?? (_invalidMlfbs = new ObservableCollection<MlfbConvertItemViewModel>());
            }
        }

        private MlfbConvertItemViewModel _selectedInvalidMlfb;

        public MlfbConvertItemViewModel SelectedInvalidMlfb
        {
            get
            {
                return _selectedInvalidMlfb;
            }
            set
            {
                _selectedInvalidMlfb = value;
                // An item's Refresh searches for candidates only if it has none yet, so selecting
                // the same item again does no extra work.
                _selectedInvalidMlfb?.Refresh();
                RaisePropertyChanged(() => SelectedInvalidMlfb);
            }
        }

        private void CreateSubViewModels(IEnumerable<ProductStatus> substitutes)
        {
            if(substitutes == null)
            {
                return;
            }

            // Loaded once per call, without editions, and shared by every item that is created.
            var allMlfbs = _serviceWrapper.ProductService.GetAllMlfb(EditionsFilterMode.NoEditions).ToList();

            foreach(var substitute in substitutes)
            {
                // Items are appended, so entries from an earlier Refresh remain until Reset clears
                // the collection.
                InvalidMlfbs.Add(new MlfbConvertItemViewModel(substitute, allMlfbs, _serviceWrapper, _core));
            }

            if(InvalidMlfbs.Any())
            {
                SelectedInvalidMlfb = InvalidMlfbs.First();
            }
        }

        private void Init()
        {
            IEnumerable<ProductStatus> invalidMlfbs = MlfbHelper.GetInvalidMlfbs(_serviceWrapper.LocalSolutionGraph,
                                                                                 _serviceWrapper.ProductService);

            CreateSubViewModels(invalidMlfbs);
        }

        public override void Refresh()
        {
            base.Refresh();

            Init();
        }

        public override void Reset()
        {
            InvalidMlfbs.Clear();
            // Setting the field to null after Clear makes the getter create a new, empty
            // collection. Setting the selection to null afterwards notifies the view.
            _invalidMlfbs = null;
            SelectedInvalidMlfb = null;

            base.Reset();
        }
    }
}
