/*
 * Keeps a technical comparison panel in step with the assistant model's list of compared items.
 * Refresh adds the model's selected item to that list and builds the comparison area on a worker
 * task, then installs it on the scheduler captured at construction. Opening the panel subscribes
 * to the compare list, and closing it or calling Reset unsubscribes. Either selection callback
 * writes the chosen item into the model and closes the panel.
 */
#region Using Directives

using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using DeviceFamily = Cyravex.Business.SelectionTool.Model.DeviceFamily;

#endregion

namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Compare
{
	public class CompareChooserViewModel: ViewModelBase
	{
		#region Fields

		private AssistentModel _assistentModel;
		private ITechnicalCompareArea _compareArea;
		private bool _isAdditionalInfoOpen;
		/// <summary>
		/// Captured in the field initializer, so the instance must be created on a thread that has
		/// a synchronization context; FromCurrentSynchronizationContext throws otherwise.
		/// </summary>
		private TaskScheduler _currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

		#endregion

		#region Constructors and Destructors

		public CompareChooserViewModel(AssistentModel assistentModel)
		{
			_assistentModel = assistentModel;

			RegistCommands();
		}

		#endregion

		#region Public Properties

		public DelegateCommand CloseCommand { get; private set; }

		public ITechnicalCompareArea CompareArea
		{
			get { return _compareArea; }
			set
			{
				_compareArea = value;
				RaisePropertyChanged(() => CompareArea);
			}
		}

		public bool IsAdditionalInfoOpen
		{
			get { return _isAdditionalInfoOpen; }
			set
			{
				_isAdditionalInfoOpen = value;
				if (_assistentModel != null)
					_assistentModel.IsOpenTechnicalComparer = _isAdditionalInfoOpen;

				// Compare-list changes reach the area only while the panel is open.
				if (_isAdditionalInfoOpen)
					RegistEvents();
				else
					UnregistEvents();

				RaisePropertyChanged(() => IsAdditionalInfoOpen);
			}
		}

		#endregion

		#region Public Methods and Operators

		public override void Dispose()
		{
			base.Dispose();

			UnregistCommands();
			CompareArea?.Dispose();
			CompareArea = null;
			// With the model cleared, Refresh, DefineCompareArea and the subscribe helpers all
			// return early.
			_assistentModel = null;
			_currentTaskScheduler = null;
		}

		public override void Refresh()
		{
			base.Refresh();

			if (_assistentModel == null)
				return;

			var initialMlfb = _assistentModel.SelectedItem;
			// The item is added before any area exists, and OnCompareItemsChanged ignores changes
			// while CompareArea is null. The initial item is therefore handed to the new area
			// directly once it is built.
			_assistentModel.CompareItems.Add(initialMlfb);
			DefineCompareAreaAsync(_assistentModel.CurrentDeviceFamily, initialMlfb);
		}

		/// <summary>
		/// The model outlives this chooser, so its compare list is no longer followed once the
		/// assistant resets the chooser.
		/// </summary>
		public override void Reset()
		{
			UnregistEvents();
			base.Reset();
		}

		#endregion

		#region Methods

		private void ArticleSelectedAction(string selectedMlfb)
		{
			// A null or empty selection leaves the model unchanged but still closes the panel and
			// drops the list subscription.
			if (!string.IsNullOrEmpty(selectedMlfb))
				_assistentModel.ItemSelectedInTechnicalCompare = selectedMlfb;

			IsAdditionalInfoOpen = false;
		}

		/// <summary>
		/// Defines the technical compare area for the given device family.
		/// </summary>
		private ITechnicalCompareArea DefineCompareArea(DeviceFamily deviceFamily)
		{
			if (_assistentModel == null)
				return null;

			if (null == deviceFamily)
				return null;

			var deviceFamilyName = deviceFamily.Name;
			// Panel, PowerSupplies and IndustrialCommunication get an article-based area that
			// receives the UI scheduler and reports through ArticleSelectedAction. Every other
			// family gets an area built from the model's current family and decision graph, which
			// reports through DeviceSelectedAction.
			switch (deviceFamilyName)
			{
				case "Panel":
				case "PowerSupplies":
				case "IndustrialCommunication":
					return TechnicalCompareFactory.GetTechnicalCompareArea(true,
						new List<object> {_currentTaskScheduler}, ArticleSelectedAction);
				default:
					return TechnicalCompareFactory.GetTechnicalCompareArea(false,
						new List<object> {_assistentModel.CurrentDeviceFamily, _assistentModel.DecisionGraph},
						DeviceSelectedAction);
			}
		}

		private void DefineCompareAreaAsync(DeviceFamily deviceFamily, string initialMlfb)
		{
			if (null == deviceFamily)
				return;

			// DefineCompareArea runs on a pool thread. The continuation runs on the captured
			// scheduler, where the bound CompareArea property is replaced.
			Task.Factory.StartNew(() => { return DefineCompareArea(deviceFamily); }).ContinueWith(taskResult =>
			{
				// The previous area is disposed and cleared here on the scheduler's thread; a null
				// area, such as for a missing model, leaves it cleared.
				CompareArea?.Dispose();
				CompareArea = null;
				if (taskResult?.Result == null)
					return;
				CompareArea = taskResult.Result;
				// Seeds the new area with only the initial item, nothing removed and no full
				// clear.
				CompareArea.Refresh(new List<string> {initialMlfb}, new List<string>(), false, true);
			}, _currentTaskScheduler);
		}

		private void DeviceSelectedAction(string selectedDevice)
		{
			if (!string.IsNullOrEmpty(selectedDevice))
				_assistentModel.ItemSelectedInTechnicalCompare = selectedDevice;

			IsAdditionalInfoOpen = false;
		}

		private bool OnCloseCommandCanExecute()
		{
			return true;
		}

		private void OnCloseCommandExceute()
		{
			IsAdditionalInfoOpen = false;
		}

		private void OnCompareItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (null == CompareArea)
				return;

			var addedMlfbs = new List<string>();
			var removedMlfbs = new List<string>();
			var removeAll = false;

			// Example: an Add event with one item fills only addedMlfbs. A Replace event has both
			// NewItems and OldItems set, so neither list is filled and the area is refreshed with
			// two empty lists.
			if (e.NewItems != null && e.OldItems == null)
				addedMlfbs.AddRange(e.NewItems.OfType<string>());

			if (e.NewItems == null && e.OldItems != null)
				removedMlfbs.AddRange(e.OldItems.OfType<string>());

			// A Reset clears the whole comparison; later changes are still forwarded.
			if (e.NewItems == null && e.OldItems == null && e.Action == NotifyCollectionChangedAction.Reset)
			{
				removeAll = true;
			}

			CompareArea.Refresh(addedMlfbs, removedMlfbs, removeAll, true);
		}

		private void RegistCommands()
		{
			CloseCommand = new DelegateCommand(OnCloseCommandExceute, OnCloseCommandCanExecute);
		}

		private void RegistEvents()
		{
			if (_assistentModel != null)
				_assistentModel.CompareItems.CollectionChanged += OnCompareItemsChanged;
		}

		internal void UnregistCommands()
		{
			CloseCommand = null;
		}

		private void UnregistEvents()
		{
			if (_assistentModel != null)
				_assistentModel.CompareItems.CollectionChanged -= OnCompareItemsChanged;
		}
		
		#endregion
	}
}
