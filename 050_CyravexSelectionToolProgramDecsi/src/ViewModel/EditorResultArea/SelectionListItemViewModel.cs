/*
 * Stands for one row of the result list: an option with a value, together with its group and
 * category, shown under a "group > category" caption. Selecting the row reports the option to the
 * shared model, and the delete command asks the model to remove the option's value. The row holds
 * the model without subscribing to it, so Reset only drops references.
 */
using System.Windows.Input;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorResultArea
{
    public class SelectionListItemViewModel : ViewModelBase
    {
    	#region fields

    	private DecisionGraphEditorModel _decisionGraphEditorModel;
    	private bool _isSelected;

    	#endregion fields

    	#region ctor

    	public SelectionListItemViewModel(SelectionGroup group, SelectionCategory category, SelectionOption option, DecisionGraphEditorModel decisionGraphEditorModel)
    	{
    		_decisionGraphEditorModel = decisionGraphEditorModel;
    
    		Group = group;
    		Category = category;
    		Option = option;
    
    		// Joins the texts that the model's TextProvider returns for the group id and the
    		// category id. If those texts are "Power" and "Voltage", the caption is "Power >
    		// Voltage". Group and category must both be non-null here.
    		GroupCategoryName = _decisionGraphEditorModel.TextProvider.GetText(Group.SelectionTypeId) + " > " + _decisionGraphEditorModel.TextProvider.GetText(Category.SelectionTypeId);
    
    		DeleteButtonClickCommand = new DelegateCommand(OnDeleteButtonClickCommandExecute, OnDeleteButtonClickCommandCanExecute);
    	}

    	#endregion ctor

        #region properties

        public SelectionCategory Category { get; private set; }

        public ICommand DeleteButtonClickCommand { get; private set; }

        public SelectionGroup Group { get; private set; }

        public string GroupCategoryName { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // Only selecting (true) is passed on to the model; clearing the flag just stores
                // it and raises the notification.
                if(value)
                    _decisionGraphEditorModel.SelectedSelectionOption(Option);
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public SelectionOption Option { get; private set; }

        #endregion properties

        #region methods

        private bool OnDeleteButtonClickCommandCanExecute()
        {
            //here, we could decide if the current group is allowed to change
            return true;
        }

        private void OnDeleteButtonClickCommandExecute()
        {
            // If the model reports this as "RemoveSelectionOptionValue", SelectionListViewModel
            // rebuilds its list, which resets and discards this item.
            _decisionGraphEditorModel.RemoveSelectionOptionValue(Option);
        }

        public override void Reset()
        {
            // There is nothing to detach, because the constructor never subscribed. After this,
            // IsSelected must not be set to true, since that would call into the null model.
            _decisionGraphEditorModel = null;
            DeleteButtonClickCommand = null;
            Option = null;
            Category = null;
            Group = null;
            GroupCategoryName = null;
        }

        public override void Dispose()
        {
            Reset();
        }

        #endregion methods
    }
}
