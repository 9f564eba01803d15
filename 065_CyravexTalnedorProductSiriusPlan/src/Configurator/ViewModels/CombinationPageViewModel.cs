using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    /// <summary>
    ///     Shows available combinations between Contactor and Overload Relay
    /// </summary>
    public class CombinationPageViewModel : SiriusConfiguratorFilterOptionViewModel
    {
        /// <summary>
        /// The variable holds the decision between Combination and Combination2
        /// </summary>
        private string _combinationPostFix;

        /// <summary>
        ///     c'tor
        /// </summary>
        /// <param name="core"></param>
        /// <param name="pageModel"></param>
        /// <param name="chooserMainModuleViewModel"></param>
        public CombinationPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel,
            ChooseMainModuleViewModel chooserMainModuleViewModel) : base(core, pageModel, chooserMainModuleViewModel)
        {
            // The postfix is recomputed on every model change, so the shown combination page
            // follows the current load feeder and preassembly choices.
            core.ModelChanged += OnModelChanged;
        }

        /// <summary>
        /// Decides what Combination pageModel should be visible
        /// </summary>
        public string CombinationPostFix
        {
            get => _combinationPostFix;
            set
            {
                // An equal value raises no PropertyChanged, so views do not rebind needlessly.
                if (value == _combinationPostFix)
                {
                    return;
                }

                _combinationPostFix = value;
                OnPropertyChanged(nameof(CombinationPostFix));
                // Name is built from the postfix, so it changes with it. For example, with
                // composition name "Combination" and postfix "2", Name is
                // "SiriusPlantConfigurator.Page.Combination2" and Description appends
                // ".Description". Before the first evaluation the postfix is null, which
                // concatenates as empty.
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        ///     The description of the Page
        /// </summary>
        public override string Description => Name + ".Description";

        /// <summary>
        ///     The Icon of the Page
        /// </summary>
        public override string IconPath =>
            "pack://application:,,,/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/" + "Combination.png";

        /// <summary>
        ///     The name of the Page
        /// </summary>
        public override string Name => "SiriusPlantConfigurator.Page." + CompositionModel.Name + CombinationPostFix;

        /// <summary>
        ///     The title of the Page
        /// </summary>
        public override string Title => "SiriusPlantConfigurator." + CompositionModel.Name + ".Header";

        /// <summary>
        ///     Removes the standard connection type options and the switch type option from the OptionSet
        /// </summary>
        /// <param name="options"></param>
        /// <returns>Filtered OptionSet</returns>
        protected override ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options)
        {
            // Options are matched by exact name; a new collection is returned and the input stays
            // unchanged.
            return new ObservableCollection<OptionViewModelBase>(options.Where(
                p => p.Name != "Standard_(3RA21/3RA22)" &&
                     p.Name != "Standard_(3RA23/3RA24)" &&
                     p.Name != "TypeOfSwitch"));
        }

        /// <summary>
        /// Chooses between Combination and Combination2 Page based on Load Feeder and Preassembly
        /// </summary>
        private void OnModelChanged()
        {
            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(Core.Model);
            // The lookup key is (load feeder value, preassembled), where a hidden or unset
            // preassembly counts as false. If no entry matches, the postfix keeps its previous
            // value.
            var loadFeederOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(Core.Model);

            //only evaluate if a load feeder is selected and the preassembly is either selected or hidden
            if (!loadFeederOption.HasValue || 
                (!preassembledOption.HasValue && 
                 preassembledOption.Visible)) 
            {
                // CombinationPostFix and Name keep their current values until both choices allow
                // an evaluation.
                return;
            }

            //Tuple for (LoadFeeder, Preassebmly) -> Combination
            if (Constants.Combinations.Item2.TryGetValue(Tuple.Create(loadFeederOption.Value, preassembledOption.Visible && preassembledOption.HasValue && preassembledOption.Value), out Tuple<string, string> combTup))
            {
                //Decides the Combination to show (Combination, Combination2)
                CombinationPostFix = combTup.Item2;
            }
        }

        /// <summary>
        ///     Resets the Page to new
        /// </summary>
        public override void Refresh()
        {
            // Base reset runs first so the evaluation below reads the refreshed state.
            base.Refresh();
            // Sets the postfix right away instead of waiting for the next ModelChanged event.
            OnModelChanged();
        }
    }
}
