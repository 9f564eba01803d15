/*
 * Holds the option tabs and the current selection for the options module. Refresh builds five tabs
 * in a fixed order and selects the first. Reset disposes and removes them, so each Refresh is
 * expected to follow a Reset or a fresh instance; otherwise the tabs are appended a second time.
 * SelectTab looks up a tab by its header key, and the updates tab gets a progress state created
 * once in the constructor.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Program.Modules.Options.Core;
using Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;
using BasePopupViewModel = Cyravex.Windows.Prism.Popup.BasePopupViewModel;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels
{
    public class MasterViewModel : ModuleViewModelBase
    {
        #region Properties

        /// <summary>
        /// Created lazily on first access, so callers never see null.
        /// </summary>
        public ObservableCollection<OptionsTabItemViewModel> OptionTabs => _optionTabs ?? (_optionTabs = new ObservableCollection<OptionsTabItemViewModel>());

        public OptionsTabItemViewModel SelectedOptionTab
        {
            get { return _selectedOptionTab; }
            set
            {
                // The new tab is refreshed before the change is announced, so bound views see
                // updated content. Null is allowed and skips the refresh.
                _selectedOptionTab = value;
                
                _selectedOptionTab?.Refresh();
                RaisePropertyChanged(() => SelectedOptionTab);
            }
        }

        #endregion

        #region Constructors

        public MasterViewModel() : base(ApplikationModuleName)
        {
            // One progress state exists per master view model and is handed to each new updates
            // tab, so it outlives Reset.
            _updateProgressState = new UpdateProgressState(ServiceLocator.Current.GetInstance<IUpdateService>());
            _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
        }

        #endregion

        private void InitOptionTabs()
        {
            OptionTabs.Add(new GeneralViewModel("Settings.Headers.General"));
            OptionTabs.Add(new FaqsViewModel("Settings.Headers.Tutorials"));
            OptionTabs.Add(new InformationsViewModel("Settings.Headers.Informations"));
            OptionTabs.Add(new UpdatesViewModel("Settings.Headers.Update", _updateProgressState));
            OptionTabs.Add(new FeedbackViewModel("Settings.Headers.Feedback"));
            // Goes through the setter, so the first tab is refreshed and the change notification
            // is raised.
            SelectedOptionTab = OptionTabs.First();
        }

        public override void Refresh()
        {
            base.Refresh();
            InitOptionTabs();
        }

        public override void Reset()
        {
            base.Reset();
            OptionTabs.ForEach(optionTab =>
            {
                optionTab.Dispose();
            });
            OptionTabs.Clear();
            // The field is cleared directly, bypassing the setter, so no tab refresh and no change
            // notification happen here.
            _selectedOptionTab = null;
        }

        public void SelectTab(string subModuleName)
        {
            //Set the selected tab
            var selectedTab = OptionTabs.FirstOrDefault(t => t.Header == subModuleName);
            if (selectedTab != null)
            {
                SelectedOptionTab = selectedTab;
            }
        }

        #region Constants

        public const string ApplikationModuleName = "Options";

        #endregion

        #region Fields

        private ObservableCollection<OptionsTabItemViewModel> _optionTabs;

        private OptionsTabItemViewModel _selectedOptionTab;
        private readonly ICommercialService _commercialService;
        private readonly IUpdateProgressState _updateProgressState;

        #endregion
    }

    /// <summary>
    /// Popup view model that only exposes the options master view model to the popup content.
    /// </summary>
    internal class PopupWrapperViewModel : BasePopupViewModel
    {
        public PopupWrapperViewModel(MasterViewModel optionsPresenter)
        {
            OptionsPresenter = optionsPresenter;
        }

        public MasterViewModel OptionsPresenter { get; set; }
    }
}
