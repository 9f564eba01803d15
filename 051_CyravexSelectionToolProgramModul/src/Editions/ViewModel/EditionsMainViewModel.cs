/*
 * Hosts the editions module and switches its content between the editions manager and an edit
 * view. The manager is created, refreshed and shown first. Its EditEdition event opens a new
 * EditionEditMainViewModel, and that view model's Finished event leads back to a refreshed
 * manager. Title follows the current view and the edited edition's name. CloseSignal is raised
 * either by the manager's Close event or by the close button command.
 */
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Manager;
using Cyravex.Base.Windows.Prism;
using Cyravex.Windows.Prism;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel
{
    public class EditionsMainViewModel : ModuleViewModelBase
    {
        internal const string CloseSignalChanged = "CloseSignal";
        public const string ApplikationModuleName = "EditionsManager";

        private readonly EditionsManagerViewModel _editionsManagerViewModel;
        private ViewModelBase _actualView;
        private bool _closeSignal;
        private EditionEditMainViewModel _editionEditMainViewModel;
        private string _title;

        #region Constructors

        public EditionsMainViewModel() : base(ApplikationModuleName)
        {
            OnButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute);

            _editionsManagerViewModel = new EditionsManagerViewModel();
            _editionsManagerViewModel.Refresh();
            // Subscriptions are made once here, because the manager instance lives as long as this
            // object.
            _editionsManagerViewModel.Close += _editionsManagerViewModel_Close;
            _editionsManagerViewModel.EditEdition += _editionsManagerViewModel_EditEdition;
            ActualView = _editionsManagerViewModel;
            Title = TextProvider.GetText("Editions.Manager.Title");
        }

        #endregion Constructors

        #region Properties

        public ViewModelBase ActualView
        {
            get { return _actualView; }
            set
            {
                if (Equals(value, _actualView))
                    return;

                _actualView = value;
                RaisePropertyChanged(() => ActualView);
            }
        }

        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                // There is no equality guard, so every assignment raises PropertyChanged, even
                // when true is set repeatedly.
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        public DelegateCommand OnButtonCloseCommand { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;

                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        #endregion Properties

        #region Methods

        public override void Dispose()
        {
            base.Dispose();

            Reset();
        }

        public override void Refresh()
        {
            base.Refresh();

            // The task returned by RecordAsync is not awaited, so Refresh does not wait for the
            // statistics entry.
            ServiceLocator.Current.GetInstance<Base.Services.IStatisticsService>()
                          .RecordAsync(Business.GlobalConstants.StatisticsEventIds.SetModuleActive_EditionsManager);
        }

        private void _editionsManagerViewModel_Close()
        {
            CloseSignal = true;
        }

        private void _editionsManagerViewModel_EditEdition(Edition edition)
        {
            // A new edit view model is created for each edit, and its events are wired before it
            // is shown.
            _editionEditMainViewModel = new EditionEditMainViewModel(edition);
            _editionEditMainViewModel.Finished += editViewModel_Finished;
            // Renames made in the general edit page update the window title while editing
            // continues.
            _editionEditMainViewModel.GeneralViewModel.NameChanged += GeneralViewModel_NameChanged;
            ActualView = _editionEditMainViewModel;
            Title = TextProvider.GetText("Editions.EditWindow.Title") + ": " + edition.Name;
        }

        private void editViewModel_Finished(bool isEditionChanged)
        {
            // Both handlers are detached before the reference is dropped, so the finished view
            // model can no longer update this object's title or view.
            _editionEditMainViewModel.Finished -= editViewModel_Finished;
            _editionEditMainViewModel.GeneralViewModel.NameChanged -= GeneralViewModel_NameChanged;
            _editionEditMainViewModel = null;
            // The manager list is reloaded whatever the outcome, so copies, renames and saves made
            // while editing show up.
            _editionsManagerViewModel.Refresh();
            ActualView = _editionsManagerViewModel;
            Title = TextProvider.GetText("Editions.Manager.Title");
        }

        private void GeneralViewModel_NameChanged(string name)
        {
            Title = TextProvider.GetText("Editions.EditWindow.Title") + ": " + name;
        }

        private void OnButtonCloseCommandExecute()
        {
            CloseSignal = true;
        }

        #endregion Methods
    }
}
