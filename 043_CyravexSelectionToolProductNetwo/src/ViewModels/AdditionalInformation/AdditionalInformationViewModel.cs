/*
 * Builds the list of detail areas for the additional-information panel and selects the first one
 * as current. The list holds a single master properties view model, which receives the shared
 * configurator core singleton. The order in the constructor matters: the core is fetched first
 * because each area is built with it, and selection runs after generation so that there is an area
 * to pick. Dispose resets every area, empties the list, resets the current area and drops both
 * references.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation
{
    public class AdditionalInformationViewModel : ViewModelBase
    {
        private ConfiguratorCore _configuratorCore;
        private ObservableCollection<InformationBaseViewModel> _detailsAreas;
        private InformationBaseViewModel _currentDetailsArea;

        public AdditionalInformationViewModel()
        {
            _configuratorCore = ConfiguratorCore.GetInstance();
            GenerateDetailsAreas();
            TrySelectFristDetailsArea();
        }

        public InformationBaseViewModel CurrentDetailsArea
        {
            get { return _currentDetailsArea; }
            set
            {
                _currentDetailsArea = value;
                RaisePropertyChanged(() => CurrentDetailsArea);
            }
        }
        
        public ObservableCollection<InformationBaseViewModel> DetailsAreas
        {
            // Created lazily on first access, so GenerateDetailsAreas can add to it during
            // construction without a separate initialization step.
            get { return _detailsAreas ?? (_detailsAreas = new ObservableCollection<InformationBaseViewModel>()); }
        }


        private void GenerateDetailsAreas()
        {
            DetailsAreas.Add(new MasterPropertiesViewModel(_configuratorCore));
        }

        public override void Refresh()
        {
        }

        public override void Dispose()
        {
            foreach (var detailsArea in DetailsAreas)
            {
                detailsArea.Reset();
            }

            DetailsAreas.Clear();

            if (CurrentDetailsArea != null)
            {
                CurrentDetailsArea.Reset();
            }

            // The backing field is cleared directly, so no PropertyChanged is raised while tearing
            // down.
            _currentDetailsArea = null;
            _configuratorCore = null;
        }

        private void TrySelectFristDetailsArea()
        {
            // With an empty list, CurrentDetailsArea stays null.
            if (DetailsAreas.Any())
            {
                CurrentDetailsArea = DetailsAreas.First();
            }
        }
    }
}
