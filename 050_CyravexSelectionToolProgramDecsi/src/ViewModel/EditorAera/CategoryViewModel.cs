/*
 * Stands for one selection category in the editor area. It keeps a flag saying whether any option
 * under the category already has a value, and it decides from the category's Cloneable text
 * whether copying is offered. The flag is computed in the constructor and computed again when the
 * model raises CurrentSelectionCatagoryChanged or SelectionOptionValueChanged. The copy command
 * clones the subgraph below the category, rebuilds it through DecisionGraphFactory, attaches it to
 * the same group and hands the copy to the model. Reset detaches from the model and clears
 * Category, so no property that reads Category may be used afterwards.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera
{
    public class CategoryViewModel : ViewModelBase
    {
    	#region fields

    	/// <summary>
    	/// Equals the name of the OptionsSelected property.
    	/// </summary>
    	public const string OptionSelectedChanged = "OptionsSelected";
    	private bool _optionsSelected;

    	private DecisionGraphEditorModel _decisionGraphEditorModel;

    	#endregion fields

    	#region ctors

    	public CategoryViewModel(SelectionCategory category, DecisionGraphEditorModel decisionGraphEditorModel)
    	{
    		_decisionGraphEditorModel = decisionGraphEditorModel;

    		_decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;

    		Category = category;

    		// Category must be assigned before this call, because the check looks up that
    		// category's options in the graph.
    		HasSelectedOptions();

    		RegistCommands();
    	}

    	#endregion ctors

    	#region properties

    	public SelectionCategory Category { get; private set; }

    	public string CategoryId
    	{
    		get { return Category.SelectionTypeId; }
    	}

    	public string CatagorySelectionMode
    	{
    		get { return Category.SelectionCategoryType; }
    	}

    	public ICommand CopyCategoryCommand { get; private set; }

    	public bool OptionsSelected
    	{
    		get { return _optionsSelected; }
    		set
    		{
    			_optionsSelected = value;
    			RaisePropertyChanged(() => OptionsSelected);
    		}
    	}

    	public bool ShowCopyFeature
    	{
    		get
    		{
    			// Only the exact text "True" (Boolean.TrueString) turns copying on. Null, empty,
    			// "False", lowercase "true" or any other text all give false, because string ==
    			// compares ordinally and is case-sensitive.
    			if (String.IsNullOrEmpty(Category.Cloneable))
    			{
    				return false;
    			}

    			if (Category.Cloneable == Boolean.FalseString)
    			{
    				return false;
    			}

    			if (Category.Cloneable == Boolean.TrueString)
    			{
    				return true;
    			}

    			return false;
    		}
    	}

    	#endregion properties

    	#region methods

    	public override void Dispose()
    	{
    		Reset();
    	}

    	private void HasSelectedOptions()
    	{
    		// An option counts as selected when its Properties contain the key "Value". For
    		// example, three options of which one has that key make OptionsSelected true.
    		var selectedOptions = _decisionGraphEditorModel.DecisionGraph.GetSelectionOptions(Category).
    			Where(selectionOption => selectionOption.Properties.ContainsKey("Value"));

    		OptionsSelected = selectedOptions.Any();
    	}

    	private bool OnCopyCategoryCommandCanExecute()
    	{
    		//here, we could decide if the current group is allowed to change
    		return true;
    	}

    	private void OnCopyCategoryCommandExecute()
    	{
    		IGraph graphWithSelectionCategory = _decisionGraphEditorModel.DecisionGraph;
    		// The clone is cast with as, so a result that is not an IGraph reaches the exception
    		// below instead of failing later on a null reference.
    		IGraph subGraph = graphWithSelectionCategory.CreateSubGraphFromOutgoingEdges(Category).Clone() as IGraph;
    		if (subGraph == null)
    		{
    			throw new DecisionGraphEditorException("clone graph is null.");
    		}

    		var modelFactory = new DecisionGraphFactory();
    		IGraph copiedCategoryWithSubPathes = modelFactory.CreateGraphFromPrototype(subGraph, false);
    		SelectionGroup groupWithCurrentCategory = _decisionGraphEditorModel.DecisionGraph.GetSelectionGroup(Category);

    		// The copy is a standalone graph, and its first root node is taken as the copied
    		// category.
    		var copiedCategory = copiedCategoryWithSubPathes.RootNodes.FirstOrDefault() as SelectionCategory;
    		// Links the copy to the group that owns the original, so once added it sits beside the
    		// source category.
    		var groupRelation = new IdentifiableAssociation {Source = groupWithCurrentCategory, Target = copiedCategory};

    		graphWithSelectionCategory.AddSubGraph(copiedCategoryWithSubPathes, groupRelation);
            // Set last, after AddSubGraph, so code reading NewSelectionCategory finds the copy
            // already in the graph.
            _decisionGraphEditorModel.NewSelectionCategory = copiedCategory;
    	}

    	/// <summary>
    	/// called when the decisionGraphEditorModel has updated his value
    	/// </summary>
    	/// <param name="sender"></param>
    	/// <param name="e"></param>
    	private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    	{
    		switch (e.PropertyName)
    		{
    			case "CurrentSelectionCatagoryChanged":
    			case "SelectionOptionValueChanged":
    				HasSelectedOptions();
    				break;
    		}
    	}

        /// <summary>
        /// register commands and assign the command handler
        /// </summary>
        private void RegistCommands()
        {
            CopyCategoryCommand = new DelegateCommand(OnCopyCategoryCommandExecute, OnCopyCategoryCommandCanExecute);
        }

        public override void Reset()
        {
            if (_decisionGraphEditorModel != null)
            {
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
            }
            _decisionGraphEditorModel = null;

            // With the command dropped, a view still bound to it can no longer start a copy
            // against the released model.
            UnRegistCommands();

            Category = null;
        }

        /// <summary>
        /// unregist commands and command handlers
        /// </summary>
        private void UnRegistCommands()
        {
            CopyCategoryCommand = null;
        }

    	#endregion methods
	}
}
