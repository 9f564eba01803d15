/*
 * Presents a list option as view models of its values, built once in the constructor from the
 * option's edge targets that are option values, ordered by Sorting, with unsupported kinds
 * dropped. VisibleOptionValues is kept as a filtered copy in step with each value's Visible
 * property, and Count and SelectedOptionValue are derived from the collections and announced
 * through property changes. Refresh attaches this view model to every value's changes and Reset
 * detaches it, so between a Reset and the next Refresh, changes of visibility or selection are not
 * followed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// A list option with one view model per value, in the values' sorting. The values are built
    /// once, at construction; while refreshed, VisibleOptionValues follows their visibility.
    /// </summary>
    public class ListOptionBaseViewModel : OptionViewModelBase
    {
        public ListOptionBaseViewModel(ListOptionBase option, ProductDefinitionConfiguratorCore core)
            : base(option, core)
        {
            // Edges whose target is not an OptionValue are skipped, and values of kinds without a
            // view model come back null and are filtered out here.
            var optionValues = option.Edges.Select(e => e.Target).OfType<OptionValue>().OrderBy(value => value.Sorting)
                                     .Select(CreateOptionValueViewModel).Where(value => value != null);
            OptionValues = new ObservableCollection<OptionValueViewModelBase>(optionValues);
            // This first visible set uses each value's Visible state before any Refresh has run.
            VisibleOptionValues = new ObservableCollection<OptionValueViewModelBase>(OptionValues.Where(value => value.Visible));
        }

        /// <summary>
        /// The number of visible values.
        /// </summary>
        public int Count
        {
            get { return VisibleOptionValues.Count; }
        }

        public ObservableCollection<OptionValueViewModelBase> OptionValues { get; }

        public OptionValueViewModelBase SelectedOptionValue
        {
            // The first selected value in sorting order wins; null when none is selected.
            get { return OptionValues.FirstOrDefault(value => value.Selected); }
        }

        public ObservableCollection<OptionValueViewModelBase> VisibleOptionValues { get; }

        /// <summary>
        /// Articles and list values get their own view models; values of any other kind are not
        /// shown.
        /// </summary>
        private OptionValueViewModelBase CreateOptionValueViewModel(OptionValue optionValue)
        {
            if (optionValue is ArticleOptionValue)
            {
                return new ArticleOptionValueViewModel((ArticleOptionValue)optionValue, Core);
            }

            if (optionValue is OptionListValue)
            {
                return new OptionListValueViewModel((OptionListValue)optionValue, Core);
            }

            return null;
        }

        protected override void OnOptionChanged(object sender, ObjectChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            // A change of the option itself may change which value is selected, so the derived
            // property is announced again.
            RaisePropertyChanged(() => SelectedOptionValue);
        }

        private void OnOptionValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property names are compared as strings, so renaming Visible or Selected on the
            // value view models silently stops these updates.
            if (e.PropertyName == "Visible")
            {
                RefreshVisibleOptionValues();
            }
            else if (e.PropertyName == "Selected")
            {
                RaisePropertyChanged(() => SelectedOptionValue);
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            foreach (var optionValue in OptionValues)
            {
                // Removing before adding keeps exactly one subscription per value, however often
                // Refresh is called.
                optionValue.PropertyChanged -= OnOptionValueChanged;
                optionValue.PropertyChanged += OnOptionValueChanged;
                optionValue.Refresh();
            }

            RefreshVisibleOptionValues();
        }

        /// <summary>
        /// The collection is kept and only its content replaced, so bindings to it stay valid.
        /// </summary>
        private void RefreshVisibleOptionValues()
        {
            var visibleOptionValues = OptionValues.Where(value => value.Visible).ToList();
            // With values A, B and C where B is hidden, the new list is A and C; if
            // VisibleOptionValues already holds A then C, nothing is cleared, so bound views get
            // no collection events.
            if (visibleOptionValues.SequenceEqual(VisibleOptionValues))
            {
                return;
            }

            VisibleOptionValues.Clear();
            foreach (var optionValue in visibleOptionValues)
            {
                VisibleOptionValues.Add(optionValue);
            }

            // Count is announced only when the visible content really changed.
            RaisePropertyChanged(() => Count);
        }

        public override void Reset()
        {
            foreach (var optionValue in OptionValues)
            {
                // Detaching first keeps the values' own resets from triggering this view model's
                // handlers.
                optionValue.PropertyChanged -= OnOptionValueChanged;
                optionValue.Reset();
            }

            base.Reset();
        }
    }
}
