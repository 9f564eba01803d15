/*
 * Builds the result list of the editor: each option with a "Value" key whose group type matches
 * the model's graph type becomes a SelectionListItemViewModel. It also asks the evaluation service
 * for the identifiers that still pass the graph's filters and stores them in a fresh solution
 * graph as the model's ResultSubGraph. Depending on the device family's ShowArticles property,
 * these go in as plain devices or as articles grouped under devices. A value change or removal
 * reported by the model rebuilds both the subgraph and the list, while Refresh rebuilds only the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorResultArea
{
    public class SelectionListViewModel : ViewModelBase
    {
    	#region fields

    	private DecisionGraphEditorModel _decisionGraphEditorModel;
    	private ObservableCollection<SelectionListItemViewModel> _selectionOptionList;

    	#endregion fields

    	#region ctors

    	public SelectionListViewModel(DecisionGraphEditorModel decisionGraphEditorModel)
    	{
    		_decisionGraphEditorModel = decisionGraphEditorModel;

    		_decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;

    		CreateSubGraph();
    
    		RefreshSelectionList();
    	}

    	#endregion ctors

    	#region properties

    	public ObservableCollection<SelectionListItemViewModel> SelectionOptionList
    	{
    		get { return _selectionOptionList ?? (_selectionOptionList = new ObservableCollection<SelectionListItemViewModel>()); }
    	}

    	#endregion properties

    	#region methods

    	private void AddPossibleItemsToSubGraph(IEnumerable<string> possibleSubGraphItems, ISolutionGraph subGraph, bool showArticles)
    	{
    		// The exception leaves the model's ResultSubGraph as it was, because CreateSubGraph
    		// assigns it only after this method returns.
    		if (subGraph == null)
    		{
    			throw new DecisionGraphEditorException("sub graph is null");
    		}

    		Project subGraphProject = subGraph.GetProjects(subGraph.GetSolution()).FirstOrDefault();
    		if (subGraphProject == default(Project))
    		{
    			throw new DecisionGraphEditorException("no project");
    		}

    		if (!showArticles)
    		{
    			// Each identifier becomes its own device and is passed as both string arguments of
    			// CreateDevice.
    			foreach (string possibleSubGraphItem in possibleSubGraphItems)
    			{
    				subGraph.CreateDevice(subGraphProject, possibleSubGraphItem, possibleSubGraphItem);
    			}
    		}
    		else
    		{
    			foreach (string possibleSubGraphArticleItem in possibleSubGraphItems)
    			{
    				// First throws InvalidOperationException when the product service knows no
    				// device type for the article; only the first type name is used.
    				var deviceType = _decisionGraphEditorModel.ProductService.GetDeviceTypesForArticle(possibleSubGraphArticleItem).Select(dt => dt.Name).First();
    				Device existingDevice = subGraph.GetDevices(subGraphProject).FirstOrDefault(n => n.DeviceTypeId == deviceType);
    				// Articles with the same device type share one device. Articles A1 and A2,
    				// both of type T, give one device T with modules A1 and A2, and CreateModule
    				// is called once for each occurrence in the input.
    				if (default(Device) == existingDevice)
    				{
    					Device device = subGraph.CreateDevice(subGraphProject, deviceType, deviceType);
    					subGraph.CreateModule(device, possibleSubGraphArticleItem);
    				}
    				else
    				{
    					subGraph.CreateModule(existingDevice, possibleSubGraphArticleItem);
    				}
    			}
    		}
    	}

    	private void ClearOldSelectionOptionList()
    	{
    		foreach (SelectionListItemViewModel selectionListItemViewModel in SelectionOptionList)
    		{
    			// Each item is reset before removal so it gives up its references to the model and
    			// its option.
    			selectionListItemViewModel.Reset();
    		}
    		SelectionOptionList.Clear();
    	}

    	/// <summary>
    	/// abgefragten möglichen Produkte in Project SubGraph legen
    	/// </summary>
    	private void CreateSubGraph()
    	{
    		if (_decisionGraphEditorModel == null)
    		{
    			return;
    		}

    		DeviceFamily deviceFamily = _decisionGraphEditorModel.DecisionGraph.GetDeviceFamily();
    		if (null == deviceFamily)
    		{
    			throw new DecisionGraphEditorException("deviceFamily is null.");
    		}

    		// A missing key and a value that is not a string both end in the exception below.
    		string showArticlesValue = deviceFamily.Properties.GetKeyValue("ShowArticles") as string;
    		if (showArticlesValue == null)
    		{
    			throw new DecisionGraphEditorException("no given \"ShowArticle\" property.");
    		}

    		// Convert.ToBoolean accepts "true" or "false" in any letter case and throws
    		// FormatException for any other text.
    		bool showArticles = Convert.ToBoolean(showArticlesValue);

    		IEnumerable<string> possibleSubGraphItems = _decisionGraphEditorModel.DecisionGraphEvaluationService.GetFilteredIdentifiables(_decisionGraphEditorModel.DecisionGraph, ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture);
    		// A new graph is made on every call and replaces the model's previous ResultSubGraph.
    		ISolutionGraph subGraph = SolutionFactory.CreateGraphWithSolutionAndProject("SubGraphSolution", "SubGraphProject");

    		AddPossibleItemsToSubGraph(possibleSubGraphItems, subGraph, showArticles);
    		_decisionGraphEditorModel.ResultSubGraph = subGraph;
    	}

        public override void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// called whenever the internal model is udpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "RemoveAllSelectionOptionValue":
                case "RemoveSelectionOptionValue":
                case "SelectionOptionValueChanged":
                    {
                        // Old items are released first, then the subgraph is rebuilt, then the
                        // list is filled again; this order matters because RefreshSelectionList
                        // only appends.
                        ClearOldSelectionOptionList();

                        CreateSubGraph();

                        RefreshSelectionList();                       

                        break;
                    }
            }
        }

        public override void Refresh()
        {
            // Unlike a value change, this keeps the current ResultSubGraph and rebuilds only the
            // list.
            ClearOldSelectionOptionList();

            RefreshSelectionList();
        }

        /// <summary>
        /// Appends without clearing, so callers clear the list first, and the constructor starts
        /// from an empty one. An option is kept only if it has a "Value" key and its group's
        /// SelectionGroupType equals DecisionGraphType. ToList runs the query once, before any item
        /// is built.
        /// </summary>
        public void RefreshSelectionList()
        {
            //only select all leafs
            var leafSelectionOptions = (from selectionOption in _decisionGraphEditorModel.DecisionGraph.GetSelectionOptions()
                                       let suitableGroup = _decisionGraphEditorModel.DecisionGraph.GetSelectionGroup(selectionOption)
                                       where selectionOption.Properties.ContainsKey("Value") && suitableGroup.SelectionGroupType == _decisionGraphEditorModel.DecisionGraphType
                                       select selectionOption).ToList();

            // Group and category are looked up again for each option so each item can build its
            // caption.
            SelectionOptionList.AddRange(from option in leafSelectionOptions
                                        select new SelectionListItemViewModel(_decisionGraphEditorModel.DecisionGraph.GetSelectionGroup(option),
                                                                            _decisionGraphEditorModel.DecisionGraph.GetSelectionCategory(option),
                                                                            option,
                                                                            _decisionGraphEditorModel));
        }

        public override void Reset()
        {
            ClearOldSelectionOptionList();

            // Because the field is nulled, the lazy getter hands out a new, empty collection if
            // the list is read again.
            _selectionOptionList = null;

            if (_decisionGraphEditorModel != null)
            {
                // Detached last, so no model notification can rebuild the list after it has been
                // cleared.
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
            }
            _decisionGraphEditorModel = null;
        }

    	#endregion methods
	}
}
