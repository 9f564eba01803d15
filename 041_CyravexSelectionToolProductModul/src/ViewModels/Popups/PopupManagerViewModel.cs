/*
 * Keeps one popup open at a time, spread over six screen areas, by reacting to
 * ConfiguratorLayoutHelper.OpenInfoPopup. An open request first disposes every area.
 * GetPopupInstance then builds the popup view model for the requested type, subscribes to its
 * PopupClosed event and refreshes it with the extra info. The result is placed into the requested
 * area, and the type and area are recorded so that a repeated request for the same pair is
 * ignored. When a popup reports it has closed, all areas are disposed and the close is passed on
 * through ConfiguratorLayoutHelper.RaiseCloseInfoPopup.
 */
using Microsoft.Practices.Prism.Commands;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    public class PopupManagerViewModel : ViewModelBase
    {
        #region Fields (private)

        /// <summary>
        /// Passed to the constructor of every popup view model that GetPopupInstance builds.
        /// </summary>
        readonly ConfiguratorCore _core;

        BasePopupViewModel _bottomRightArea;
        BasePopupViewModel _centerArea;
        /// <summary>
        /// Together with _currentPopupType, this records the open popup so duplicate open requests
        /// can be skipped. Both are reset to null on close, on CloseAgain and on Dispose.
        /// </summary>
        PopupAreas? _currentPopupArea;
        PopupTypes? _currentPopupType;

        BasePopupViewModel _fullArea;

        BasePopupViewModel _rightArea;

        BasePopupViewModel _topRightArea;
        BasePopupViewModel _completeArea;

        #endregion

        #region Constructors (public)

        public PopupManagerViewModel(ConfiguratorCore core)
        {
            _core = core;
            // This subscription is removed again in Dispose; until then, each raised open request
            // goes to OnOpenInfoPopupRaised.
            ConfiguratorLayoutHelper.OpenInfoPopup += OnOpenInfoPopupRaised;

            #region Commands

            // Allgemein
            CloseAllPopupsCommand = new DelegateCommand(OnCloseAllPopupsCommandExecute, OnCloseAllPopupsCommandCanExecute);

            #endregion
        }

        #endregion

        #region Properties (public)

        public BasePopupViewModel BottomRightArea
        {
            get { return _bottomRightArea; }
            set
            {
                _bottomRightArea = value;
                RaisePropertyChanged(() => BottomRightArea);
            }
        }

        public BasePopupViewModel CompleteArea
        {
            get { return _completeArea; }
            set
            {
                _completeArea = value;
                RaisePropertyChanged(() => CompleteArea);
            }
        }

        public BasePopupViewModel CenterArea
        {
            get { return _centerArea; }
            set
            {
                _centerArea = value;
                RaisePropertyChanged(() => CenterArea);
            }
        }

        public DelegateCommand CloseAllPopupsCommand { get; set; }

        public BasePopupViewModel FullArea
        {
            get { return _fullArea; }
            set
            {
                _fullArea = value;
                RaisePropertyChanged(() => FullArea);
            }
        }

        /// <summary>
        /// Computed from the six area properties, whose setters do not notify for it. Every method
        /// that changes the areas raises this property itself afterwards.
        /// </summary>
        public bool IsPopupActiv
        {
            get { return BottomRightArea != null || TopRightArea != null || CenterArea != null || FullArea != null || RightArea != null || CompleteArea!=null; }
        }

        public BasePopupViewModel RightArea
        {
            get { return _rightArea; }
            set
            {
                _rightArea = value;
                RaisePropertyChanged(() => RightArea);
            }
        }

        public BasePopupViewModel TopRightArea
        {
            get { return _topRightArea; }
            set
            {
                _topRightArea = value;
                RaisePropertyChanged(() => TopRightArea);
            }
        }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Clears the tracking first so no stale pair survives, disposes the open popup, notifies
        /// the view, and then detaches from and disposes ConfiguratorLayoutHelper.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CloseAllPopupsCommand = null;

            _currentPopupArea = null;
            _currentPopupType = null;

            DisposeAreas();

            RaisePropertyChanged(() => IsPopupActiv);

            ConfiguratorLayoutHelper.OpenInfoPopup -= OnOpenInfoPopupRaised;
            ConfiguratorLayoutHelper.Dispose();
        }

        /// <summary>
        /// PopupClosed is unhooked before the popup is disposed, so a disposed popup is no longer
        /// routed to OnOpenPopupClosed. A null area is skipped.
        /// </summary>
        private void DisposeArea(BasePopupViewModel area)
        {
            if (area == null)
            {
                return;
            }
            area.PopupClosed -= OnOpenPopupClosed;
            area.Dispose();
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// Each area is disposed and then set to null, so the view gets a change notification for
        /// every area, including those that were already empty.
        /// </summary>
        private void DisposeAreas()
        {
            DisposeArea(FullArea);
            FullArea = null;
            DisposeArea(CenterArea);
            CenterArea = null;
            DisposeArea(TopRightArea);
            TopRightArea = null;
            DisposeArea(BottomRightArea);
            BottomRightArea = null;
            DisposeArea(RightArea);
            RightArea = null;
            DisposeArea(CompleteArea);
            CompleteArea = null;
        }

        /// <summary>
        /// Maps a popup type to a new view model. CatalogGraphic and any unlisted type fall to
        /// default, which shows an ErrorViewModel in CenterArea right away and logs the unknown
        /// type.
        /// </summary>
        BasePopupViewModel GetPopupInstance(PopupTypes popupType, object additionalInfos)
        {
            BasePopupViewModel popupViewModel;

            switch (popupType)
            {
                case PopupTypes.AccessoriesChooser:
                    popupViewModel = new AccessoriesChooserWrapperViewModel(_core);
                    break;

                case PopupTypes.ArticleMultiplier:
                    popupViewModel = new ArticleMultiplierViewModel(_core);
                    break;

                case PopupTypes.CatalogGraphic:
                    goto default;
                
                case PopupTypes.PinAssignment:
                    popupViewModel = new PinAssignmentViewModel(_core);
                    break;

                case PopupTypes.Search:
                    popupViewModel = new SearchViewModel(_core);
                    break;

                case PopupTypes.TechnicalCompare:
                    popupViewModel = new TechnicalCompareViewModel(_core);
                    break;

                case PopupTypes.SimpleInfo:
                    popupViewModel = new SimpleInformationViewModel(_core);
                    break;

                case PopupTypes.PreAccessoriesInfo:
                    popupViewModel = new PreAccessoriesInfoViewModel(_core);
                    break;

                case PopupTypes.GraphicExport:
                    popupViewModel = new GraphicExportViewModel(_core);
                    break;

                case PopupTypes.SoftwareForHardware:
                    popupViewModel = new SoftwareForHardwareViewModel(_core);
                    break;

                case PopupTypes.SmartFilter:
                    popupViewModel = new SmartFilterViewModel(_core);
                    break;

                case PopupTypes.SlaveEditor:
                    popupViewModel = new SlavesEditorViewModel(_core);
                    break;

                case PopupTypes.IoLinkEditor:
                    popupViewModel = new IoLinkEditorViewModel(_core);
                    break;

                case PopupTypes.ConfigurationOptionEditor:
                    popupViewModel = new ConfigurationOptionWrapperViewModel(_core);
                    break;

                case PopupTypes.PanelControlConfigurator:
                    popupViewModel = new PanelControlConfiguratorViewModel(_core);
                    break;

                default:
                    popupViewModel = new ErrorViewModel(_core);
                    _currentPopupType = PopupTypes.Error;
                    CenterArea = popupViewModel;
                    _currentPopupArea = PopupAreas.Center;
                    var errorMessageStr = string.Format("Unknown type of popup (Type: '{0}'). Expand the method 'GetPopupInstance(..)'.", popupType);
                    ServiceHelper.Logger.Error(new ModularDeviceConfiguratorException(errorMessageStr), this);
                    break;
            }

            _currentPopupType = popupType;

            // The close handler is attached before Refresh runs, so a close raised during the
            // refresh is still handled. Refresh receives additionalInfos unchanged;
            // PinAssignmentViewModel, for instance, expects a string array.
            popupViewModel.PopupClosed += OnOpenPopupClosed;
            popupViewModel.Refresh(additionalInfos);
            return popupViewModel;
        }

        /// <summary>
        /// Returns false when the area is empty or has no close command. Otherwise it runs the
        /// command, blocks until the returned task finishes and reports true.
        /// </summary>
        bool IsRaiseAreaCloseCommandSuccessfully(BasePopupViewModel area)
        {
            if (area?.ClosePopupCommand == null)
            {
                return false;
            }
            area.ClosePopupCommand.Execute(null).Wait(); //Event [CloseInfoPopup] wird ausgelöst
            return true;
        }

        bool OnCloseAllPopupsCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Checks the areas in a fixed order and stops at the first one whose close command ran.
        /// Because the open handlers fill only one area after disposing all of them, this normally
        /// closes the single open popup.
        /// </summary>
        void OnCloseAllPopupsCommandExecute()
        {
            if (IsRaiseAreaCloseCommandSuccessfully(CenterArea))
            {
                return;
            }
            if (IsRaiseAreaCloseCommandSuccessfully(RightArea))
            {
                return;
            }
            if (IsRaiseAreaCloseCommandSuccessfully(TopRightArea))
            {
                return;
            }
            if (IsRaiseAreaCloseCommandSuccessfully(BottomRightArea))
            {
                return;
            }
            if (IsRaiseAreaCloseCommandSuccessfully(FullArea))
            {
                return;
            }
            IsRaiseAreaCloseCommandSuccessfully(CompleteArea);
        }

        /// <summary>
        /// The guard matches only when both the area and the type equal the tracked pair. After a
        /// close, both are null, so any request gets through.
        /// </summary>
        private void OnOpenInfoPopupRaised(PopupTypes type, PopupAreas area, object additionalInfos)
        {
            if (_currentPopupArea == area && _currentPopupType == type)
                return; //Selber Popup selbe Area => ignorieren
            // Any popup already open is disposed before the new one is built, even one in a
            // different area.
            DisposeAreas();

            var instance = GetPopupInstance(type, additionalInfos);

            // A popup may ask to close again while it refreshes; it is then disposed and never
            // shown, and no popup is tracked as open.
            if (instance.CloseAgain)
            {
                instance.Dispose();
                _currentPopupArea = null;
                _currentPopupType = null;
                RaisePropertyChanged(() => IsPopupActiv);
                return;
            }

            // The error popup was already placed in CenterArea inside GetPopupInstance, so the
            // area assignment is skipped and only the view is notified; _currentPopupArea stays
            // Center.
            if (instance as ErrorViewModel != null)
            {
                RaisePropertyChanged(() => IsPopupActiv);
                return;
            }

            switch (area)
            {
                case PopupAreas.Full:
                    FullArea = instance;
                    break;

                case PopupAreas.Center:
                    CenterArea = instance;
                    break;

                case PopupAreas.Right:
                    RightArea = instance;
                    break;

                case PopupAreas.TopRight:
                    TopRightArea = instance;
                    break;

                case PopupAreas.BottomRight:
                    BottomRightArea = instance;
                    break;

                case PopupAreas.Complete:
                    CompleteArea = instance;
                    break;

                // An unrecognised area value is logged and the popup falls back to the center
                // area.
                default:
                    ServiceHelper.Logger.Error(new ModularDeviceConfiguratorException(string.Format("Unknown typ of 'area' ({0})", area)), this);
                    CenterArea = instance;
                    break;
            }

            // Only the area is set here, because GetPopupInstance already recorded the type.
            _currentPopupArea = area;

            RaisePropertyChanged(() => IsPopupActiv);
        }

        /// <summary>
        /// Disposes and notifies before passing on the close, so listeners see no popup still in
        /// place. The tracked pair is cleared only after the forwarded close event returns.
        /// </summary>
        private void OnOpenPopupClosed(PopupTypes popupTypes, object additionalInfos)
        {
            DisposeAreas();

            RaisePropertyChanged(() => IsPopupActiv);

            // Benachrichtigt alle Module (View++), dass der PopUp geschlossen wird.
            ConfiguratorLayoutHelper.RaiseCloseInfoPopup(popupTypes, additionalInfos);

            _currentPopupArea = null;
            _currentPopupType = null;
        }

        #endregion
    }
}
