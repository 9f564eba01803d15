/*
 * Wraps one decision graph and a graph-type string in a DecisionGraphEditorModel, then builds two
 * child view models that share that single model: an editor area and a selection result list.
 * Model property changes that mean an option value or the graph itself changed are passed on to
 * listeners as DecisionGraphChanged. RefreshDecsionGraphEditor puts a new graph into the model and
 * refreshes both children. Reset tears down the children first and the model last, and after that
 * a refresh does nothing.
 */
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorResultArea;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel
{
    public class DecisionGraphEditorViewModel : ViewModelBase
    {
    	#region fields

    	/// <summary>
    	/// Shared by this class and both child areas. It is null after Reset, which
    	/// RefreshDecsionGraphEditor checks before doing anything.
    	/// </summary>
    	private DecisionGraphEditorModel _decisionGraphEditorModel;

    	#endregion fields

    	#region ctors

    	public DecisionGraphEditorViewModel(IDecisionGraph decisionGraph, string decisionGraphType)
    	{
    		_decisionGraphEditorModel = new DecisionGraphEditorModel(decisionGraphType) {DecisionGraph = decisionGraph};
    		// The handler is attached after the initializer has set DecisionGraph, so that first
    		// assignment is never passed on as DecisionGraphChanged.
    		_decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;
    		_decisionGraphEditorModel.RefreshFilterProperties();

    		// Runs after the model is set up, because both child constructors receive the same
    		// model and read from it at once.
    		CreateDecsionGraphEditorAreas();
        }

    	public EditorAreaViewModel EditorArea { get; private set; }

        public SelectionListViewModel SelectionResultArea { get; private set; }

        #endregion ctors

        #region events

        /// <summary>
        /// event handler for DecisionGraphChanged event
        /// </summary>
        /// <param name="decisionGraph"></param>
        public delegate void DecisionGraphChangedEventHandler(IDecisionGraph decisionGraph);

        /// <summary>
        /// this event is fired when the DecisionGraph will change
        /// </summary>
        public event DecisionGraphChangedEventHandler DecisionGraphChanged;

        #endregion events

        #region methods

        private void CreateDecsionGraphEditorAreas()
        {
            EditorArea = new EditorAreaViewModel(_decisionGraphEditorModel);
            SelectionResultArea = new SelectionListViewModel(_decisionGraphEditorModel);
        }

        public override void Dispose()
        {
            Reset();
        }

        private void OnDecisionGraphChanged(IDecisionGraph decisionGraph)
        {
            // The event is raised only when at least one handler is attached; otherwise the change
            // is dropped.
            if (DecisionGraphChanged != null)
            {
                DecisionGraphChanged(decisionGraph);
            }
        }

        /// <summary>
        /// called, when the model's property has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // All four names mean the graph content changed; any other property name is
                // ignored here.
                case "RemoveAllSelectionOptionValue":
                case "RemoveSelectionOptionValue":
                case "SelectionOptionValueChanged":
                case "DecisionGraph":
                    OnDecisionGraphChanged(_decisionGraphEditorModel.DecisionGraph);
                    break;
            }
        }

        /// <summary>
        /// a new decisionGraph is used
        /// refresh all areas
        /// </summary>
        /// <param name="decisionGraph"></param>
        public void RefreshDecsionGraphEditor(IDecisionGraph decisionGraph)
        {
            // After Reset the model is null, so a later refresh stops here instead of touching the
            // cleared areas.
            if (_decisionGraphEditorModel == null)
            {
                return;
            }

            _decisionGraphEditorModel.DecisionGraph = decisionGraph;//neue Geräteliste wird gesetzt
            
            _decisionGraphEditorModel.RefreshFilterProperties();

            // Both areas are refreshed only after the model holds the new graph and its refreshed
            // filter properties, so they read the new state.
            EditorArea.Refresh();
            SelectionResultArea.Refresh();
        }

        public override void Reset()
        {
            // Children are reset before the model so they let go of it first;
            // SelectionListViewModel.Reset, for one, detaches its own handler from the model.
            if (SelectionResultArea != null)
            {
                SelectionResultArea.Reset();
            }
            SelectionResultArea = null;

            if (EditorArea != null)
            {
                EditorArea.Reset();
            }
            EditorArea = null;

            if (_decisionGraphEditorModel != null)
            {
                // Detaching before the model's own Reset keeps this object from passing on
                // anything the model raises while it is being reset.
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
                _decisionGraphEditorModel.Reset();
            }
            _decisionGraphEditorModel = null;
        }

        #endregion methods
    }
}
