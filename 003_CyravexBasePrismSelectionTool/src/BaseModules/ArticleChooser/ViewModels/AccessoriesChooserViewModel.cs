/*
 * Builds an accessory chooser for a set of main article numbers. Refresh resolves one shared
 * accessory type from those numbers, either on a worker task or inline depending on the meta
 * infos. It then fills the group view models and preselects either a group or the summary area.
 * Before the groups are built, the type's selection is restored from graph path values stored on
 * slot modules, filtered by the first slot's device, and restored again from saved path values, a
 * cached earlier choice or the articles already in the first slot. Group, summary flag and option
 * changes are reported through SelectionChanged, Finished fires when no single type resolves, and
 * Reset detaches the option handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Tasks;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
	/// <summary>
	/// Implements IAccessorySelector through SelectedAccessories and SelectedGraphPathValues, both
	/// of which return empty sequences until an accessory type item has been set.
	/// </summary>
	public class AccessoriesChooserViewModel : ViewModelBase, IAccessorySelector
	{
		#region Constants

		public const string AccessoriesTypesBasePath = @"Other\ModuleAccessories.capd";
		/// <summary>
		/// Text ids exposed through InfoTextId when setup stops early, for example when the
		/// resolved type has no groups or the numbers do not share one type.
		/// </summary>
		public const string EmptyAccessoriesTypes = "MDC.AccessoriesChooser.EmptyTypes";
		public const string AccessoriesTypesFileNotFound = "MDC.AccessoriesChooser.TypesFileNotFound";
		public const string NoSameAccessoriesTypesFound = "MDC.AccessoriesChooser.NoSameAccessories";

		#endregion

		#region Fields

		private readonly IEnumerable<string> _mainArticleMlfbs;
		private readonly ArticleChooserMetaInfos _metaInfos;

		private ObservableCollection<AccessoryGroupViewModel> _accessoriesGroups;
		/// <summary>
		/// Set when the selection was restored from the first slot's articles;
		/// DefineAccessoriesChooserArea then preselects the group the service marks as selected and
		/// skips the cached-choice logic.
		/// </summary>
		private bool _comeAccessoriesChooserFromSlot;
		private bool _createAccessoryChoiceRunning;
		private string _infoTextId;
		private bool _isSummaryAreaSelected;

		#endregion

		#region Constructors

		public AccessoriesChooserViewModel(IEnumerable<string> mainArticleMlfbs, ArticleChooserMetaInfos metaInfos)
		{
			_mainArticleMlfbs = mainArticleMlfbs;
			_metaInfos = metaInfos;

			SelectGroupCommand = new DelegateCommand<AccessoryGroupViewModel>(OnSelectGroupCommandExecute, OnSelectGroupCommandCanExecute);
		}

		#endregion

		#region Events

		public event Action Finished;
		public event Action SelectionChanged;

		#endregion

		#region Commands

		public DelegateCommand<AccessoryGroupViewModel> SelectGroupCommand { get; private set; }

		#endregion

		#region Properties

		public ObservableCollection<AccessoryGroupViewModel> AccessoriesGroups
		{
			// Created lazily so bindings always receive a collection, even before Refresh has
			// added any groups.
			get { return _accessoriesGroups ?? (_accessoriesGroups = new ObservableCollection<AccessoryGroupViewModel>()); }
		}

		public bool AccessoriesGroupsVisible
		{
			get { return _metaInfos.AccessoriesGroupsVisible; }
		}

		public string AccessoryType
		{
			get { return AccessoryTypeItem?.AccessoryType; }
		}

		public AccessoryTypeItem AccessoryTypeItem { get; private set; }

		public bool CreateAccessoryChoiceRunning
		{
			get { return _createAccessoryChoiceRunning; }

			set
			{
				_createAccessoryChoiceRunning = value;
				RaisePropertyChanged(() => CreateAccessoryChoiceRunning);
			}
		}

		public string InfoTextId
		{
			get { return _infoTextId; }

			set
			{
				_infoTextId = value;
				RaisePropertyChanged(() => InfoTextId);
			}
		}

		public bool IsSummaryAreaSelected
		{
			get { return _isSummaryAreaSelected; }

			set
			{
				_isSummaryAreaSelected = value;
				RaisePropertyChanged(() => IsSummaryAreaSelected);

				// Clearing the flag only notifies; setting it clears the item's group so
				// SelectedAccessoryGroup becomes null.
				if (!_isSummaryAreaSelected)
				{
					return;
				}

				AccessoryTypeItem.SwitchAccessoryGroup(null);
				RaisePropertyChanged(() => SelectedAccessoryGroup);
				RaiseSelectionChanged();
			}
		}

		public IEnumerable<string> SelectedAccessories
		{
			get { return AccessoryTypeItem == null ? Enumerable.Empty<string>() : AccessoryTypeItem.GetArticles(); }
		}

		public AccessoryGroupViewModel SelectedAccessoryGroup
		{
			// Matches the item's selected business group to its view model by reference, so it
			// yields null when no group or the summary is selected.
			get { return AccessoriesGroups.FirstOrDefault(a => a.AccessoryGroup == AccessoryTypeItem.SelectedAccessoryGroup); }

			set
			{
				var accessoryGroup = value?.AccessoryGroup;
				AccessoryTypeItem.SwitchAccessoryGroup(accessoryGroup);

				// Reads back through the getter, so only the view model matching the group just
				// switched to is refreshed, and none when value was null.
				SelectedAccessoryGroup?.Refresh();

				RaisePropertyChanged(() => SelectedAccessoryGroup);

				RaiseSelectionChanged();
				// Keeps the summary flag the inverse of the group; assigning null opens the
				// summary, which clears the group again and raises SelectionChanged a second time.
				IsSummaryAreaSelected = SelectedAccessoryGroup == null;
			}
		}

		public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> SelectedGraphPathValues
		{
			get { return AccessoryTypeItem == null ? Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>() : AccessoryTypeItem.AccessoryTypeReader.GetGraphPathValues(GraphPathValuesSelectMode.SelectMode); }
		}

		#endregion

		#region Methods

		public bool ApplySelectionCommandCanExecute()
		{
			return SelectedAccessoryGroup != null;
		}

		private void DefineAccessoriesChooserArea(AccessoryTypeItem accessoryTypeItem)
		{
			// Items without a type are ignored. The handler is attached before the group check so
			// that Reset can detach it even when there are no groups.
			if (string.IsNullOrEmpty(accessoryTypeItem?.AccessoryType))
			{
				return;
			}

			AccessoryTypeItem = accessoryTypeItem;
			AccessoryTypeItem.OptionChanged += OnAccessoryOptionChanged;

			if (AccessoryTypeItem.AccessoryGroups == null)
			{
				InfoTextId = EmptyAccessoriesTypes;
				return;
			}

			var existingAccessoryChoice = _metaInfos.AccessoryTypeService.GetExistingAccessoryChoice(AccessoryTypeItem.AccessoryType);
			// A product property on the type that disables reuse of the cached choice.
			if (_metaInfos.ProductService.GetPropertyValueById(AccessoryTypeItem.AccessoryType, "DontCacheAccessoriesSelection", false).AsBool())
			{
				existingAccessoryChoice = null;
			}

			// Order matters: slot path values are restored first, then the graph is filtered to
			// the first slot's device, then the selection is restored again, which may set the
			// from-slot flag read below.
			SetAccessoryTypeItemsGraphPathValues();
			FilterAccessoriesTypeGraph();
			EditAccessoriesTypeGraphBySelectedSlots(existingAccessoryChoice);

			foreach (var accessoryGroup in AccessoryTypeItem.AccessoryGroups)
			{
				AccessoriesGroups.Add(new AccessoryGroupViewModel(AccessoryTypeItem, accessoryGroup, _metaInfos.AccessoryTypeService, _metaInfos.ConfigurationWizardService));
			}

			if (_comeAccessoriesChooserFromSlot)
			{
				SelectedAccessoryGroup = AccessoriesGroups.FirstOrDefault(item => _metaInfos.AccessoryTypeService.IsSelectedAccessoryGroup(item.AccessoryGroup));
				return;
			}

			// With a cached choice, the group with the stored id wins, else the service's selected
			// group; without one, a single group is auto-selected and several groups open the
			// summary.
			if (existingAccessoryChoice != null)
			{
				IsSummaryAreaSelected = false;
				var selectedAccessoryGroup = AccessoriesGroups.FirstOrDefault(item => item.AccessoryGroup.Id == existingAccessoryChoice.SelectedGroupId);
				if (selectedAccessoryGroup != null)
				{
					SelectedAccessoryGroup = selectedAccessoryGroup;
				}
				else
				{
					SelectedAccessoryGroup = AccessoriesGroups.FirstOrDefault(item => _metaInfos.AccessoryTypeService.IsSelectedAccessoryGroup(item.AccessoryGroup));
				}
			}
			else if (AccessoriesGroups.Count == 1)
			{
				SelectedAccessoryGroup = AccessoriesGroups.FirstOrDefault();
			}
			else
			{
				IsSummaryAreaSelected = true;
			}
		}

		private void EditAccessoriesTypeGraphBySelectedSlots(AccessoriesSelectionItem accessoryChoice)
		{
			// When the type saves graph path values, the stored values take precedence and neither
			// the cached choice nor the slots are consulted.
			if (_metaInfos.ProductService.GetPropertyValueById(AccessoryType, "SaveGraphPathValues", false).AsBool())
			{
				if (_metaInfos.GraphPathValues != null && _metaInfos.GraphPathValues.Any())
				{
					AccessoryTypeItem.RestoreSelection(_metaInfos.GraphPathValues);
				}
				return;
			}
			// The cached choice applies only when there are no slots or none of them holds a
			// module in the solution graph.
			if (accessoryChoice != null && (_metaInfos.Slots == null || _metaInfos.Slots.All(slot => !_metaInfos.SolutionGraph.HasModule(slot))))
			{
				AccessoryTypeItem.RestoreSelection(accessoryChoice.AccessoryMlfbs);
				return;
			}
			if (_metaInfos.Slots == null)
			{
				return;
			}
			var firstSlot = _metaInfos.Slots.FirstOrDefault();
			if (firstSlot == null)
			{
				return;
			}
			var articles = _metaInfos.SolutionGraph.GetArticles(firstSlot, SlotHelper.IgnoreAutoRuleArticlesFilter).ToList();
			if (!articles.Any())
			{
				return;
			}
			// Slot articles are reused only if the first slot already holds a main article; for
			// example, a slot with main article A and accessories X and Y restores X and Y.
			if (!articles.Any(article => _mainArticleMlfbs.Contains(article.Mlfb)))
			{
				return;
			}
			var accessoriesMlfbs = articles.OfType<Accessory>().Select(accessory => accessory.Mlfb);
			AccessoryTypeItem.RestoreSelection(accessoriesMlfbs);
			_comeAccessoriesChooserFromSlot = true;
		}

		private void FilterAccessoriesTypeGraph()
		{
			if (_metaInfos.Slots == null || !_metaInfos.Slots.Any())
			{
				return;
			}
			// Only the first slot and its parent device define the filter; the other slots play no
			// part.
			var firstSlot = _metaInfos.Slots.First();
			var parentDevice = _metaInfos.SolutionGraph.GetDevice(firstSlot);
			AccessoryTypeItem.Filter(parentDevice, firstSlot);
		}

		private AccessoryTypeItem GetAccessoryTypeItem(IEnumerable<string> mlfbs)
		{
			var accessoryTypeItems = new List<AccessoryTypeItem>();
			// Empty and duplicate numbers are skipped, readers use InputOptions when present, and
			// only valid readers produce items.
			foreach (var item in mlfbs.Where(item => !string.IsNullOrEmpty(item)).Distinct())
			{
				var accessoryTypeReader = _metaInfos.InputOptions == null ? _metaInfos.AccessoryTypeService.GetAccessoryTypeReader(item) : _metaInfos.AccessoryTypeService.GetAccessoryTypeReader(item, _metaInfos.InputOptions);
				if (accessoryTypeReader.IsValid)
				{
					accessoryTypeItems.Add(new AccessoryTypeItem(accessoryTypeReader));
				}
			}
			// Exactly one distinct type is required: no valid readers gives 0 and two numbers
			// mapping to types T1 and T2 gives 2, and either case sets the info text and returns
			// null.
			var count = accessoryTypeItems.Select(a => a.AccessoryType).Distinct().Count();
			if (count != 1)
			{
				InfoTextId = NoSameAccessoriesTypesFound;
				return null;
			}
			return accessoryTypeItems.LastOrDefault();
		}

		private IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues()
		{
			if (_metaInfos.Slots == null)
			{
				return new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
			}

			var slots = _metaInfos.Slots.ToList();
			var graphPathValuesList = new List<IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>>>();
			var serializedGraphPathValuesList = new List<string>();
			// Gibt es keine Slots, dann kann man auch nicht die OptionsValue-Informationen bestimmen
			if (null == slots.FirstOrDefault())
			{
				return new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
			}
			// The first slot's module is the reference, and its AccessoryType must be shared by
			// every module that has one.
			var parentModuleFromModulesPanelItem = _metaInfos.SolutionGraph.GetModule(slots.FirstOrDefault());

			if (null == parentModuleFromModulesPanelItem)
			{
				return new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
			}

			var parentModuleAccessoryType = _metaInfos.ProductService.GetArticlePropertyValue(parentModuleFromModulesPanelItem.Mlfb, "AccessoryType");

			foreach (var slot in slots)
			{
				if (null == slot)
				{
					continue;
				}

				var module = _metaInfos.SolutionGraph.GetModule(slot);
				if (null == module)
				{
					continue;
				}

				var moduleAccessoryType = _metaInfos.ProductService.GetArticlePropertyValue(module.Mlfb, "AccessoryType");
				// Erst mal nur für matchende Module die Informationen holen.
				if (moduleAccessoryType.IsNull)
				{
					continue;
				}

				// A module whose type differs from the reference type raises an exception rather
				// than being skipped.
				if (parentModuleAccessoryType != moduleAccessoryType)
				{
					throw new Exception("Warnung ausgeben");
				}

				// The module property named by the type holds serialized path values; raw strings
				// are kept alongside the parsed ones for the equality check below.
				var modulePropertyValue = module.GetProperty(moduleAccessoryType.AsString()) as string;
				if (!string.IsNullOrEmpty(modulePropertyValue))
				{
					graphPathValuesList.Add(new GraphPathSerializer().Deserialize(modulePropertyValue));
					serializedGraphPathValuesList.Add(modulePropertyValue);
				}
			}

			// This comparison is by value on the stored strings, so only entries that differ from
			// the first one make it throw.
			if (serializedGraphPathValuesList.Any(serializedGraphPathValues => serializedGraphPathValuesList.First() != serializedGraphPathValues))
			{
				throw new Exception("Warnung ausgeben");
			}

			if (!graphPathValuesList.Any())
			{
				return new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
			}

			// All stored strings are equal here, so the first parsed set stands for every slot.
			return graphPathValuesList.First();
		}

		private void InitAccessoriesChooserAsync()
		{
			CreateAccessoryChoiceRunning = true;

			// The lookup runs on a pool thread, while the continuation runs on the caller's
			// synchronization context so that groups and notifications are created there.
			Task.Factory.StartNew(() => GetAccessoryTypeItem(_mainArticleMlfbs))
				.ExceptionHandler(_metaInfos.Logger, this)
				.ContinueWith(taskResult =>
				{
					// A null result means no single type was found, so the chooser ends through
					// Finished instead of building groups.
					if (taskResult?.Result == null)
					{
						CreateAccessoryChoiceRunning = false;
						RaiseFinished();
						return;
					}
					DefineAccessoriesChooserArea(taskResult.Result);
					CreateAccessoryChoiceRunning = false;
					RaiseSelectionChanged();
				}, TaskScheduler.FromCurrentSynchronizationContext())
				.ExceptionHandler(_metaInfos.Logger, this);
		}

		private void InitAccessoriesChooserSync()
		{
			CreateAccessoryChoiceRunning = true;
			// Same steps as the async path, run entirely on the calling thread.
			var accessoryTypeItem = GetAccessoryTypeItem(_mainArticleMlfbs);

			if (accessoryTypeItem == null)
			{
				CreateAccessoryChoiceRunning = false;
				RaiseFinished();
				return;
			}

			DefineAccessoriesChooserArea(accessoryTypeItem);

			CreateAccessoryChoiceRunning = false;
			RaiseSelectionChanged();
		}

		private void OnAccessoryOptionChanged(IBusinessObject accessoryValue)
		{
			// Option changes are forwarded only to the selected group and are ignored while the
			// summary area is shown.
			if (accessoryValue == null)
			{
				return;
			}

			if (SelectedAccessoryGroup == null)
			{
				return;
			}

			SelectedAccessoryGroup.UpdateAccessoriesStructure(accessoryValue);
			RaiseSelectionChanged();
		}

		private static bool OnSelectGroupCommandCanExecute(AccessoryGroupViewModel accessoryGroup)
		{
			// The group command is always enabled; selection rules live in the
			// SelectedAccessoryGroup setter.
			return true;
		}

		private void OnSelectGroupCommandExecute(AccessoryGroupViewModel accessoryGroup)
		{
			SelectedAccessoryGroup = accessoryGroup;
		}

		private void RaiseFinished()
		{
			if (Finished != null)
			{
				Finished();
			}
		}

		private void RaiseSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged();
			}
		}

		public override void Refresh()
		{
			// The LoadAsync flag in the meta infos decides whether type resolution runs on a
			// worker task or inline.
			if (_metaInfos.LoadAsync)
			{
				InitAccessoriesChooserAsync();
			}
			else
			{
				InitAccessoriesChooserSync();
			}
		}

		public override void Reset()
		{
			// Only the option handler is detached; the item and the group view models stay in
			// place.
			if (AccessoryTypeItem != null)
			{
				AccessoryTypeItem.OptionChanged -= OnAccessoryOptionChanged;
			}
		}

		private void SetAccessoryTypeItemsGraphPathValues()
		{
			var graphPathValues = GetGraphPathValues().ToList();
			// An empty list means no slot carried stored values, so the item's selection is left
			// untouched.
			if (!graphPathValues.Any())
			{
				return;
			}
			AccessoryTypeItem.RestoreSelection(graphPathValues);
		}

		#endregion
	}
}
