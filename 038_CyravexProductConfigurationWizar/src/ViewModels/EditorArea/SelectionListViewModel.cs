/*
 * Builds the list of chosen selection options from a set of filter items, labelled by product
 * group and assistant group. RefreshSelectionList keeps the current search item and walks every
 * product group under every assistant group in the product definition graph. For each group it
 * picks the options whose names match a filter item, copies spinner values, sets boolean options
 * to true and wraps each match in a SelectionListItemViewModel. The search item is then re-added
 * and reported through UpdateResultBySearchObject. Each row's delete requests are relayed through
 * DeleteSelectionGroup.
 */
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea
{
    public class SelectionListViewModel : ViewModelBase
    {
        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;

        /// <summary>
        /// Delegates the delete selection group.
        /// </summary>
        public Action<SelectionOption> DeleteSelectionGroup;

        /// <summary>
        /// Receives the search item's option after each RefreshSelectionList that found one.
        /// </summary>
        public Action<SelectionOption> UpdateResultBySearchObject;

        private ObservableCollection<SelectionListItemViewModel> _selectionOptionList;

        public SelectionListViewModel(IEnumerable<SelectionOption> filterItems, ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            RefreshSelectionList(filterItems);
        }

        public ObservableCollection<SelectionListItemViewModel> SelectionOptionList
        {
            get { return _selectionOptionList ?? (_selectionOptionList = new ObservableCollection<SelectionListItemViewModel>()); }
        }

        public override void Dispose()
        {
            Reset();
        }
        
        private void FilterResultBySearchObject(SelectionListItemViewModel searchObject)
        {
            if (UpdateResultBySearchObject != null && searchObject != null)
                UpdateResultBySearchObject(searchObject.Option);
        }

        public SelectionListItemViewModel GetSearchObject()
        {
            // Returns null when no row has this selection type id, and throws if more than one row
            // has it.
            return SelectionOptionList.SingleOrDefault(selectionOption => selectionOption.Option.SelectionTypeId == "ASS.SA.5");
        }

        private void GroupListToViewModels(IEnumerable<IBusinessObject> allgroups, IConfigurationWizardService configurationWizardService, IProductDefinitionGraph productDefinitionGraph, IList<SelectionOption> filterItemList, IList<IBusinessObject> assistantGroupList)
        {
            // Only Group objects are processed; other business objects are skipped.
            foreach (var group in allgroups.OfType<Group>())
            {
                var selectionOptions = configurationWizardService.GetSelectionOptionFromAssistantGroup(productDefinitionGraph, group);

                // Options are matched to filter items by Name, in filter order. An option appears
                // once for each filter item with its name, so two filters sharing a name give two
                // rows.
                var selectionOptionsFound =
                    filterItemList.SelectMany(filterItem => selectionOptions.Where(optionInformations => optionInformations.Item2.Name == filterItem.Name))
                                .Select(optionInformations => optionInformations.Item2)
                                .ToList();

                // Spinner options take their value from the filter item with the same
                // SelectionTypeId. Non-spinners, and spinners with no such filter item, keep their
                // own value. SingleOrDefault throws if two filter items share that id.
                foreach (var selectionOptionFound in selectionOptionsFound)
                {
                    if (null == selectionOptionFound as SpinnerOption)
                        continue;

                    var sourceSelectionOption =
                        filterItemList.SingleOrDefault(
                            filterItem => selectionOptionFound is SpinnerOption && filterItem.SelectionTypeId == (selectionOptionFound as SpinnerOption).SelectionTypeId);

                    if (null == sourceSelectionOption)
                        continue;

                    var spinnerOption = sourceSelectionOption as SpinnerOption;
                    if (spinnerOption != null)
                    {
                        (selectionOptionFound as SpinnerOption).Value = spinnerOption.Value;
                    }
                }

                // sette darüber noch die standardwerte
                PreselectBooleanOptions(selectionOptionsFound);

                // Groups with no matching option add no rows.
                if (selectionOptionsFound.Any())
                { 
                    // Takes the first assistant group whose product groups contain this group;
                    // First throws if none does. The groups passed from RefreshSelectionList come
                    // from GetGroups on these same assistant groups.
                    var assistantGroup = assistantGroupList.First(
                        assistantGroup =>
                            configurationWizardService.GetGroups(productDefinitionGraph, assistantGroup).Contains(group));

                    if (assistantGroup is Group)
                    {
                        var assistantGroupTextId = (assistantGroup as Group).TextId;

                        // The product group's text id is passed as the group and the assistant
                        // group's as the category, so a row's label reads product group >
                        // assistant group.
                        SelectionOptionList.Add(selectionOptionsFound.Select(selectionOptionFound => new SelectionListItemViewModel(group.TextId, assistantGroupTextId, selectionOptionFound as SelectionOption)));
                    }
                }
            }
        }
        
        private void OnDeleteSelectionGroup(SelectionOption selectionOption)
        {
            if (DeleteSelectionGroup != null)
                DeleteSelectionGroup(selectionOption);
        }
        private static void PreselectBooleanOptions(List<IBusinessObject> selectionOptionsFound)
        {
                // Boolean matches are set to true without reading any value on the matching filter
                // item.
                selectionOptionsFound.ForEach(selectionOptionFound =>
                {
                    var booleanOption = selectionOptionFound as BooleanOption;
                    if (booleanOption != null)
                        booleanOption.Value = bool.TrueString;
                });
        }

        /// <summary>
        /// Only empties the rows; rebuilding them needs RefreshSelectionList.
        /// </summary>
        public override void Refresh()
        {
            SelectionOptionList.Clear();
        }

        public void RefreshSelectionList(IEnumerable<SelectionOption> filterItems)
        {
            // The search item is read before the clear so it survives the rebuild. It is re-added
            // after the group rows, so it ends up last.
            var searchObject = GetSearchObject();

            SelectionOptionList.Clear();

            var filterItemList = filterItems as IList<SelectionOption> ?? filterItems.ToList();

            // With no filters and no search item, the list stays empty and no notification is
            // raised. Empty filters with a search item still rebuild, yielding just that item.
            if (!filterItemList.Any() && searchObject == null)
                return;

            // A graph that is not an IProductDefinitionGraph, or null assistant groups, also
            // returns with the list empty; the captured search item is then not restored.
            var productDefinitionGraph = _configurationWizardAssistentModel.ProductDefinitionGraph as IProductDefinitionGraph;
            if (productDefinitionGraph == null)
                return;

            var configurationWizardService = _configurationWizardAssistentModel.ConfigurationWizardService;
            var assistantGroups = configurationWizardService.GetAssistantGroups(productDefinitionGraph);
            if (assistantGroups == null)
                return;

            var assistantGroupList = assistantGroups as IList<IBusinessObject> ?? assistantGroups.ToList();
            var assistantProductGroups = assistantGroupList.SelectMany(
                assistantGroup => configurationWizardService.GetGroups(productDefinitionGraph, assistantGroup));

            GroupListToViewModels(assistantProductGroups, configurationWizardService, productDefinitionGraph, filterItemList, assistantGroupList);

            if (searchObject != null)
                SelectionOptionList.Add(searchObject);

            FilterResultBySearchObject(searchObject);

            // The relay is attached to every row, the re-added search item included.
            SelectionOptionList.ForEach(selectionOption => { selectionOption.DeleteSelectionGroup += OnDeleteSelectionGroup; });

            RaisePropertyChanged(() => SelectionOptionList);
        }

        public override void Reset()
        {
            SelectionOptionList.Clear();
            // The next read of SelectionOptionList creates a new, empty collection.
            _selectionOptionList = null;
        }
    }
}
