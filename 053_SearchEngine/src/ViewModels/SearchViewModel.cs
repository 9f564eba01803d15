/*
 * Holds one search object of type T and offers commands to set it, clear it and navigate from it.
 * Each assignment to SearchObject notifies the view, hides the mlfb popup, and raises
 * SearchObjectChanged unless publishing is off or the meta info's search type is Undefine. The
 * meta info supplies the filter lists, texts and host callbacks. The two filter selections reset
 * each other and report to the host. The constructor fills the filter and then registers the
 * commands, and Dispose stops publishing, clears the object and detaches from the meta info.
 */
namespace SearchEngine.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Windows.Prism;
    using Microsoft.Practices.Prism.Commands;

    public abstract class SearchViewModel<T> : ViewModelBase, ISearchPresenter<T>
    {
        #region Fields

        private IEnumerable<string> _ipcFamilyTypes;

        #endregion

        #region ISearchPresenter Members

        /// <summary>
        /// Event that is raised when SearchObject has changed
        /// </summary>
        public event Action<T> SearchObjectChanged;

        public event Action SearchObjectCleared;

        #endregion

        #region Fields

        private IEnumerable<string> _priceGroups;

        private T _searchObject;

        private string _selectedIpcFamilyType;

        private string _selectedPriceGroup;

        private bool _showFilterPopUp;

        private bool _showMlfbFoundPopUp;

        #endregion

        #region C'tor

        /// <summary>
        /// InitFilter runs before RegistCommands. It only touches filter properties, none of which
        /// use a command, so the commands need not exist yet.
        /// </summary>
        protected internal SearchViewModel( SearchMetaInfo<T> searchMetaInfo )
        {
            SearchMetaInfo = searchMetaInfo;
            // Publishing starts on. Dispose turns it off before resetting SearchObject, so
            // disposal raises no SearchObjectChanged.
            PublishSearchChanged = true;
            if( SearchMetaInfo != null && SearchMetaInfo.ShowIpcFilterPopUp )
            {
                InitFilter();
            }

            // Only wires in this view model's own handler when the host gave none, so a host
            // callback is never replaced. Once wired, the meta info keeps a reference to this
            // instance until Dispose removes the handler.
            if( SearchMetaInfo != null && SearchMetaInfo.OpenMlfbFoundPopUp == null )
            {
                SearchMetaInfo.OpenMlfbFoundPopUp += OpenMlfbFoundPopUp;
            }

            RegistCommands();
        }

        #endregion

        #region Properties: Public

        /// <summary>
        /// Only one command for one ViewModel. So just save the Delegate
        /// </summary>
        public DelegateCommand ClearSearchCommand { get; private set; }

        public IEnumerable<string> IpcFamilyTypes
        {
            get
            {
                return _ipcFamilyTypes;
            }
            set
            {
                _ipcFamilyTypes = value;
                RaisePropertyChanged( () => IpcFamilyTypes );
            }
        }

        /// <summary>
        /// Enabled only while ShowMlfbFoundPopUp is true. UnregistCommands leaves it set, and the
        /// ShowMlfbFoundPopUp setter uses it even during Dispose.
        /// </summary>
        public DelegateCommand<T> NavigateToConfigurationCommand { get; private set; }

        public IEnumerable<string> PriceGroups
        {
            get
            {
                return _priceGroups;
            }
            set
            {
                _priceGroups = value;
                RaisePropertyChanged( () => PriceGroups );
            }
        }

        /// <summary>
        /// Decides whether changes of the search object are published via SearchObjectChanged.
        /// </summary>
        public bool PublishSearchChanged { get; set; }

        public SearchMetaInfo<T> SearchMetaInfo { get; private set; }

        public T SearchObject
        {
            get
            {
                return _searchObject;
            }
            // There is no equality check, so assigning the same value again still notifies the
            // view, raises SearchObjectChanged and hides the popup. The order is view
            // notification, then subscribers, then command refresh.
            set
            {
                _searchObject = value;
                RaisePropertyChanged( () => SearchObject );
                RaiseSearchChanged( _searchObject );
                RefreshCommands();
            }
        }

        /// <summary>
        /// Typed of current search ViewModel. just forwarding the SearchType within SearchMetaInfo
        /// </summary>
        public SearchTypes SearchType
        {
            // Returns Undefine when there is no meta info, including after Dispose.
            // RaiseSearchChanged tests the meta info directly, so with a null meta info it still
            // publishes.
            get
            {
                if( SearchMetaInfo != null )
                {
                    return SearchMetaInfo.SearchType;
                }
                else
                {
                    return SearchTypes.Undefine;
                }
            }
        }

        public string SelectedIpcFamilyType
        {
            get
            {
                return _selectedIpcFamilyType;
            }
            set
            {
                // string.Equals treats two nulls as equal, so a repeated value, null included,
                // runs no callback and sends no notification.
                if( string.Equals( _selectedIpcFamilyType, value ) )
                {
                    return;
                }

                _selectedIpcFamilyType = value;
                RaisePropertyChanged( () => SelectedIpcFamilyType );
                // Writes the price group field, not the property, so the price group callback does
                // not run. For example, with PriceGroups [A, B] and B selected, choosing type X
                // sets the price group back to A and calls only OnIpcFamilyTypeFilterChanged(X).
                _selectedPriceGroup = PriceGroups != null ? PriceGroups.FirstOrDefault() : null;
                RaisePropertyChanged( () => SelectedPriceGroup );
                if( SearchMetaInfo != null && SearchMetaInfo.OnIpcFamilyTypeFilterChanged != null )
                {
                    SearchMetaInfo.OnIpcFamilyTypeFilterChanged( value );
                }
            }
        }

        public string SelectedPriceGroup
        {
            get
            {
                return _selectedPriceGroup;
            }
            set
            {
                if( string.Equals( _selectedPriceGroup, value ) )
                {
                    return;
                }

                _selectedPriceGroup = value;
                RaisePropertyChanged( () => SelectedPriceGroup );
                // Mirrors SelectedIpcFamilyType: the type selection falls back to the first type,
                // or to null with no list, without running the type callback.
                _selectedIpcFamilyType = IpcFamilyTypes != null ? IpcFamilyTypes.FirstOrDefault() : null;
                RaisePropertyChanged( () => SelectedIpcFamilyType );
                if( SearchMetaInfo != null && SearchMetaInfo.OnPriceGroupFilterChanged != null )
                {
                    SearchMetaInfo.OnPriceGroupFilterChanged( value );
                }
            }
        }

        public bool ShowFilterPopUp
        {
            get
            {
                return _showFilterPopUp;
            }
            set
            {
                _showFilterPopUp = value;
                RaisePropertyChanged( () => ShowFilterPopUp );
            }
        }

        public bool ShowMlfbFoundPopUp
        {
            get
            {
                return _showMlfbFoundPopUp;
            }
            set
            {
                _showMlfbFoundPopUp = value;
                // Command state is updated before the view hears of the flag. This setter needs
                // NavigateToConfigurationCommand, so it must not run before RegistCommands has
                // created it.
                NavigateToConfigurationCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged( () => ShowMlfbFoundPopUp );
            }
        }

        /// <summary>
        /// Only one command for one ViewModel. So just save the Delegate
        /// </summary>
        public DelegateCommand<T> StartSearchCommand { get; private set; }

        /// <summary>
        /// Returns the localized help text.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if( SearchMetaInfo == null )
                {
                    return null;
                }

                if( SearchMetaInfo.TextProvider == null )
                {
                    return null;
                }

                // The meta info's ToolTipText is passed to the provider as a text id, not shown as
                // is. No change notification exists for this property, so the view only sees the
                // value it reads when it binds.
                return SearchMetaInfo.TextProvider.GetText( SearchMetaInfo.ToolTipText );
            }
        }

        /// <summary>
        /// Returns the localized watermark text given by the search meta info object, or the text for its WatermarkTextId.
        /// If it is not available, it returns null.
        /// </summary>
        public string WatermarkLocalizdText
        {
            get
            {
                if( SearchMetaInfo == null )
                {
                    return null;
                }

                // An empty LocalizedWatermarkText counts as absent. For example, "" falls through
                // to the provider lookup of WatermarkTextId.
                if( !string.IsNullOrEmpty( SearchMetaInfo.LocalizedWatermarkText ) )
                {
                    return SearchMetaInfo.LocalizedWatermarkText;
                }

                if( SearchMetaInfo.TextProvider == null )
                {
                    return null;
                }

                return SearchMetaInfo.TextProvider.GetText( SearchMetaInfo.WatermarkTextId );
            }
        }

        #endregion

        /// <summary>
        /// Commands are dropped and publishing is turned off before SearchObject is reset, so the
        /// reset neither publishes nor refreshes commands.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistCommands();
            PublishSearchChanged = false;
            // With publishing off, this still notifies the view and hides the mlfb popup, but
            // subscribers get nothing.
            SearchObject = default( T );
            if( SearchMetaInfo != null )
            {
                // Removing a handler that was never added leaves the delegate unchanged, so a
                // callback supplied by the host stays in place.
                SearchMetaInfo.OpenMlfbFoundPopUp -= OpenMlfbFoundPopUp;
            }
            SearchMetaInfo = null;
        }

        #region Methods: Private

        /// <summary>
        /// Trace with PriceGroups [P1] and IpcFamilyTypes [I1], both selections null: setting P1
        /// also writes I1 into the type field and calls the price group callback. The type
        /// assignment that follows then finds I1 already set and returns. If a user had picked I2,
        /// a reset finds P1 equal, and setting I1 calls the type callback with I1.
        /// </summary>
        private void InitFilter()
        {
            if( SearchMetaInfo == null || !SearchMetaInfo.ShowIpcFilterPopUp ) return;
            PriceGroups = SearchMetaInfo.PriceGroups;
            IpcFamilyTypes = SearchMetaInfo.IpcFamilyTypes;
            // Selections are set through their properties, so the view is notified and the host
            // filter callback runs for the one that changes. If a list is null or empty, the old
            // selection stays.
            if( PriceGroups != null && SearchMetaInfo.PriceGroups.Any() )
            {
                SelectedPriceGroup = SearchMetaInfo.PriceGroups.First();
            }

            if( IpcFamilyTypes != null && SearchMetaInfo.IpcFamilyTypes.Any() )
            {
                SelectedIpcFamilyType = SearchMetaInfo.IpcFamilyTypes.First();
            }

            ShowFilterPopUp = true;
        }

        /// <summary>
        /// OnClearSearchCommandCanExecute
        /// </summary>
        /// <returns></returns>
        private bool OnClearSearchCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// OnClearSearchCommandExecute
        /// </summary>
        private void OnClearSearchCommandExecute()
        {
            // Subscribers get SearchObjectChanged with the default value first, then
            // SearchObjectCleared. The filters are restored to their first entries last.
            SearchObject = default( T );
            RaiseSearchObjectCleared();
            InitFilter();
        }

        /// <summary>
        /// OnNavigateToConfigurationCommandCanExecute
        /// </summary>
        /// <param name="mlfb"></param>
        /// <returns></returns>
        private bool OnNavigateToConfigurationCommandCanExecute( T mlfb )
        {
            // This mirrors the popup flag, which any search change turns off, so navigation is
            // possible only between a popup request and the next search change.
            return ShowMlfbFoundPopUp;
        }

        /// <summary>
        /// OnNavigateToConfigurationCommandExecute
        /// </summary>
        /// <param name="mlfb"></param>
        private void OnNavigateToConfigurationCommandExecute( T mlfb )
        {
            if( SearchMetaInfo != null && SearchMetaInfo.StartNavigation != null )
            {
                // The 'as string' cast yields null unless the value is a string, so for other
                // types of T the host receives null.
                SearchMetaInfo.StartNavigation( mlfb as string );
            }
        }

        /// <summary>
        /// OnStartMlfbSearchCommandCanExecute
        /// </summary>
        /// <returns></returns>
        private bool OnStartMlfbSearchCommandCanExecute( T searchObject )
        {
            return true;
        }

        /// <summary>
        /// OnStartSearchCommandExecute
        /// </summary>
        private void OnStartSearchCommandExecute( T searchObject )
        {
            SearchObject = searchObject;
        }

        /// <summary>
        /// The found mlfb is ignored. The popup stays open until the next SearchObject assignment
        /// hides it.
        /// </summary>
        private void OpenMlfbFoundPopUp( string foundMlfb )
        {
            ShowMlfbFoundPopUp = true;
        }

        protected void RaiseSearchChanged( T searchObject )
        {
            // This runs before the publishing checks, so the popup closes even when nothing is
            // published.
            ShowMlfbFoundPopUp = false;
            if( !PublishSearchChanged ) return;
            if( SearchMetaInfo != null && SearchMetaInfo.SearchType == SearchTypes.Undefine ) return;

            if( SearchObjectChanged != null )
            {
                SearchObjectChanged( searchObject );
            }
        }

        protected void RaiseSearchObjectCleared()
        {
            if( SearchObjectCleared != null )
            {
                SearchObjectCleared();
            }
        }

        /// <summary>
        /// The null checks cover the time after UnregistCommands, when Dispose still assigns
        /// SearchObject. NavigateToConfigurationCommand is refreshed by the ShowMlfbFoundPopUp
        /// setter instead.
        /// </summary>
        protected virtual void RefreshCommands()
        {
            if( StartSearchCommand != null )
            {
                StartSearchCommand.RaiseCanExecuteChanged();
            }

            if( ClearSearchCommand != null )
            {
                ClearSearchCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor
        /// body. The base start and clear commands can always execute, so refreshing them changes
        /// nothing unless an override supplies other commands.
        /// </summary>
        protected virtual void RegistCommands()
        {
            // create new command objects
            StartSearchCommand = new DelegateCommand<T>( OnStartSearchCommandExecute, OnStartMlfbSearchCommandCanExecute );
            ClearSearchCommand = new DelegateCommand( OnClearSearchCommandExecute, OnClearSearchCommandCanExecute );
            NavigateToConfigurationCommand = new DelegateCommand<T>( OnNavigateToConfigurationCommandExecute, OnNavigateToConfigurationCommandCanExecute );
        }

        protected virtual void UnregistCommands()
        {
            // NavigateToConfigurationCommand is kept, since the popup setter calls it during
            // Dispose.
            StartSearchCommand = null;
            ClearSearchCommand = null;
        }

        #endregion
    }
}
