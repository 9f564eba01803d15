/*
 * Represents one invalid order number together with the replacement candidates the user can choose
 * from. The constructor finds the candidates from the item's status. An unknown status asks
 * MlfbHelper for possible matches against all known numbers, while any other status offers only
 * the given substitute. Every change to the selection or to the no-relation flag writes through to
 * ServiceWrapper.SelectedSubstituteMlfbs, a dictionary keyed by the original number and shared
 * with the rest of the configurator. A selection change also re-runs the AccessoryValues action on
 * the core model.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class MlfbConvertItemViewModel : ViewModelBase
    {
        private readonly IUserSelectionConfiguratorCore _core;
        private readonly ServiceWrapper _serviceWrapper;
        private IEnumerable<string> _allMlfbs;
        private IEnumerable<ProductStatus> _comparableMlfbs;

        private bool _explicitNoRelation;
        private ProductStatus _selectedComparableMlfb;

        public MlfbConvertItemViewModel(ProductStatus mlfbSubstitute, IEnumerable<string> allMlfbs, ServiceWrapper serviceWrapper,
                                        IUserSelectionConfiguratorCore core)
        {
            MlfbSubstitute = mlfbSubstitute;
            _allMlfbs = allMlfbs;
            _serviceWrapper = serviceWrapper;
            _core = core;

            // Candidates are always null at this point in the constructor, so the search runs once
            // for every new item.
            if(ComparableMlfbs == null)
            {
                FindComparableMlfbs();
            }
        }

        public IEnumerable<ProductStatus> ComparableMlfbs
        {
            get
            {
                return _comparableMlfbs;
            }
            set
            {
                _comparableMlfbs = value;
                RaisePropertyChanged(() => ComparableMlfbs);
            }
        }

        /// <summary>
        /// Setting the flag updates the shared dictionary before notifying the view: true removes
        /// the entry, false writes the current selection.
        /// </summary>
        public bool ExplicittNoRelation
        {
            get
            {
                return _explicitNoRelation;
            }
            set
            {
                _explicitNoRelation = value;
                SetInvalidMlfb();
                RaisePropertyChanged(() => ExplicittNoRelation);
            }
        }

        public string InvalidMlfb
        {
            get
            {
                return MlfbSubstitute?.OriginalMlfb ?? string.Empty;
            }
        }

        public string MlfbStatus
        {
            get
            {
                return MlfbSubstitute?.Flag ?? "unknown";
            }
        }

        public ProductStatus MlfbSubstitute { get; private set; }

        public ProductStatus SelectedComparableMlfb
        {
            get
            {
                return _selectedComparableMlfb;
            }
            set
            {
                _selectedComparableMlfb = value;
                // The shared dictionary is updated before the view is notified and before the
                // accessory values are recalculated.
                SetInvalidMlfb();
                RaisePropertyChanged(() => SelectedComparableMlfb);
                RefreshAccessoryValues();
            }
        }

        public string SubstituteMlfb
        {
            get
            {
                return MlfbSubstitute?.SubstituteMlfb ?? string.Empty;
            }
        }

        private void FindComparableMlfbs()
        {
            // With no known numbers, the method returns without assigning candidates.
            // ComparableMlfbs stays null, so a later Refresh searches again.
            if(!_allMlfbs.Any())
            {
                return;
            }

            var comparableMlfbs = new List<ProductStatus>();

            if(MlfbStatus == "unknown")
            {
                comparableMlfbs = MlfbHelper.GetPossibleMlfbs(MlfbSubstitute.OriginalMlfb, _allMlfbs).ToList();
            }

            else
            {
                comparableMlfbs.Add(MlfbSubstitute);

                // For example, with status "removed": the no-relation flag is set and the
                // substitute's dictionary entry is removed. The selection becomes the substitute
                // only if its Delete flag is set. The single-entry list then selects the
                // substitute anyway below, and GetCurrentRelation returns null.
                if(MlfbStatus == "removed" || MlfbStatus == "limitedReplace")
                {
                    ExplicittNoRelation = true;
                    SelectedComparableMlfb = comparableMlfbs.SingleOrDefault(p => p.Delete);
                }
            }

            ComparableMlfbs = comparableMlfbs;

            // Selecting the first candidate replaces any selection made above, and it triggers the
            // dictionary update and the accessory refresh again.
            if(ComparableMlfbs != null && ComparableMlfbs.Any())
            {
                SelectedComparableMlfb = ComparableMlfbs.First();
            }
        }

        /// <summary>
        /// Returns null when the user has declared no relation, and also when nothing is selected.
        /// Otherwise it returns the selected candidate's substitute number.
        /// </summary>
        public string GetCurrentRelation()
        {
            if(ExplicittNoRelation)
            {
                return null;
            }

            return SelectedComparableMlfb?.SubstituteMlfb;
        }

        public override void Refresh()
        {
            if(ComparableMlfbs == null)
            {
                FindComparableMlfbs();
            }
        }

        private void RefreshAccessoryValues()
        {
            // The action receives the whole core model and an empty list of business objects.
            new AccessoryValues(_serviceWrapper, new ConnectionFactory(_serviceWrapper)).Execute(_core.Model, Enumerable.Empty<UserSelectionConfiguratorBusinessObject>());
        }

        private void RemoveInvalidMlfb()
        {
            if(_serviceWrapper.SelectedSubstituteMlfbs.ContainsKey(InvalidMlfb))
            {
                _serviceWrapper.SelectedSubstituteMlfbs.Remove(InvalidMlfb);
            }
        }

        /// <summary>
        /// Clears the item's own state without notifications and leaves the shared dictionary
        /// untouched.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _comparableMlfbs = null;
            _selectedComparableMlfb = null;
            MlfbSubstitute = null;
            _allMlfbs = null;
        }

        private void SetInvalidMlfb()
        {
            if(ExplicittNoRelation)
            {
                RemoveInvalidMlfb();
                return;
            }

            UpdateInvalidMlfb();
        }

        private void UpdateInvalidMlfb()
        {

            // Overwrites an existing entry so that each original number keeps at most one chosen
            // substitute.
            if (_serviceWrapper.SelectedSubstituteMlfbs.ContainsKey(InvalidMlfb))
            {
                _serviceWrapper.SelectedSubstituteMlfbs[InvalidMlfb] = SelectedComparableMlfb;

                return;
            }

            _serviceWrapper.SelectedSubstituteMlfbs.Add(InvalidMlfb, SelectedComparableMlfb);
        }
    }
}
