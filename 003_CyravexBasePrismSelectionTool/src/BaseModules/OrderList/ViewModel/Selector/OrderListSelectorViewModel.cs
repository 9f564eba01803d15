/*
 * Builds the selector panel for an order list: a tree of selector items rooted at the solution, a
 * button caption naming the current selections, and a configuration-option area. The constructor
 * subscribes to the model's PropertyChanged and builds the tree before the caption, because
 * article-container names are looked up in that tree. Every model change rebuilds the tree, and a
 * change named "OrderListSelectionChanged" also rebuilds the caption. Reset unsubscribes and
 * clears the tree, caption and commands, and Dispose only calls Reset.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector
{
	/// <summary>
	///     Class OrderListSelectorViewModel
	/// </summary>
	internal class OrderListSelectorViewModel : ViewModelBase
	{

		#region Fields

		private readonly OrderListModel _orderListModel;

		private string _selectionButtonText;

		private List<OrderListSelectorItemViewModel> _selectorTreeViewModels;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		///     Initializes a new instance of the <see cref="OrderListSelectorViewModel" /> class.
		/// </summary>
		/// <param name="orderListModel">The order list model.</param>
		public OrderListSelectorViewModel(OrderListModel orderListModel)
		{
			_orderListModel = orderListModel;
			_orderListModel.PropertyChanged += OnOrderListModelChanged;

			// DefineSelectors must run before CreateSelectionText, since
			// GetArticleContainerViewModel searches SelectorTreeViewModels; with an empty tree,
			// article containers would be left out of the caption.
			DefineSelectors();
			CreateCommands();
			CreateSelectionText();

			// If any Device in the solution graph has the "ConfigurationControl" boolean property
			// set, the area is built for Product options, otherwise for Classification;
			// CurrentDevice is left null.
			var hasAnyDeviceConfigurationControl = CheckDevicesForConfigurationControl();
			var metaInfo = new ConfigurationOptionsMetaInfo(OrderListModel.LocaleText, OrderListModel.SolutionGraph,
			                                                OrderListModel.ChangeTracking, false, OrderListModel.ProductService)
			               {
				               ConfigurationOptionType = hasAnyDeviceConfigurationControl
					                                       ? ConfigurationOptionType.Product
					                                       : ConfigurationOptionType.Classification, CurrentDevice = null
			               };

			ConfigurationOptionArea = ConfigurationOptionFactory.GetConfigurationOptionArea(metaInfo);
		}

		private bool CheckDevicesForConfigurationControl()
		{
			// Any stops at the first matching device and yields false when the graph has no
			// devices.
			return OrderListModel.SolutionGraph.GetIdentifiables<Device>().Any(device => device.GetBooleanPropery("ConfigurationControl"));
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the configuration option area.
		/// </summary>
		/// <value>
		/// The configuration option area.
		/// </value>
		public IConfigurationOptionArea ConfigurationOptionArea { get; }

		/// <summary>
		///     Definiert den Wert für FilterClean.
		/// </summary>
		public ICommand FilterClean { get; set; }

		/// <summary>
		///     Definiert den Wert für OrderListModel.
		/// </summary>
		public OrderListModel OrderListModel
		{
			get
			{
				return _orderListModel;
			}
		}

		/// <summary>
		///     Gets or sets the name of the selection button.
		/// </summary>
		/// <value>
		///     The name of the selection button.
		/// </value>
		public string SelectionButtonText
		{
			get
			{
				return _selectionButtonText;
			}
			set
			{
				_selectionButtonText = value;
				RaisePropertyChanged(() => SelectionButtonText);
			}
		}

		/// <summary>
		///     Gets the selector opening.
		/// </summary>
		/// <value>
		///     The selector opening.
		/// </value>
		public ICommand SelectorOpening { get; private set; }

		/// <summary>
		///     Definiert den Wert für SelectorTreeViewModels.
		/// </summary>
		public List<OrderListSelectorItemViewModel> SelectorTreeViewModels
		{
			get
			{
				// Created on first read, so callers never get null; Reset clears this same list
				// instance rather than replacing it.
				return _selectorTreeViewModels ?? (_selectorTreeViewModels = new List<OrderListSelectorItemViewModel>());
			}
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		///     Dispose by override
		/// </summary>
		public override void Dispose()
		{
			Reset();
		}

		/// <summary>
		///     Resets and clears the bindings to the UI
		/// </summary>
		public override void Reset()
		{
			// Unsubscribing first stops later model changes from rebuilding the tree after the
			// reset.
			_orderListModel.PropertyChanged -= OnOrderListModelChanged;
			ResetSelectorTreeViewModel();
			// Setting through the property raises PropertyChanged, so a bound button clears its
			// caption.
			SelectionButtonText = null;
			SelectorOpening = null;
			FilterClean = null;
		}

		#endregion

		#region Methods

		/// <summary>
		///     Creates the commands.
		/// </summary>
		private void CreateCommands()
		{
			// Neither command gets a CanExecute predicate, so both stay enabled.
			SelectorOpening = new DelegateCommand(OnSelectorOpening);
			FilterClean = new DelegateCommand(OnFilterClean);
		}

		private void CreateSelectionText()
		{
			var selectionTextBuilder = new StringBuilder();

			// Only Device and ArticleContainer entries add text; each one except the last is
			// followed by ", ". For selections [Device "A", ArticleContainer shown as "B"] the
			// caption is "A, B". Containers with no matching tree node add nothing.
			for (var index = 0; index < _orderListModel.OrderListSelections.Count; index++)
			{
				if (index == _orderListModel.OrderListSelections.Count - 1)
				{
					if (_orderListModel.OrderListSelections[index] is Device)
					{
						selectionTextBuilder.Append(_orderListModel.OrderListSelections[index].Name);
					}

					if (_orderListModel.OrderListSelections[index] is ArticleContainer)
					{
						var articleContainerViewModel = GetArticleContainerViewModel(_orderListModel.OrderListSelections[index] as ArticleContainer);

						if (articleContainerViewModel != null)
						{
							selectionTextBuilder.Append(articleContainerViewModel.Name);
						}
					}
				}
				else
				{
					if (_orderListModel.OrderListSelections[index] is Device)
					{
						selectionTextBuilder.Append(_orderListModel.OrderListSelections[index].Name + ", ");
					}

					if (_orderListModel.OrderListSelections[index] is ArticleContainer)
					{
						var articleContainerViewModel = GetArticleContainerViewModel(_orderListModel.OrderListSelections[index] as ArticleContainer);

						if (articleContainerViewModel != null)
						{
							selectionTextBuilder.Append(articleContainerViewModel.Name + ", ");
						}
					}
				}
			}

			// An empty builder gives null rather than an empty string, so no selections means no
			// caption.
			SelectionButtonText = selectionTextBuilder.Length < 1 ? null : selectionTextBuilder.ToString();
		}

		/// <summary>
		///     Defines the selectors.
		/// </summary>
		private void DefineSelectors()
		{
			var solution = _orderListModel.SolutionGraph.GetSolution();

			// The tree has one root, built from the solution; its child nodes come from that root
			// view model.
			SelectorTreeViewModels.Add(new OrderListSelectorProjectViewModel(solution, _orderListModel));
		}

		private OrderListSelectorArticleContainerViewModel GetArticleContainerViewModel(ArticleContainer articleContainer)
		{
			// Flattens every root's subtree and compares each container node's ArticleContainer
			// with == against the argument; returns null when none matches.
			return
				SelectorTreeViewModels.SelectMany(s => s.GetAsFlatList())
				                      .OfType<OrderListSelectorArticleContainerViewModel>()
				                      .FirstOrDefault(s => s.ArticleContainer == articleContainer);
		}

		private void OnFilterClean()
		{
			// ToList copies the selections, so the command works on a snapshot; setting "IsOrder"
			// to false on each selected item is how the filter is cleared.
			var selectedDevices = _orderListModel.OrderListSelections.ToList<Identifiable>();

			var cmd = new UpdatePropertyCommand {Identifiables = selectedDevices, PropertyName = "IsOrder", PropertyValue = false};
			cmd.Execute(null);
		}

		/// <summary>
		///     Called when [order list model changed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
		private void OnOrderListModelChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any model property change, not only selection changes, rebuilds the whole tree and
			// disposes the old item view models.
			OnSelectorOpening();

			if (e.PropertyName == "OrderListSelectionChanged")
			{
				CreateSelectionText();
			}
		}

		private void OnSelectorOpening()
		{
			// Each old item is disposed before the list is cleared, then a fresh tree is built
			// from the current solution.
			ResetSelectorTreeViewModel();
			DefineSelectors();
		}

		/// <summary>
		///     Resets the selector tree view model.
		/// </summary>
		private void ResetSelectorTreeViewModel()
		{
			foreach (var selector in SelectorTreeViewModels)
			{
				selector.Dispose();
			}

			SelectorTreeViewModels.Clear();
		}

		#endregion

	}
}
