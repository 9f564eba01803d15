using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.ViewModels;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.ViewModels
{
    /// <summary>
    /// Hosts the energy-transformer assistant and reports when its selection changes, through
    /// IAccessorySelector.
    /// </summary>
    public class MasterViewModel : ViewModelBase, IAccessorySelector
    {
        private MainViewModel _assistantViewModel;
        private UserSelectionConfiguratorCore _core;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MasterViewModel" /> class.
        /// </summary>
        /// <param name="userSelectorAccessoryChooser">The user selector accessory chooser.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        public MasterViewModel(
            string userSelectorAccessoryChooser, UserSelectorAccessoryChooserPersistenceManager persistenceManager)
        {
            UserSelectorAccessoryChooser = userSelectorAccessoryChooser;
            PersistenceManager = persistenceManager;
        }

        /// <summary>
        ///     Gets or sets the assistant view model.
        /// </summary>
        /// <value> The assistant view model.</value>
        public MainViewModel AssistantViewModel
        {
            get { return _assistantViewModel; }

            set
            {
                // Assigning null throws at the Refresh call, because only equal values are
                // skipped.
                if (Equals(value, _assistantViewModel))
                {
                    return;
                }

                _assistantViewModel = value;
                _assistantViewModel.Refresh();
                RaisePropertyChanged(() => AssistantViewModel);
            }
        }

        /// <summary>
        ///     Gets the persistence manager.
        /// </summary>
        /// <value> The persistence manager.</value>
        public UserSelectorAccessoryChooserPersistenceManager PersistenceManager { get; }

        /// <summary>
        ///     Gets the type of the user selector accessory chooser.
        /// </summary>
        /// <value> The type of the user selector accessory chooser.</value>
        public string UserSelectorAccessoryChooser { get; }

        /// <summary>
        ///     Applies the selection command can execute.
        /// </summary>
        /// <returns>True, if the selection command can be executed.</returns>
        public bool ApplySelectionCommandCanExecute()
        {
            // Applying requires the first-page button checked, a base unit chosen, and either the
            // transformer disabled or an order number chosen.
            return !AssistantViewModel.IsFirstPageButtonChecked
                ? false
                : StructureHelper.GetStringOnPage(_core.Model, "FirstPage", "BaseUnit").HasValue
                  && (StructureHelper.GetStringOnPage(_core.Model, "FirstPage", "EnergyTransformerEnable").Value == "EnergyTransformerSelector.EnergyTransformerEnable.No" ||
                      StructureHelper.GetStringOnPage(_core.Model, "FirstPage", "EnergyTransformerMlfb").HasValue);
        }

        /// <summary>
        ///     Called when [model changed].
        /// </summary>
        private void OnModelChanged()
        {
            SelectionChanged?.Invoke();
        }

        /// <summary>
        ///     Updates the data.
        /// </summary>
        public override void Refresh()
        {
            // Reset clears the old core and its subscription before a new one is built.
            Reset();

            var factory = new UserSelectorAccessoryChooserFactory(PersistenceManager);
            if (_core != null)
            {
                _core.ModelChanged -= OnModelChanged;
            }

            _core = factory.CreateCore(UserSelectorAccessoryChooser);
            _core.ModelChanged += OnModelChanged;

            if (AssistantViewModel != null)
            {
                // The old assistant is detached before being replaced, so stale instances do not
                // raise SelectionChanged.
                AssistantViewModel.SelectionChanged -= OnModelChanged;
            }

            AssistantViewModel = UserSelectorAccessoryChooserFactory.CreateAssistantViewModel(_core,
                UserSelectorAccessoryChooser);

            AssistantViewModel.SelectionChanged += OnModelChanged;

            base.Refresh();
        }

        /// <summary>
        ///     Gibt alle Ressourcen frei und loescht die Referenzen.
        /// </summary>
        public override void Reset()
        {
            if (_core != null)
            {
                // The core is reset before being dropped, which releases its state before the
                // reference is cleared.
                _core.Reset();
                _core.ModelChanged -= OnModelChanged;
            }

            _core = null;

            base.Reset();
        }

        public event Action SelectionChanged;
    }
}
