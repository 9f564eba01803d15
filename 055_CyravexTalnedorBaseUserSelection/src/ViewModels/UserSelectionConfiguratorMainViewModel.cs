/*
 * Base for configurator module view models. It builds pages once, wires itself to a configurator
 * core's events and keeps a stack of popups that the core asks to open. Refresh fills Pages from
 * GetPages on the first call, refreshes every page and, when given a different core, detaches the
 * old one and attaches the new one through ResetCore. Popup state is held twice and in step:
 * PopupAreaStack drives the view, and _popupTuples pairs each popup with its close callback. Reset
 * unwires the core, clears the pages and returns the loading flags to their start values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.ViewModels;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels.Popups;
using Cyravex.Talnedor.Base.UserSelection.Engine.Views.Popups;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
	public abstract class UserSelectionConfiguratorMainViewModel : ModuleViewModelBase
	{
		private IUserSelectionConfiguratorCore _core;
		private BaseEditAreaViewModel _editArea;

		/// <summary>
		/// Pushed and popped together with PopupAreaStack, so its top always belongs to the last
		/// popup in that collection.
		/// </summary>
		private readonly Stack<Tuple<BasePopupViewModel, Action<BasePopupViewModel, PopupCloseStates>>> _popupTuples = new Stack<Tuple<BasePopupViewModel, Action<BasePopupViewModel, PopupCloseStates>>>();
		private bool _hasNoCurrentIdentifiable;
		private bool _loaded;
		private ObservableCollection<PageViewModel> _pages;

		private PageViewModel _selectedPage;
		private bool _showDescription;

		protected UserSelectionConfiguratorMainViewModel(string moduleNameId, IUserSelectionService userSelectionService)
																: base(moduleNameId)
		{
			UserSelectionService = userSelectionService;
		}

		public ObservableCollection<BasePopupViewModel> PopupAreaStack { get; } = new ObservableCollection<BasePopupViewModel>();

		public BaseEditAreaViewModel EditArea
		{
			get
			{
				return _editArea;
			}
			set
			{
				_editArea = value;
				RaisePropertyChanged(() => EditArea);
			}
		}

		public bool HasNoCurrentIdentifiable
		{
		    get { return _hasNoCurrentIdentifiable; }
		    set
		    {
		        // The equality guard keeps notifications for HasNoCurrentIdentifiable and the
		        // dependent ShowContent from firing when nothing changed.
		        if (value.Equals(_hasNoCurrentIdentifiable))
		        {
		            return;
		        }

		        _hasNoCurrentIdentifiable = value;
		        RaisePropertyChanged(() => HasNoCurrentIdentifiable);
		        RaisePropertyChanged(() => ShowContent);
		    }
		}

		public bool Loaded
		{
		    get { return _loaded; }
		    set
		    {
		        if (value.Equals(_loaded))
		        {
		            return;
		        }

		        _loaded = value;
		        RaisePropertyChanged(() => Loaded);
		        // IsLoading and ShowContent are computed from Loaded, so their change
		        // notifications must be raised along with its own.
		        RaisePropertyChanged(() => IsLoading);
		        RaisePropertyChanged(() => ShowContent);
		    }
		}

		public ObservableCollection<PageViewModel> Pages
		{
		    // Created on first access, so Pages is never null.
		    get { return _pages ?? (_pages = new ObservableCollection<PageViewModel>()); }
		}

        public PageViewModel SelectedPage
        {
            get
            {
                return _selectedPage;
            }
            set
            {
                if (Equals(value, _selectedPage))
                {
                    return;
                }

                _selectedPage = value;
                RaisePropertyChanged(() => SelectedPage);
            }
        }

        public bool ShowContent
        {
            get
            {
                // Example: Loaded true and HasNoCurrentIdentifiable false give true; either flag
                // flipped gives false.
                return Loaded && !HasNoCurrentIdentifiable;
            }
        }

        public bool IsLoading
        {
            get
            {
                return !Loaded;
            }
        }

        public bool ShowDescription
        {
            get
            {
                return _showDescription;
            }
            set
            {
                // Unlike the other setters there is no equality guard, so assigning the same value
                // still pushes it to every page and notifies.
                _showDescription = value;
                Pages.ForEach(page => page.ShowDescription = _showDescription);
                RaisePropertyChanged(() => ShowDescription);
            }
        }

        public virtual bool ShowInfoIcon
        {
            get { return true; }
        }

		protected IUserSelectionService UserSelectionService { get; }

		/// <summary>
		/// Empty stack: nothing to do. Otherwise removes only the topmost popup.
		/// </summary>
		private void ClosePopup()
		{
			if (PopupAreaStack.Count == 0)
			{
				return;
			}

			var index = PopupAreaStack.Count - 1;
			// Unsubscribing first means a later close event from this popup cannot reach
			// OnPopupClosed and pop another popup's entry.
			PopupAreaStack[index].PopupClosed -= OnPopupClosed;
			_popupTuples.Pop();
			PopupAreaStack.RemoveAt(index);
			RaisePropertyChanged(() => PopupAreaStack);
		}

		private void OnCurrentIdentifiableRemoved()
		{
			HasNoCurrentIdentifiable = true;
		}

		private void OnCurrentIdentifiableUpdated()
		{
			HasNoCurrentIdentifiable = false;
		}

		private void OnEditAreaChanged(BaseEditAreaViewModel editAreaViewModel)
		{
			EditArea = editAreaViewModel;
		}

		private void OnOpenPopupRequested(BasePopupViewModel popup, Action<BasePopupViewModel, PopupCloseStates> onPopupClosed)
		{
			popup.PopupClosed += OnPopupClosed;
			_popupTuples.Push(Tuple.Create(popup, onPopupClosed));
			PopupAreaStack.Add(popup);
		}

		private void OnPopupClosed(PopupCloseStates state, object arg2)
		{
			// Read before ClosePopup, which pops the entry. Peek throws InvalidOperationException
			// if no popup is open. The callback runs after removal, so it may open a new popup on
			// a consistent stack. The second argument is ignored.
			var currentPopupTouple = _popupTuples.Peek();
			ClosePopup();
			currentPopupTouple.Item2?.Invoke(currentPopupTouple.Item1, state);
		}

		/// <summary>
		/// Opens a modal compare popup. On Cancel the callback is skipped; otherwise it gets
		/// ResultInfos as a string, which is the mlfb the compare popup closed with (null when it
		/// closed without one, which the callbacks ignore).
		/// </summary>
		protected void OnTechnicalCompareRequested(IEnumerable<string> mlfbsToCompare, Action<string> mlfbSelectedAction)
		{
			var popupService = ServiceLocator.Current.GetInstance<Cyravex.Windows.Prism.Popup.IPopupService>();
			var viewModel = new TechnicalCompareViewModel(UserSelectionService);
			viewModel.Refresh(mlfbsToCompare);
			var popupResult = popupService.ShowModal<TechnicalCompareView>(viewModel);
			if (popupResult.ResultState == Cyravex.Windows.Prism.Popup.PopupCloseStates.Cancel)
			{
				return;
			}

		    mlfbSelectedAction?.Invoke(popupResult.ResultInfos?.ToString());
		}

        /// <summary>
        /// Called only when Pages is empty, so the pages come from whichever core is passed to the
        /// first Refresh after construction or Reset.
        /// </summary>
        protected abstract IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core);

		public void Refresh(IUserSelectionConfiguratorCore core)
        {
            // After the first fill, Refresh never rebuilds pages. First throws
            // InvalidOperationException if no page is Selectable.
            if(Pages.Count == 0)
            {
                Pages.AddRange(GetPages(core));
                SelectedPage = Pages.First(p => p.Selectable);
            }

            foreach (var page in Pages)
            {
                page.Refresh();
            }

            // Swaps the core after the pages are refreshed when it differs; the previous core is
            // detached and reset.
            if (!ReferenceEquals(core, _core))
            {
                ResetCore(core);
            }
		}

		public override void Reset()
		{
			base.Reset();
			// Removes only the topmost popup.
			ClosePopup();
			// Detaches and resets the current core before the pages are reset and cleared.
			ResetCore(null);

			foreach (var page in Pages)
			{
				page.Reset();
			}

			Pages.Clear();
			SelectedPage = null;
			// Puts IsLoading back to true and ShowContent to false.
			Loaded = false;
			HasNoCurrentIdentifiable = false;
		}

		/// <summary>
		/// A null argument only detaches and resets the previous core.
		/// </summary>
		private void ResetCore(IUserSelectionConfiguratorCore core)
		{
			if (_core != null)
			{
				// Handlers come off before the old core's Reset, so nothing that core raises
				// afterwards reaches this view model.
				_core.TechnicalCompareRequested -= OnTechnicalCompareRequested;
				_core.OpenPopupRequested -= OnOpenPopupRequested;
				_core.EditAreaChanged -= OnEditAreaChanged;
				_core.CurrentIdentifiableRemoved -= OnCurrentIdentifiableRemoved;
				_core.CurrentIdentifiableUpdated -= OnCurrentIdentifiableUpdated;
				_core.Reset();
			}

			_core = core;

			if (core == null)
			{
				return;
			}

			_core.TechnicalCompareRequested += OnTechnicalCompareRequested;
			_core.OpenPopupRequested += OnOpenPopupRequested;
			_core.EditAreaChanged += OnEditAreaChanged;
			_core.CurrentIdentifiableRemoved += OnCurrentIdentifiableRemoved;
			_core.CurrentIdentifiableUpdated += OnCurrentIdentifiableUpdated;
		}
	}
}
