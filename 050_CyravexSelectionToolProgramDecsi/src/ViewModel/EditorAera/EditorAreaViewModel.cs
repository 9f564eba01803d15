/*
 * Backs the editor area where the user walks a decision graph from selection group to category to
 * options, sets option values and enters free search text. The group, category and option
 * view-model lists are rebuilt from the shared DecisionGraphEditorModel, and the selected group
 * and category are written back into that model. Named PropertyChanged notifications from the
 * model decide which list is rebuilt and which selection follows. The search text is stored in a
 * search option inside the graph, not in this class. Reset unsubscribes from the model and resets
 * every child view-model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera
{
    public class EditorAreaViewModel : ViewModelBase
    {
        private DecisionGraphEditorModel _decisionGraphEditorModel;

        private string _searchTextBoxText;

        private GroupViewModel _selectedGroup;

        private CategoryViewModel _selectedCatagory;

        /// <summary>
        /// Subscribes to the model before the lists are built, so later notifications reach this
        /// instance. Building the group list selects the first visible group, which writes
        /// CurrentSelectionGroup into the model.
        /// </summary>
        public EditorAreaViewModel(DecisionGraphEditorModel decisionGraphEditorModel)
        {
            _decisionGraphEditorModel = decisionGraphEditorModel;
            _decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;
            CreateDecisionGraphItemsLists();
            CreateCommands();
        }


        private void CreateCommands()
        {
            SearchBoxTextChangedCommand = new DelegateCommand<string>(OnSearchBoxTextChangedCommandExecute);
            SelectionOptionChangedCommand = new DelegateCommand<SelectionOptionViewModel>(OnSelectionOptionChangedCommandExecute);
            DeleteButtonClick = new DelegateCommand(OnDeleteButtonClick);
        }

        private void CreateDecisionGraphItemsLists()
        {
            RefreshSelectionGroupList();
        }

        public ICommand DeleteButtonClick { get; private set; }

        public DecisionGraphEditorModel DecisionGraphEditorModel
        {
            get { return _decisionGraphEditorModel; }
        }

        /// <summary>
        /// Read from the graph on every access. All search-option lookups below are keyed by this
        /// family.
        /// </summary>
        public DeviceFamily DeviceFamily
        {
            get { return _decisionGraphEditorModel.DecisionGraph.GetDeviceFamily(); }
        }

        /// <summary>
        /// Delegates to Reset. Reset sets the model to null, and most members here dereference the
        /// model.
        /// </summary>
        public override void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Clears the value of every option in the current list, treating a null list as empty.
        /// Each Value = null write removes that option's "Value" property and calls
        /// ChangedSelectionOptionValue. The loop runs between DeviceResultRefresh(false) and
        /// DeviceResultRefresh(true), and RemoveAllSelectionOptionValue is called on the model
        /// last.
        /// </summary>
        private void OnDeleteButtonClick()
        {
            _decisionGraphEditorModel.DeviceResultRefresh(false);
            foreach (var selectionOptionViewModel in SelectionOptionList ?? Enumerable.Empty<SelectionOptionViewModel>())
            {
                selectionOptionViewModel.Value = null;
            }
            _decisionGraphEditorModel.DeviceResultRefresh(true);


            _decisionGraphEditorModel.RemoveAllSelectionOptionValue();
        }

        /// <summary>
        /// Dispatches on the notification name and ignores names not listed. A group change
        /// rebuilds categories, a category change or a clear-all rebuilds options, and an option
        /// change moves the selection to that option's group and category.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentSelectionGroupChanged":
                    // Keeps the same position in the rebuilt list when it is still in range.
                    // Example: with index 2 selected and a new group of two categories, 2 > 1, so
                    // the first category is chosen. With five categories, index 2 is chosen.
                    if (SelectedCatagory != null)
                    {
                        int oldIndex = SelectionCategoryList.IndexOf(SelectedCatagory);
                        RefreshSelectionCategoryList();
                        SelectedCatagory = oldIndex > SelectionCategoryList.Count - 1 ? SelectionCategoryList.FirstOrDefault() : SelectionCategoryList[oldIndex];
                    }
                    else
                    {
                        RefreshSelectionCategoryList();
                    }
                    break;
                case "RemoveSelectionOptionValue":
                    SearchOptionDeleted();
                    break;
                case "CurrentSelectionCatagoryChanged":
                case "RemoveAllSelectionOptionValue":
                    RefreshSelectionOptionList();
                    break;
                case "CurrentSelectedOptionChanged":
                    SelectedOptionChanged();
                    break;
                case "NewSelectionCategoryChanged":
                    RefreshSelectionCategoryList();
                    // Matches by Id because the rebuilt list holds new CategoryViewModel
                    // instances. If nothing matches, the first category picked during the rebuild
                    // stays selected.
                    var newSelectionCategory = SelectionCategoryList.FirstOrDefault(item => item.Category.Id == _decisionGraphEditorModel.NewSelectionCategory.Id);
                    if (newSelectionCategory != null)
                    {
                        SelectedCatagory = newSelectionCategory;
                    }
                    break;
            }

        }

        private void OnSearchBoxTextChangedCommandExecute(string text)
        {
            SearchTextboxText = text;
        }

        /// <summary>
        /// Gives boolean options toggle behaviour; other option types are ignored. If a Value is
        /// present and LastCheckState is false, only the state is recorded as true. If both are
        /// set, the Value is cleared and the state reset, so a further change on a checked option
        /// unchecks it. A null Value changes nothing.
        /// </summary>
        private static void OnSelectionOptionChangedCommandExecute(SelectionOptionViewModel selectionOptionViewModel)
        {
            if (!(selectionOptionViewModel.Option is BooleanOption))
            {
                return;
            }
            if (selectionOptionViewModel.LastCheckState && selectionOptionViewModel.Value != null)
            {
                selectionOptionViewModel.Value = null;
                selectionOptionViewModel.LastCheckState = false;
            }
            else if (!selectionOptionViewModel.LastCheckState && selectionOptionViewModel.Value != null)
            {
                selectionOptionViewModel.LastCheckState = true;
            }     
        }

        /// <summary>
        /// Rebuilds the group list, which reselects the first group. It then re-raises the search
        /// text so the view reads it again from the graph.
        /// </summary>
        public override void Refresh()
        {
            CreateDecisionGraphItemsLists();
            RaisePropertyChanged(() => SearchTextboxText);
        }

        /// <summary>
        /// Resets and empties the old category view-models before replacing the list. It then
        /// selects the first category, or null if there is none; this is written to the model's
        /// CurrentSelectionCatagory before the list change is raised. With no current group, the
        /// list is empty.
        /// </summary>
        private void RefreshSelectionCategoryList()
        {
            if (SelectionCategoryList != null)
            {
                foreach (var categoryViewModel in SelectionCategoryList)
                {
                    categoryViewModel.Reset();
                }  
                SelectionCategoryList.Clear();
            }

            if (null == _decisionGraphEditorModel.CurrentSelectionGroup)
            {
                SelectionCategoryList = new List<CategoryViewModel>();
            }
            else
            {
                SelectionCategoryList = _decisionGraphEditorModel.DecisionGraph.GetSelectionCategories(
                        _decisionGraphEditorModel.CurrentSelectionGroup).Select(
                            selectionCategory => new CategoryViewModel(selectionCategory, _decisionGraphEditorModel)).
                                       ToList();
            }
            if (SelectionCategoryList.Any())
            {
                SelectedCatagory = SelectionCategoryList[0];
            }
            else
            {
                SelectedCatagory = null;
            }
            RaisePropertyChanged(() => SelectionCategoryList);
        }

        private void RefreshSelectionGroupList()
        {
            if (SelectionGroupList != null)
            {
                foreach (var groupViewModel in SelectionGroupList)
                {
                    groupViewModel.Reset();
                }
                SelectionGroupList.Clear();
            }
            // Shows only groups whose SelectionGroupType equals the model's DecisionGraphType and
            // whose Visibility is exactly "Visible". The "UnVisible" group created by the
            // SearchTextboxText setter is therefore never listed.
            SelectionGroupList = _decisionGraphEditorModel.DecisionGraph.GetSelectionGroups(DeviceFamily).Where(n => n.SelectionGroupType == _decisionGraphEditorModel.DecisionGraphType && n.Visibility == "Visible").Select(
                    selectionGroup => new GroupViewModel(selectionGroup, _decisionGraphEditorModel)).ToList();
            // When no group qualifies, SelectedGroup keeps its previous value instead of becoming
            // null.
            if (SelectionGroupList.Any())
            {
                SelectedGroup = SelectionGroupList[0];
            }
            RaisePropertyChanged(() => SelectionGroupList);
        }

        /// <summary>
        /// Uses the same rebuild pattern as categories, keyed by CurrentSelectionCatagory, but does
        /// not select an option afterwards.
        /// </summary>
        private void RefreshSelectionOptionList()
        {

            if (SelectionOptionList != null)
            {
                foreach (var selectionOptionViewModel in SelectionOptionList)
                {
                    selectionOptionViewModel.Reset();
                }
                SelectionOptionList.Clear();
            }
            if (null == _decisionGraphEditorModel.CurrentSelectionCatagory)
            {
                SelectionOptionList = new List<SelectionOptionViewModel>();
            }
            else
            {
                SelectionOptionList =
                    _decisionGraphEditorModel.DecisionGraph.GetSelectionOptions(_decisionGraphEditorModel.
                                                                                    CurrentSelectionCatagory).Select(
                                                                                        selectionOption =>
                                                                                        new SelectionOptionViewModel
                                                                                            (selectionOption,
                                                                                             _decisionGraphEditorModel))
                                              .ToList();
            }
            RaisePropertyChanged(() => SelectionOptionList);

        }

        /// <summary>
        /// Unsubscribes before nulling the model so that the model stops calling into this
        /// instance. It then resets the child view-models and drops two of the commands.
        /// </summary>
        public override void Reset()
        {
            if (_decisionGraphEditorModel != null)
            {
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
            }
            _decisionGraphEditorModel = null;
            // The group list is always built by the constructor; the category and option lists
            // are only built once a group is selected, so they may still be null.
            foreach (var groupViewModel in SelectionGroupList)
            {
                groupViewModel.Reset();
            }
            SelectionGroupList.Clear();
            if (SelectionCategoryList != null)
            {
                foreach (var categoryViewModel in SelectionCategoryList)
                {
                    categoryViewModel.Reset();
                }
                SelectionCategoryList.Clear();
            }
            if (SelectionOptionList != null)
            {
                foreach (var selectionOptionViewModel in SelectionOptionList)
                {
                    selectionOptionViewModel.Reset();
                }
                SelectionOptionList.Clear();
            }
            SelectionOptionChangedCommand = null;
            DeleteButtonClick = null;
        }

        public ICommand SearchBoxTextChangedCommand { get; private set; }

        /// <summary>
        /// Runs when the model reports a removed option value. If the search option no longer holds
        /// "Value", the text is cleared through the setter, which still notifies the model and
        /// raises the change.
        /// </summary>
        private void SearchOptionDeleted()
        {
            if (null == _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily))
            {
                return;
            }
            var hasValue = _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.ContainsKey("Value");
            if (!hasValue)
            {
                SearchTextboxText = string.Empty;
            }
        }

        /// <summary>
        /// The getter reads the "Value" property of the device family's search option and returns
        /// null when no search option exists. The backing field is written by the setter but never
        /// read here.
        /// </summary>
        public string SearchTextboxText
        {
            get
            {
                var searchOption = _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily);
                if (null == searchOption)
                {
                    return null;
                }
                return searchOption.Properties.GetKeyValue("Value") as string;
            }
            // If no search option exists, one is created holding the text, even empty text. It is
            // added with a group whose visibility is "UnVisible" and a category, all with the id
            // "ASS.SA.5", chained in order: group to family, category to group, option to
            // category. Otherwise an empty value removes "Value" and any other value replaces it.
            // The model is notified in every case.
            set
            {
                _searchTextBoxText = value;
                if (_decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily) == null)
                {
                    var newSearchOption = new SearchOption("ASS.SA.5");
                    newSearchOption.Properties.SetKeyValue("Value", _searchTextBoxText);
                    var newSelectionGroup = new SelectionGroup("ASS.SA.5", "Filter",
                        "UnVisible");

                    _decisionGraphEditorModel.DecisionGraph.Add(DeviceFamily,
                        newSelectionGroup);
                    var newCategory = new SelectionCategory("ASS.SA.5", "", "");
                    _decisionGraphEditorModel.DecisionGraph.Add(newSelectionGroup,
                        newCategory);
                    _decisionGraphEditorModel.DecisionGraph.Add(newCategory, newSearchOption);
                }
                else
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        if (_decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.ContainsKey("Value"))
                        {
                            _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.Remove("Value");
                        }
                    }
                    else
                    {
                        if (_decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.ContainsKey("Value"))
                        {
                            _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.Remove("Value");
                        }
                        _decisionGraphEditorModel.DecisionGraph.GetSearchOption(DeviceFamily).Properties.Add(
                            new KeyValuePair<string, object>("Value", _searchTextBoxText));
                    }
                }

                _decisionGraphEditorModel.ChangedSelectionOptionValue();

                RaisePropertyChanged(() => SearchTextboxText);
            }
        }


        public CategoryViewModel SelectedCatagory
        {
            get { return _selectedCatagory; }
            set
            {
                _selectedCatagory = value;
                _decisionGraphEditorModel.CurrentSelectionCatagory = _selectedCatagory == null ? null : _selectedCatagory.Category;
                RaisePropertyChanged(() => SelectedCatagory);
            }
        }

        /// <summary>
        /// A null group is not passed on, so the model keeps its previous CurrentSelectionGroup
        /// while this property becomes null.
        /// </summary>
        public GroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                if (_selectedGroup != null)
                {
                    _decisionGraphEditorModel.CurrentSelectionGroup = _selectedGroup.Group;
                }
                RaisePropertyChanged(() => SelectedGroup);
            }
        }

        public IList<CategoryViewModel> SelectionCategoryList { get; private set; }

        public IList<GroupViewModel> SelectionGroupList { get; private set; }

        /// <summary>
        /// Moves the editor to the group and category that contain the model's
        /// CurrentSelectedOption, stopping at the first missing link. Matching is by Id, and an
        /// unmatched Id selects null. SelectionCategoryList is searched after SelectedGroup is set,
        /// so it finds a match only if the list already holds the new group's categories.
        /// </summary>
        private void SelectedOptionChanged()
        {
            if (_decisionGraphEditorModel == null || null == _decisionGraphEditorModel.DecisionGraph)
            {
                return;
            }

            if (null == _decisionGraphEditorModel.CurrentSelectedOption)
            {
                return;
            }

            var findingGroup = _decisionGraphEditorModel.DecisionGraph.GetSelectionGroup(_decisionGraphEditorModel.CurrentSelectedOption);
           if (null == findingGroup)
            {
                return;
            }
            SelectedGroup = SelectionGroupList.FirstOrDefault(item => item.Group.Id == findingGroup.Id);
            var findingCategory =
                _decisionGraphEditorModel.DecisionGraph.GetSelectionCategory(_decisionGraphEditorModel.CurrentSelectedOption);
            if (null == findingCategory)
            {
                return;
            }
            SelectedCatagory = SelectionCategoryList.FirstOrDefault(item => item.Category.Id == findingCategory.Id);
        }

        public ICommand SelectionOptionChangedCommand { get; private set; }

        public IList<SelectionOptionViewModel> SelectionOptionList { get; private set; }
    }
}
