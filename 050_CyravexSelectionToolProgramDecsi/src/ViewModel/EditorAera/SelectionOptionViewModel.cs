/*
 * Presents one selection option to the view, exposing type-specific data for spinner, boolean and
 * list options along with the option's current value. The value lives in the option's Properties
 * under "Value", and writing it calls ChangedSelectionOptionValue on the shared model. A
 * "SelectionOptionValueChanged" notification from the model makes this view-model re-raise Value
 * and its result count and recount each list entry. Counts come from the model's evaluation
 * service using the current culture. Reset detaches from the model and drops the option.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera
{
    public class SelectionOptionViewModel : ViewModelBase
    {
        private DecisionGraphEditorModel _decisionGraphEditorModel;

        private List<ListValueViewModel> _valueList;

        /// <summary>
        /// Subscribes to the model on construction; Reset or Dispose removes the handler.
        /// </summary>
        public SelectionOptionViewModel(SelectionOption option,
                                        DecisionGraphEditorModel decisionGraphEditorModel)
        {
            _decisionGraphEditorModel = decisionGraphEditorModel;
            _decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;
            Option = option;
        }

        /// <summary>
        /// Returns the SelectionCategoryType of the category that owns this option. Returns null
        /// after Reset, when there is no graph, or when no owning category is found.
        /// </summary>
        public string CatagorySelectionMode
        {
            get
            {
                if (null == Option || _decisionGraphEditorModel == null || null == _decisionGraphEditorModel.DecisionGraph) return null;
                var selectionCategory = _decisionGraphEditorModel.DecisionGraph.GetSelectionCategory(Option);
                return null == selectionCategory ? null : selectionCategory.SelectionCategoryType;
            }
        }

        public int DecimalPlace
        {
            get
            {
                if (Option is SpinnerOption)
                {
                    return ((SpinnerOption)Option).DecimalPlace;
                }
                return 0;
            }
        }

        /// <summary>
        /// Only boolean options with a non-empty Description get text. The Description value is
        /// used as a key for the text component resolved from the service locator.
        /// </summary>
        public string Description
        {
            get
            {
                if (!(Option is BooleanOption))
                {
                    return null;
                }
                var booleanOption = Option as BooleanOption;
                if (string.IsNullOrEmpty(booleanOption.Description))
                {
                    return null;
                }
                return ((Cyravex.Text.ITextProvider<string>)ServiceLocation.ServiceLocator.Current.GetInstance<Cyravex.Base.Text.ITextAppComponent>()).GetText(booleanOption.Description);
            }
        }

        /// <summary>
        /// Evaluated on every read, not cached, so each raised change gives the view a fresh count.
        /// </summary>
        public int IdentifiablesResultCount
        {
            get
            {
                return _decisionGraphEditorModel.DecisionGraphEvaluationService.GetCountOfIdentifiablesForOption(
                                                _decisionGraphEditorModel.Identifiable,
                                                Option,
                                                _decisionGraphEditorModel.DecisionGraph,
                                                ServiceLocation.ServiceLocator.Current.GetInstance<Base.Locale.ILocaleAppComponent>().CurrentCulture);
            }
        }

        /// <summary>
        /// Resolved against the configured data folder through the product service. Returns null
        /// for non-boolean options or an empty path, which also sets ShowImage to false.
        /// </summary>
        public string ImagePath
        {
            get
            {
                if (!(Option is BooleanOption))
                {
                    return null;
                }
                var booleanOption = Option as BooleanOption;
                if (string.IsNullOrEmpty(booleanOption.ImagePath))
                {
                    return null;
                }
                return _decisionGraphEditorModel.ProductService.GetImagePath(ConfigurationHelper.DataFolderPath,
                                                                             booleanOption.ImagePath);
            }
        }

        /// <summary>
        /// Used by EditorAreaViewModel to toggle boolean options, and reset to false whenever Value
        /// is cleared.
        /// </summary>
        public bool LastCheckState
        { get; set; }

        public string Max
        {
            get
            {
                if (!(Option is SpinnerOption))
                {
                    return null;
                }
                return ((SpinnerOption)Option).Max;
            }
        }

        public string Min
        {
            get
            {
                if (!(Option is SpinnerOption))
                {
                    return null;
                }
                return ((SpinnerOption)Option).Min;
            }
        }

        public SelectionOption Option
        { get; private set; }

        public string OptionId
        {
            get { return Option.SelectionTypeId; }
        }

        public bool ShowDescription
        {
            get { return !string.IsNullOrEmpty(Description); }
        }

        public bool ShowImage
        {
            get { return !string.IsNullOrEmpty(ImagePath); }
        }

        public string StepSize
        {
            get
            {
                var spinnerOption = Option as SpinnerOption;
                return spinnerOption == null ? null : spinnerOption.StepSize;
            }
        }

        /// <summary>
        /// A missing "Value" entry reads as null, so an unset value and a cleared value look the
        /// same.
        /// </summary>
        public string Value
        {
            get
            {
                if (Option.Properties.Keys.Contains("Value"))
                {
                    return Option.Properties.GetKeyValue("Value") as string;
                }
                else
                return null;
            }
            // An equal value returns early, so the model is not notified. A non-null value
            // replaces any existing entry; null removes the entry and clears LastCheckState.
            set
            {
                if (Value == value)
                {
                    return;
                }
                if (value != null)
                {
                    if (Option.Properties.Keys.Contains("Value"))
                    {
                        Option.Properties.Remove("Value"); 
                    }
                    Option.Properties.SetKeyValue("Value", value);
                }
                else
                {
                    if (Option.Properties.Keys.Contains("Value"))
                    {
                        Option.Properties.Remove("Value");
                    }
                    LastCheckState = false;
                }


                _decisionGraphEditorModel.ChangedSelectionOptionValue();
                RaisePropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Non-list options give an empty sequence. For a list option, the entries and their counts
        /// are built once on first read from a copy of the option's ValueList. After that only the
        /// counts change, so entries added to the option later do not appear.
        /// </summary>
        public IEnumerable<ListValueViewModel> ValueList
        {
            get
            {
                var selectedChoice = Option as ListOption;
                if (selectedChoice == null)
                {
                    return Enumerable.Empty<ListValueViewModel>();
                }

                if (_valueList == null)
                {
                    _valueList = new List<ListValueViewModel>();
                    foreach (var valueListItem in selectedChoice.ValueList.ToList())
                    {
                        var count = GetCount(selectedChoice, valueListItem);
                        _valueList.Add(new ListValueViewModel(valueListItem, count));
                    }
                }
                return _valueList;
            }
        }

        public override void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Counts identifiables as if this entry were chosen. The option's Value is set to the
        /// entry's value as text, the count is taken, and the previous state is restored. Example:
        /// with previous value "A", entry "B" is evaluated with "B" and then "A" is written back.
        /// With no previous value, the "Value" property is removed so the option stays unset.
        /// </summary>
        private int GetCount(ListOption option, KeyValuePair<string, object> valueListItem)
        {
            var culture = ServiceLocation.ServiceLocator.Current.GetInstance<Base.Locale.ILocaleAppComponent>().CurrentCulture;
            var previousValue = option.Value;
            option.Value = valueListItem.Value.ToString();
            var resultCount = _decisionGraphEditorModel.DecisionGraphEvaluationService.
                                                               GetCountOfIdentifiablesForOption(
                                                                   _decisionGraphEditorModel.
                                                                       Identifiable,
                                                                   Option,
                                                                   _decisionGraphEditorModel.
                                                                       DecisionGraph,
                                                                   culture);
            if (string.IsNullOrEmpty(previousValue))
            {
                if (option.Properties.ContainsKey("Value"))
                {
                    option.Properties.Remove("Value");
                    return resultCount;
                }
            }
            else
            {
                option.Value = previousValue;
            }
            return resultCount;
        }

        /// <summary>
        /// Handles only "SelectionOptionValueChanged"; other names are ignored.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectionOptionValueChanged":
                    RaisePropertyChanged(() => Value);
                    RaisePropertyChanged(() => IdentifiablesResultCount);
                    UpdateValueListItemCounts();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes before nulling the model so that no further notifications reach this
        /// instance. Option is null afterwards.
        /// </summary>
        public override void Reset()
        {
            if (_decisionGraphEditorModel != null)
            {
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
            }
            _decisionGraphEditorModel = null;
            Option = null;
        }


        /// <summary>
        /// Recomputes every entry's count through GetCount. Reading ValueList first builds the
        /// entries if they do not exist yet.
        /// </summary>
        private void UpdateValueListItemCounts()
        {
            var selectedChoice = Option as ListOption;
            if (selectedChoice == null)
            {
                return;
            }

            foreach (var selectionOptionViewModel in ValueList)
            {
                selectionOptionViewModel.IdentifiablesResultCount = GetCount(selectedChoice, selectionOptionViewModel.
                                                                                                 KeyValuePair);
            }
        }
    }
}
