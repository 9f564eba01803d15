/*
 * Builds a summary grid of the current device's articles and keeps the grid's selection in step
 * with the business state machine. A background task collects the racks, ordered by rack position,
 * followed by the device's other articles. A continuation on the core's scheduler stores them as
 * root items and flattens each tree, parent before children, into ItemSummaries, the list the grid
 * reads. The selection commands track the chosen items in _internalSelectedArticleItems and
 * publish them as rack, module or accessory selection messages, while context menu actions act on
 * that same list. Excel and clipboard export read ItemSummaries, and Refresh discards the trees
 * and starts a new build.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using C1.WPF.DataGrid;
	using Core;
	using Base.Prism.SelectionTool.Commands.Business;
	using Base.Tasks;
	using Base.Windows.Prism.Dialogs;
	using Business.SelectionTool.Messages;
	using Business.SelectionTool.Model;
	using Business.SelectionTool.Model.Exceptions;
	using Business.SelectionTool.States;
	using Collections.Generic;
	using Details;
	using Cyravex.Collections;
	using Microsoft.Practices.Prism.Commands;
	using State;
	using Windows.Prism;

	public class ArticleSummaryViewModel : DetailsViewModelBase
	{
		public const string SubAppModuleId = "MDC.DD.ArticleOverview";
		public string ColumnSorting { get; set; } = string.Empty;
		public string SortDirection { get; set; } = string.Empty;

		private const string XlsExtension = "xls";
		private const string XlsxExtension = "xlsx";

		private ConfiguratorCore _core;

		/// <summary>
		/// Set while a build is running; it is read and written together with _isDirty under
		/// _isDirtyLock, so a request that arrives during a build is recorded instead of starting a
		/// second build.
		/// </summary>
		private bool _createArticlesSummaryRunning;
		private ObservableCollection<SummaryItemViewModel> _flattenedSummaries;
		private bool _isDirty;

		private ObservableCollection<SummaryItemViewModel> _rootSummaries;
		private readonly object _isDirtyLock = new object();

		/// <summary>
		/// Items picked through the selection commands, in the order they were picked; the
		/// multi-selection command keeps every entry to a single Article.Type.
		/// </summary>
		private List<SummaryItemViewModel> _internalSelectedArticleItems = new List<SummaryItemViewModel>();

		public ArticleSummaryViewModel(ConfiguratorCore core) : base(SubAppModuleId)
		{
			_core = core;
			// Reading ItemSummaries here creates _flattenedSummaries as an empty collection,
			// because the roots are still null; the build continuation and Refresh then use that
			// field without a null check.
			ItemSummaries.Clear();
			DefineArticleSummaryAsync();

			RegistEvents();
			RegistCommands();
		}

		public DelegateCommand CopyToClipboardCommand { get; set; }

		public bool CreateArticlesSummaryRunning
		{
			get { return _createArticlesSummaryRunning; }
			set
			{
				_createArticlesSummaryRunning = value;
				RaisePropertyChanged(() => CreateArticlesSummaryRunning);
			}
		}

		public DataGridSelectedItemsCollection<DataGridCell> DataGridSelectedCells { get; set; }

		/// <summary>
		/// False when there is no current device; otherwise true only when the solution graph
		/// reports two or more racks for it.
		/// </summary>
		public bool DeviceHasMoreThanOneRack
		{
			get
			{
				if (_core.CurrentDevice == null)
				{
					return false;
				}

				return ServiceHelper.SolutionGraph.GetRacks(_core.CurrentDevice).Count() > 1;
			}
		}

		public DelegateCommand ExcelExportCommand { get; set; }

		/// <summary>
		/// Created on first read from the current roots; after that, Refresh and the build
		/// continuation clear and refill this same collection instance rather than replacing it.
		/// </summary>
		public ObservableCollection<SummaryItemViewModel> ItemSummaries => _flattenedSummaries ?? (_flattenedSummaries = new ObservableCollection<SummaryItemViewModel>(GetFlattenedSummaries(_rootSummaries)));

		public string ModuleDescription { get; set; }

		public DelegateCommand<SummaryItemViewModel> MultiSelectionCommand { get; private set; }

		/// <summary>
		/// Recreated empty on the first read after Refresh sets _rootSummaries to null.
		/// </summary>
		public ObservableCollection<SummaryItemViewModel> RootSummaries => _rootSummaries ?? (_rootSummaries = new ObservableCollection<SummaryItemViewModel>());

		public DelegateCommand<SummaryItemViewModel> SelectBeforeContextMenuCommand { get; set; }

		/// <summary>
		/// The getter returns the first flagged item in tree order. The setter runs the
		/// single-selection command and waits on its task, then marks the slots of the new
		/// selection; once UnregistCommands has cleared the command, assignments are ignored.
		/// </summary>
		public SummaryItemViewModel SelectedItem
		{
			get { return ItemSummaries.FirstOrDefault(item => item.IsSelected); }
			set
			{
				if (SingleSelectionCommand == null)
				{
					return;
				}
				SingleSelectionCommand.Execute(value).Wait();
				MarkSlots();
			}
		}

		public DelegateCommand<SummaryItemViewModel> SingleSelectionCommand { get; private set; }

		/// <summary>
		/// Returns an empty list when there is no core. Otherwise it returns the racks first,
		/// ordered by rack position, then every other directly contained article except OrderDelta
		/// entries and articles that carry a CreatedBySizer property.
		/// </summary>
		private IEnumerable<SummaryItemViewModel> DefineArticleSummary()
		{
			if (_core == null)
			{
				return new List<SummaryItemViewModel>();
			}

			List<Article> articlesInDevice = ServiceHelper.SolutionGraph.GetArticlesDirectlyInDevice<Article>(_core.CurrentDevice, true).ToList();

			List<SummaryItemViewModel> items = articlesInDevice.Where(article => article is Rack)
				.OrderBy(rack => RackHelper.GetRackPosition(ServiceHelper.SolutionGraph, rack as Rack))
				.Select(rack => new SummaryItemViewModel(_core, rack, 0))
				.ToList();

			// A deferred query that the AddRange below evaluates once, so the accessories always
			// follow the racks.
			IEnumerable<SummaryItemViewModel> accessories = articlesInDevice
				.Where(article => !(article is Rack) && !(article is OrderDelta) && article.GetProperty("CreatedBySizer") == null)
				.Select(article => new SummaryItemViewModel(_core, article, 0));

			items.AddRange(accessories);

			return items;
		}

		private void DefineArticleSummaryAsync()
		{
			// If a build is already running, the request only sets _isDirty; the running build's
			// continuation then calls Refresh once, so any number of requests during one build
			// collapse into one rebuild.
			lock (_isDirtyLock)
			{
				if (CreateArticlesSummaryRunning)
				{
					_isDirty = true;
					return;
				}

				CreateArticlesSummaryRunning = true;
			}

			// The build runs as a separate task, and the continuation runs on
			// _core.CurrentScheduler, where it updates the collections and raises the change
			// notifications.
			Task.Factory.StartNew(DefineArticleSummary).ExceptionHandler(ServiceHelper.Logger, this).ContinueWith(taskResult =>
			{
				// A faulted, cancelled or null result leaves the collections untouched but still
				// clears the running flag; without that, every later request would only set
				// _isDirty and no build would start again.
				if (taskResult == null || taskResult.IsFaulted || taskResult.IsCanceled || taskResult.Result == null)
				{
					// A request that arrived during the failed build still gets its rebuild.
					bool isDirtyAfterFault;
					lock (_isDirtyLock)
					{
						CreateArticlesSummaryRunning = false;
						isDirtyAfterFault = _isDirty;
						_isDirty = false;
					}
					if (isDirtyAfterFault)
					{
						Refresh();
					}
					return;
				}
				// RootSummaries recreates the root collection if Refresh set it to null; the
				// flattened items are then appended to the existing ItemSummaries instance.
				RootSummaries.AddRange(taskResult.Result);
				if (_flattenedSummaries.Count > 2)
				{
					_flattenedSummaries.RemoveAt(1);
				}
				_flattenedSummaries.AddRange(GetFlattenedSummaries(_rootSummaries));

				// Every flattened item, not only the roots, has its visibility recomputed and
				// forwards expand or collapse changes to OnItemExpandedStateChanged.
				foreach (SummaryItemViewModel i in _flattenedSummaries)
				{
					i.UpdateChildVisibility();
					i.ExpandedStateChangedAction += OnItemExpandedStateChanged;
				}

				RaisePropertyChanged(() => ItemSummaries);

				// The dirty flag is read and reset under the same lock that clears the running
				// flag: a request that arrived earlier triggers Refresh here, and one that arrives
				// after this point starts its own build.
				bool isDirtyTemp;
				lock (_isDirtyLock)
				{
					CreateArticlesSummaryRunning = false;
					isDirtyTemp = _isDirty;
					_isDirty = false;
				}
				if (isDirtyTemp)
				{
					Refresh();
				}
			}, _core.CurrentScheduler).ExceptionHandler(ServiceHelper.Logger, this);
		}

		public override void Dispose()
		{
			base.Dispose();
			// Drops the references to the core, the root items and the selection list after the
			// base cleanup.
			_core = null;
			_rootSummaries = null;
			_internalSelectedArticleItems = null;
		}

		/// <summary>
		/// Returns an empty list for null roots; otherwise it joins each root's flattened subtree
		/// in root order.
		/// </summary>
		private List<SummaryItemViewModel> GetFlattenedSummaries(IEnumerable<SummaryItemViewModel> rootSummaries)
		{
			if (rootSummaries == null)
			{
				return Enumerable.Empty<SummaryItemViewModel>().ToList();
			}
			return rootSummaries.SelectMany(GetFlattenedSummary).ToList();
		}

		/// <summary>
		/// Pre-order walk: the item, then each child's subtree in order. For a root R with children
		/// C1 and C2, where C1 has child D, the result is R, C1, D, C2.
		/// </summary>
		private static IEnumerable<SummaryItemViewModel> GetFlattenedSummary(SummaryItemViewModel summaryItem)
		{
			List<SummaryItemViewModel> resultSet = new List<SummaryItemViewModel> { summaryItem };

			if (summaryItem.SummaryItems.Any())
			{
				resultSet.AddRange(summaryItem.SummaryItems.SelectMany(GetFlattenedSummary));
			}

			return resultSet;
		}

		/// <summary>
		/// Returns the first flattened item whose article sits in the given slot, or null when none
		/// does.
		/// </summary>
		private SummaryItemViewModel GetSummaryItemViewModelForSelectedSlot(Slot selectedSlot)
		{
			if (ItemSummaries == null)
			{
				return null;
			}
			return ItemSummaries.FirstOrDefault(vm => ServiceHelper.SolutionGraph.GetSlot(vm.Article) == selectedSlot);
		}

		/// <summary>
		/// Marks only the racks in the current selection and raises nothing when no rack is
		/// selected.
		/// </summary>
		private void MarkRacks()
		{
			List<Rack> articleItems = _internalSelectedArticleItems.Where(item => item.Article is Rack).Select(item => item.Article as Rack).ToList();
			if (!articleItems.Any())
			{
				return;
			}
			_core.RaiseMarkIdentifiables(articleItems);
		}

		/// <summary>
		/// Takes the slots of the selected non-rack articles, dropping articles without a slot and
		/// duplicate slots; two selected articles in the same slot give one marked slot. Nothing is
		/// raised when no slot remains.
		/// </summary>
		private void MarkSlots()
		{
			List<Article> articleItems = _internalSelectedArticleItems.Where(item => !(item.Article is Rack) && item.Article != null).Select(item => item.Article).ToList();
			if (!articleItems.Any())
			{
				return;
			}
			List<Slot> slots = articleItems.Select(article => ServiceHelper.SolutionGraph.GetSlot(article)).Where(slot => slot != null).Distinct().ToList();
			if (!slots.Any())
			{
				return;
			}
			_core.RaiseMarkIdentifiables(slots);
		}

		/// <summary>
		/// Both export commands are enabled only while a root collection exists; Refresh nulls it
		/// until the build continuation, or any read of RootSummaries, recreates it.
		/// </summary>
		private bool OnCopyToClipboardCommandCanExecute()
		{
			return _rootSummaries != null;
		}

		private void OnCopyToClipboardCommandExecute()
		{
			ArticleSummaryExportHelper.ExportItemsToClipBoard(ItemSummaries);
		}

		private bool OnExcelExportCommandCanExecute()
		{
			return _rootSummaries != null;
		}

		private void OnExcelExportCommandExecute()
		{
			if (_rootSummaries == null)
			{
				return;
			}
			// The filter pattern is built from the xls and xlsx constants; a cancelled dialog ends
			// the export without writing.
			FileDialogFilterTuple fileDialogCsvFilterTuple = new FileDialogFilterTuple(ServiceHelper.LocaleText.GetText("MigrateMlfbsWizard.FileFilterExcel"), $"{XlsExtension};*.{XlsxExtension}");
			var dialog = ServiceHelper.DialogService.CreateSaveFileDialog(fileDialogCsvFilterTuple.FileExtension, fileDialogCsvFilterTuple.FileType);
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			// Any failure while writing is reported as the file being in use, with the chosen file
			// name in the message text.
			try
			{
				ArticleSummaryExportHelper.ExportItemsToExcel(ItemSummaries, dialog.FileName);
			}
			catch (Exception)
			{
				string detailedText = string.Format(
												ServiceHelper.LocaleText.GetText("Error.SaveFile.FileInUse.Text"),
												dialog.FileName);
				string headerText = ServiceHelper.LocaleText.GetText("Error.SaveFile.FileInUse.Header");
				ServiceHelper.DialogService.ShowMessageBox(this, detailedText, headerText, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Handles only actions whose source is the article summary. Remove acts on the article of
		/// a SummaryItemViewModel passed as additional info, and otherwise runs RemoveCommand with
		/// null; the other actions work on the current selection.
		/// </summary>
		private void OnExecuteContextActionRaised(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
		{
			if (source != ActionSource.ArticleSummary)
			{
				return;
			}

			switch (menuAction)
			{
				case ContextMenuAction.Remove:
					if (additionalInfos is SummaryItemViewModel)
					{
						new RemoveCommand().Execute(((SummaryItemViewModel)additionalInfos).Article);
						break;
					}

					new RemoveCommand().Execute(null);
					break;
				case ContextMenuAction.ChangeAccessory:
					// Only selected items whose article is a Module are passed on; without one,
					// the action does nothing.
					List<Article> listAccessories = _internalSelectedArticleItems.Where(item => item.Article is Module).Select(item => item.Article).ToList();
					if (!listAccessories.Any())
					{
						break;
					}
					_core.TryChangeAccessories(listAccessories);
					break;
				case ContextMenuAction.MarkSlot:
					MarkSlots();
					break;
				case ContextMenuAction.MarkRack:
					MarkRacks();
					break;
				case ContextMenuAction.OpenOnlineSupport:
					// Opens one support page per distinct Mlfb in the current culture; three
					// selected items where two share an Mlfb give two calls.
					List<string> mlfbs = _internalSelectedArticleItems.Select(item => item.Mlfb).Distinct().ToList();
					if (!mlfbs.Any())
					{
						break;
					}
					mlfbs.ForEach(mlfb => ServiceHelper.CommercialService.OpenSupportUrl(mlfb, ServiceHelper.CultureService.CurrentCulture));
					break;
			}
		}

		/// <summary>
		/// Expanding or collapsing one item can change which of its descendants show, so every
		/// flattened item recomputes its visibility before the grid is notified.
		/// </summary>
		private void OnItemExpandedStateChanged()
		{
			_flattenedSummaries.ForEach(rs => rs.UpdateChildVisibility());
			RaisePropertyChanged(() => ItemSummaries);
		}

		internal override void OnLocalCultureChanged(CultureInfo currentCultur)
		{
			base.OnLocalCultureChanged(currentCultur);
			// A null culture is ignored after the base handling; otherwise each root refreshes for
			// the new culture and the grid is notified.
			if (currentCultur == null)
			{
				return;
			}
			RootSummaries.ForEach(item => item.RefreshByCultureChanged());
			RaisePropertyChanged(() => ItemSummaries);
		}

		private bool OnMultiSelectionCommandCanExecute(SummaryItemViewModel selectedItem)
		{
			return selectedItem != null;
		}

		/// <summary>
		/// Toggles an item within a selection limited to one article type. If no selected item
		/// shares the clicked article's Type, the old selection is cleared first: with two modules
		/// selected, clicking a rack leaves only the rack. An item whose article Id is already
		/// listed is deselected and removed; otherwise it is selected and added. The resulting list
		/// is then published and the commands refreshed.
		/// </summary>
		private void OnMultiSelectionCommandExecute(SummaryItemViewModel selectedItem)
		{
			if (selectedItem == null || null == selectedItem.Article)
			{
				return;
			}
			if (_core == null)
			{
				return;
			}

			// Remove a selection in other articletype category
			if (!_internalSelectedArticleItems.Any(item => (null != item.Article) && item.Article.Type == selectedItem.Article.Type))
			{
				_internalSelectedArticleItems.ForEach(item => item.IsSelected = false);
				_internalSelectedArticleItems = new List<SummaryItemViewModel>();
			}

			SummaryItemViewModel itemInList = _internalSelectedArticleItems.FirstOrDefault(item => item.Article.Id == selectedItem.Article.Id);
			if (itemInList == null)
			{
				selectedItem.IsSelected = true;
				if (_internalSelectedArticleItems == null)
				{
					_internalSelectedArticleItems = new List<SummaryItemViewModel> { selectedItem };
				}
				else
				{
					_internalSelectedArticleItems.Add(selectedItem);
				}
			}
			else
			{
				selectedItem.IsSelected = false;
				if (_internalSelectedArticleItems != null)
				{
					_internalSelectedArticleItems.Remove(selectedItem);
				}
				else
				{
					_internalSelectedArticleItems = new List<SummaryItemViewModel> { selectedItem };
				}
			}

			SelectArticleInBusinessContext(_internalSelectedArticleItems.ToArray());
			RefreshCommand();
		}

		private bool OnSelectBeforeContextMenuCommandCanExecute(SummaryItemViewModel summaryItem)
		{
			return (summaryItem != null && null != summaryItem.Article);
		}

		/// <summary>
		/// Right-clicking an item that is already selected keeps the whole selection, so a
		/// multi-selection survives opening the context menu; an unselected item replaces the
		/// selection through the single-selection command, which is waited on.
		/// </summary>
		private void OnSelectBeforeContextMenuCommandExecute(SummaryItemViewModel summaryItem)
		{
			if (summaryItem == null || null == summaryItem.Article)
			{
				return;
			}

			if (summaryItem.IsSelected)
			{
				RaisePropertyChanged(() => SelectedItem);
				return;
			}

			SingleSelectionCommand?.Execute(summaryItem).Wait();
		}

		private bool OnSingleSelectionCommandCanExecute(SummaryItemViewModel selectedItem)
		{
			return (selectedItem != null);
		}

		/// <summary>
		/// Clears the flags of every tracked item, then makes the clicked item the only entry and
		/// publishes it.
		/// </summary>
		private void OnSingleSelectionCommandExecute(SummaryItemViewModel selectedItem)
		{
			if (selectedItem == null || null == selectedItem.Article)
			{
				return;
			}
			if (_core == null)
			{
				return;
			}
			if (_internalSelectedArticleItems != null)
			{
				_internalSelectedArticleItems.ForEach(item => item.IsSelected = false);
			}
			selectedItem.IsSelected = true;
			_internalSelectedArticleItems = new List<SummaryItemViewModel>() { selectedItem };

			SelectArticleInBusinessContext(_internalSelectedArticleItems.ToArray());
			RefreshCommand();
		}

		/// <summary>
		/// Handles slot selections from the state machine by flagging the matching item and
		/// clearing every other flag in ItemSummaries; _internalSelectedArticleItems stays
		/// unchanged and nothing is sent back.
		/// </summary>
		private void OnSlotSelected(SlotsSelectedState slotsSelectedState)
		{
			Slot selectedSlot = slotsSelectedState.Slot;
			if (selectedSlot == null)
			{
				return;
			}

			SummaryItemViewModel selectedItem = GetSummaryItemViewModelForSelectedSlot(selectedSlot);
			if (selectedItem != null)
			{
				SelectItemInternal( selectedItem);
				RaisePropertyChanged(() => SelectedItem);
			}
		}

		public override void Refresh()
		{
			base.Refresh();
			_flattenedSummaries.ForEach(item => item.IsVisible = false);
			_flattenedSummaries.Clear();
			foreach (SummaryItemViewModel rootSummary in RootSummaries)
			{
				rootSummary.ExpandedStateChangedAction -= OnItemExpandedStateChanged;
				rootSummary.Reset();
			}
			_rootSummaries = null;
			DefineArticleSummaryAsync();
		}

		/// <summary>
		/// Creates all five commands; UnregistCommands sets the same five to null, which the
		/// SelectedItem setter and the context-menu handler check for.
		/// </summary>
		internal sealed override void RegistCommands()
		{
			base.RegistCommands();
			SingleSelectionCommand = new DelegateCommand<SummaryItemViewModel>(OnSingleSelectionCommandExecute, OnSingleSelectionCommandCanExecute);
			MultiSelectionCommand = new DelegateCommand<SummaryItemViewModel>(OnMultiSelectionCommandExecute, OnMultiSelectionCommandCanExecute);
			SelectBeforeContextMenuCommand = new DelegateCommand<SummaryItemViewModel>(OnSelectBeforeContextMenuCommandExecute, OnSelectBeforeContextMenuCommandCanExecute);
			ExcelExportCommand = new DelegateCommand(OnExcelExportCommandExecute, OnExcelExportCommandCanExecute);
			CopyToClipboardCommand = new DelegateCommand(OnCopyToClipboardCommandExecute, OnCopyToClipboardCommandCanExecute);
		}

		/// <summary>
		/// Subscribes to context menu actions and slot selections; UnregistEvents removes both
		/// handlers.
		/// </summary>
		internal sealed override void RegistEvents()
		{
			base.RegistEvents();
			ContextMenuHelper.ExecuteContextAction += OnExecuteContextActionRaised;
			ServiceHelper.BusinessStateMachine.Subscribe<SlotsSelectedState>(OnSlotSelected);
		}

		/// <summary>
		/// Publishes only when all articles share exactly one Type and that type is Rack, Module or
		/// Accessory; a mixed selection, such as a module plus an accessory, or any other type
		/// sends nothing.
		/// </summary>
		private void SelectArticleInBusinessContext(params SummaryItemViewModel[] summaryItems)
		{
			if ((summaryItems == null) || !summaryItems.Any())
			{
				return;
			}
			var articles = summaryItems.Select(item => item.Article).ToList();
			var articleTypes = articles.Select(item => item.Type).Distinct().ToList();
			if (articleTypes.Count() != 1)
			{
				return;
			}
			string typeToSelect = articleTypes.FirstOrDefault();
			switch (typeToSelect)
			{
				case "Rack":
					ServiceHelper.BusinessStateMachine.Process(new RackSelectedMessage(this, articles.OfType<Rack>()));
					break;
				case "Module":
					ServiceHelper.BusinessStateMachine.Process(new ModuleSelectedMessage(this, articles.OfType<Module>()));
					break;
				case "Accessory":
					ServiceHelper.BusinessStateMachine.Process(new AccessorySelectedMessage(this, articles.OfType<Accessory>()));
					break;
			}
		}

		private void SelectItemInternal(SummaryItemViewModel selectedItem)
		{
			if (ItemSummaries != null)
			{
				ItemSummaries.ForEach(item => item.IsSelected = false);
			}

			selectedItem.IsSelected = true;
		}

		internal override void UnregistCommands()
		{
			base.UnregistCommands();
			SingleSelectionCommand = null;
			MultiSelectionCommand = null;
			SelectBeforeContextMenuCommand = null;
			ExcelExportCommand = null;
			CopyToClipboardCommand = null;
		}

		internal override void UnregistEvents()
		{
			base.UnregistEvents();
			ContextMenuHelper.ExecuteContextAction -= OnExecuteContextActionRaised;
			ServiceHelper.BusinessStateMachine.Unsubscribe<SlotsSelectedState>(OnSlotSelected);
		}
	}
}
