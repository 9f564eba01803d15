/*
 * Holds the shared editing state for one decision graph (current group, category and option, a new
 * category, filter properties and a result subgraph) and reports changes through PropertyChanged.
 * The event names are the string constants declared at the end, and most of them differ from the
 * property names. Setting DecisionGraph recomputes Identifiable before raising its event, so
 * listeners already see the new list. The services are resolved lazily from ServiceLocator on
 * first use. Reset clears the graph, the type and the per-device-type article cache.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.Model
{
    public class DecisionGraphEditorModel : INotifyPropertyChanged
    {
        private SelectionOption _currentSelectedOption;
        private SelectionCategory _currentSelectionCatagory;
        private SelectionGroup _currentSelectionGroup;
        private IDecisionGraph _decisionGraph;

        private IDecisionGraphEvaluationService _decisionGraphEvaluationService;

        private SelectionCategory _newSelectionCategory;
        private IProductService _productService;
        /// <summary>
        /// Maps a device type name to its article identifiers. It is filled only when ShowArticles
        /// is true and is cleared only by Reset, so entries carry over when DecisionGraph is
        /// replaced.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<string>> _getIdentifiableCache = new Dictionary<string, IEnumerable<string>>();

        public DecisionGraphEditorModel(string decisionGraphType)
        {
            DecisionGraphType = decisionGraphType;
        }
        
        public IEnumerable<string> CurrentFilterProperties { get; set; }

        public SelectionOption CurrentSelectedOption
        {
            get { return _currentSelectedOption; }
            set
            {
                _currentSelectedOption = value;
                OnPropertyChanged(CurrentSelectedOptionChanged);
            }
        }

        public SelectionCategory CurrentSelectionCatagory
        {
            get { return _currentSelectionCatagory; }
            set
            {
                _currentSelectionCatagory = value;
                OnPropertyChanged(CurrentSelectionCatagoryChanged);
            }
        }

        public SelectionGroup CurrentSelectionGroup
        {
            get { return _currentSelectionGroup; }
            set
            {
                _currentSelectionGroup = value;
                OnPropertyChanged(CurrentSelectionGroupChanged);
            }
        }

        public IDecisionGraph DecisionGraph
        {
            get { return _decisionGraph; }
            set
            {
                _decisionGraph = value;
                // Runs before the event so handlers read the updated Identifiable. With a null
                // graph it returns early and leaves the previous Identifiable in place.
                GetIdentifiable();
                OnPropertyChanged(DecisionGraphChanged);
            }
        }

        /// <summary>
        /// Resolved on first access and cached in the field, so later reads reuse the same
        /// instance.
        /// </summary>
        public IDecisionGraphEvaluationService DecisionGraphEvaluationService
            => _decisionGraphEvaluationService ??
               (_decisionGraphEvaluationService = ServiceLocator.Current.GetInstance<IDecisionGraphEvaluationService>());

        public string DecisionGraphType { get; private set; }
        /// <summary>
        /// A plain flag that raises no PropertyChanged event.
        /// </summary>
        public bool DeviceResultCanRefresh { get; set; }
        public IEnumerable<string> Identifiable { get; private set; }

        public SelectionCategory NewSelectionCategory
        {
            get { return _newSelectionCategory; }
            set
            {
                _newSelectionCategory = value;
                OnPropertyChanged(NewSelectionCategoryChanged);
            }
        }
        public IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

        public ISolutionGraph ResultSubGraph { get; set; }

        public ITextProvider<string> TextProvider => _textProvider ?? (_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>());

        private ITextProvider<string> _textProvider;

        public void ChangedSelectionOptionValue()
        {
            OnPropertyChanged(SelectionOptionValueChanged);
        }

        public void DeviceResultRefresh(bool canRefresh)
        {
            DeviceResultCanRefresh = canRefresh;
        }

        /// <summary>
        /// Builds the names of the released device types for the graph's device family. When
        /// ShowArticles is true, it expands those names into their cached article identifiers.
        /// </summary>
        private void GetIdentifiable()
        {
            var currentDeviceFamily = DecisionGraph?.GetDeviceFamily();

            if (currentDeviceFamily == null)
            {
                return;
            }

            // TryParse leaves showArticles false when the property is missing or is not boolean
            // text. For example, null or "yes" gives false and "True" gives true.
            bool.TryParse(currentDeviceFamily.Properties.GetKeyValue("ShowArticles") as string, out bool showArticles);

            var deviceTypeNames = ProductService
                .GetDeviceTypes(currentDeviceFamily, EditionsFilterMode.Released)
                .Select(n => n.Name)
                .ToList();

            // A family with no released types falls back to its own name. IndustrialControls
            // always gets the two fixed names appended, even when released types were found.
            if (!deviceTypeNames.Any() || IsSpecialDeviceFamily(currentDeviceFamily))
            {
                if ("IndustrialControls" == currentDeviceFamily.Name)
                {
                    deviceTypeNames.Add("SimocodeProV");
                    deviceTypeNames.Add("SimocodeProS");
                }
                else
                {
                    deviceTypeNames.Add(currentDeviceFamily.Name);
                }
            }

            if (showArticles == false)
            {
                Identifiable = deviceTypeNames;
                return;
            }

            // if ShowArticles == true, suche alle referenzierten Artikel raus und gebe diese als 'Identifiable' weiter
            foreach (var dtName in deviceTypeNames)
            {
                // The check means each device type's articles are queried once until Reset clears
                // the cache.
                if (!_getIdentifiableCache.ContainsKey(dtName))
                {
                    var entries = Enumerable.Empty<string>();
                    var hideInAssistent = ProductService.GetArticlePropertyValue(dtName, "HideInAssistent");
                    // Articles are fetched only when HideInAssistent has no value or its unit is
                    // not Bool. Any Bool-unit value, true or false, caches an empty list.
                    if (hideInAssistent.IsNull ||
                        hideInAssistent.Unit != Units.Unit.Bool)
                    {
                        entries = ProductService.GetArticlesForDeviceType(dtName, true, EditionsFilterMode.Released, true);
                    }
                    // The result is stored even when it is empty, so that type is not looked up
                    // again.
                    _getIdentifiableCache.SetKeyValue(dtName, entries);
                }
            }

            // This draws only on the cached entries for the device types in deviceTypeNames.
            Identifiable = deviceTypeNames.Distinct().SelectMany(dtName => _getIdentifiableCache[dtName]).ToList();
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so only the exact name
        /// "IndustrialControls" matches.
        /// </summary>
        private static bool IsSpecialDeviceFamily(DeviceFamily currentDeviceFamily)
        {
            if ("IndustrialControls" == currentDeviceFamily.Name)
            {
                return true;
            }

            return false;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises no event. When DecisionGraph is null, the previous CurrentFilterProperties stay
        /// unchanged.
        /// </summary>
        public void RefreshFilterProperties()
        {
            if (DecisionGraph != null)
            {
                CurrentFilterProperties = DecisionGraphEvaluationService.GetFilterProperties(DecisionGraph);
            }
        }

        /// <summary>
        /// Changes no data itself and only notifies listeners. The removal event is raised first,
        /// then the group and category events, so views refresh those after the values are cleared.
        /// </summary>
        public void RemoveAllSelectionOptionValue()
        {
            OnPropertyChanged(SelectionOptionValueRemoveAll);
            OnPropertyChanged(CurrentSelectionGroupChanged);
            OnPropertyChanged(CurrentSelectionCatagoryChanged);
        }

        /// <summary>
        /// The option must be non-null. The "Value" key is removed if present, and the same three
        /// events follow as in RemoveAllSelectionOptionValue.
        /// </summary>
        public void RemoveSelectionOptionValue(SelectionOption option)
        {
            if (option.Properties.ContainsKey("Value"))
                option.Properties.Remove("Value");
            OnPropertyChanged(SelectionOptionValueRemove);
            OnPropertyChanged(CurrentSelectionGroupChanged);
            OnPropertyChanged(CurrentSelectionCatagoryChanged);
        }

        public void Reset()
        {
            // Goes through the setter, so DecisionGraphChanged fires while GetIdentifiable returns
            // early because the graph is null.
            DecisionGraph = null;
            DecisionGraphType = null;
            // Cleared after the graph so a later DecisionGraph assignment queries articles afresh.
            _getIdentifiableCache.Clear();
        }

        public void SelectedSelectionOption(SelectionOption option)
        {
            CurrentSelectedOption = option;
        }

        #region Const

        /// <summary>
        /// These strings are the PropertyName values that listeners receive and compare against.
        /// </summary>
        public const string CurrentSelectionGroupChanged = "CurrentSelectionGroupChanged";
        public const string CurrentSelectionCatagoryChanged = "CurrentSelectionCatagoryChanged";
        public const string CurrentSelectedOptionChanged = "CurrentSelectedOptionChanged";
        /// <summary>
        /// Unlike the other constants, this value is the property's own name.
        /// </summary>
        public const string DecisionGraphChanged = "DecisionGraph";
        public const string NewSelectionCategoryChanged = "NewSelectionCategoryChanged";
        public const string SelectionOptionValueChanged = "SelectionOptionValueChanged";
        public const string SelectionOptionValueRemove = "RemoveSelectionOptionValue";
        public const string SelectionOptionValueRemoveAll = "RemoveAllSelectionOptionValue";

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
