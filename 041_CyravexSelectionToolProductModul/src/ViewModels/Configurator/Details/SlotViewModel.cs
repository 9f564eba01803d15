/*
 * Presents one slot of the configured device to the view. It loads the slot's articles from the
 * solution graph, builds a graphic presenter and action fields, and works out status for the
 * slave, IoLink and Ident editors. For each sub-slot that has a matching image area it creates a
 * child SlotViewModel, so the build recurses down nested slots. It also works in drag and drop:
 * the Data getter packages the slot's master article, and core drop-target and catalog-selection
 * events set IsActive. ReceiveData then replugs or places articles only while IsActive holds.
 * Refresh reruns the constructor's build steps in the same order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Windows;
using Cyravex.Windows.DragAndDrop;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    /// <summary>
    /// A selectable slot view model that is both a drop target (IDataReceiver) and a drag source
    /// (IDataSender). SubAreas merges its action fields and sub-slot view models into one
    /// collection for the view.
    /// </summary>
    public class SlotViewModel : SelectableViewModelBase, IDataReceiver, IDataSender
    {
        #region Constructors

        /// <summary>
        /// With slotsAreaFromOutside set, the sub-slot search is skipped here so that the other
        /// constructor can run it after it sets the parent's image area.
        /// </summary>
        public SlotViewModel(ConfiguratorCore core, Slot slot, bool slotsAreaFromOutside = false) : base(core)
        {
            Slot = slot;

            // Events are hooked before anything fills ActionFields or SubSlots, so their
            // CollectionChanged handlers see every later addition and keep SubAreas in step.
            RegistEvents();

            // Articles must be loaded before GenerateNewImage, which raises ToolTipText, and
            // before the editor status and sub-slot steps, which all read them.
            Articles = GetSlotArticles();

            SlotName = Slot.Name;

            GenerateNewImage();
            RegistCommands();
            DefineActionFields();
            // The sub-slot search needs ArticleImage, which GenerateNewImage has just created.
            // DefineSlots returns nothing when ArticleImage is null.
            if (!slotsAreaFromOutside)
            {
                InvestigateSlotInSlot();
            }
            DefineEditorStatus();
        }

        /// <summary>
        /// Used for sub-slots. The chained constructor first builds its own presenter through
        /// GenerateNewImage, and that presenter is then replaced by the area handed in by the
        /// parent.
        /// </summary>
        public SlotViewModel(ConfiguratorCore core, Slot slot, IGraphicPresenterArea graphicArea) : this(core, slot, true)
        {
            ArticleImage = graphicArea;
            // When graphicArea is null, ArticleImage ends up null and the sub-slot search below
            // finds no children.
            _hasGraphicAreaDefineByParent = graphicArea != null;
            InvestigateSlotInSlot();
        }

        #endregion Constructors

        #region Private Members

        private const string SlaveStatusTextId = "MDC.Config.SlaveStatus";
        private const string IoLinkStatusTextId = "MDC.Config.IoLinkStatus";
        private const string IdentStatusTextId = "MDC.Config.IdentStatus";

        /// <summary>
        /// Values of the OpenEditorCommand parameter, compared in OnOpenEditorCommandExecute to
        /// pick the editor.
        /// </summary>
        const string EditorTypeSlave = "Slave";
        const string EditorTypeIoLink = "IoLink";
        const string EditorTypeIdent = "Ident";

        private ObservableCollection<IActionFieldPresenter> _actionFields;
        private string _asiSlaveConnections;
        /// <summary>
        /// True when ArticleImage is an area of the parent's presenter. GenerateNewImage then only
        /// re-notifies its size and position instead of refreshing it.
        /// </summary>
        private bool _hasGraphicAreaDefineByParent;
        private string _identConnections;
        private bool _identStatus;
        private string _ioLinkConnections;
        private bool _ioLinkStatus;
        private bool _slavesStatus;
        private string _slotName;
        private ObservableCollection<SlotViewModel> _subSlots;
        private IdentEditorViewModel _identEditorVm;
        /// <summary>
        /// Starts empty, so Any() calls made before the first load do not hit null.
        /// </summary>
        private IEnumerable<Article> _articles = new List<Article>();
        /// <summary>
        /// Drop-target state. OnActivatedDropTarget and TryActivateSlotAsync set it, and
        /// CanReceiveData returns it.
        /// </summary>
        private bool _isActive = true;
        private ObservableCollection<object> _subAreas = new ObservableCollection<object>();

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Created lazily. Dispose sets the field to null, and a later read then yields a fresh
        /// empty collection.
        /// </summary>
        public ObservableCollection<IActionFieldPresenter> ActionFields => _actionFields ?? (_actionFields = new ObservableCollection<IActionFieldPresenter>());

        public IGraphicPresenterArea ArticleImage
        {
            get; set;
        }

        public IEnumerable<Article> Articles
        {
            get
            {
                return _articles;
            }
            set
            {
                _articles = value;
                RaisePropertyChanged(() => Articles);
            }
        }
        public string AsiSlaveConnections
        {
            get
            {
                return _asiSlaveConnections;
            }
            set
            {
                _asiSlaveConnections = value;
                RaisePropertyChanged(() => AsiSlaveConnections);
            }
        }
        public DelegateCommand ChangeAccessoryCommand { get; set; }
        public DelegateCommand CloseGapCommand { get; set; }

        /// <summary>
        /// Drag source payload: a Slot-sourced container that holds only the slot's master article,
        /// or null when the slot has none. Reading it also hands the package to the core's
        /// drop-target activation before returning it.
        /// </summary>
        public object Data
        {
            get
            {
                var masterArticle = SlotHelper.GetMasterArticle(ServiceHelper.SolutionGraph, Slot);
                if (masterArticle == null)
                {
                    return null;
                }

                var outputPackage = new DragAndDropContainer(DragAndDropSource.Slot)
                    {
                        ExistingArticles = new List<Article>
                            {
                                masterArticle
                            }
                    };

                Core.RaiseActivatedDropTargetAsync(outputPackage);

                return outputPackage;
            }
        }

        public DelegateCommand ExportGraphicCommand { get; set; }
        /// <summary>
        /// A drag can start only when the slot holds at least one article.
        /// </summary>
        public bool HasData
        {
            get
            {
                return Articles != null && Articles.Any();
            }
        }

        public string IdentConnections
        {
            get
            {
                return _identConnections;
            }
            set
            {
                _identConnections = value;
                RaisePropertyChanged(() => IdentConnections);
            }
        }

        public bool IdentStatus
        {
            get { return _identStatus; }
        }

        public string IoLinkConnections
        {
            get
            {
                return _ioLinkConnections;
            }
            set
            {
                _ioLinkConnections = value;
                RaisePropertyChanged(() => IoLinkConnections);
            }
        }

        public bool IoLinkStatus
        {
            get { return _ioLinkStatus; }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        /// <summary>
        /// True only when the slot holds articles and the current device's "ConfigurationControl"
        /// flag is set.
        /// </summary>
        public bool IsConfigurationOptionsOn
        {
            get
            {
                return Articles.Any() && Core.CurrentDevice.GetBooleanPropery("ConfigurationControl");
            }
        }

        public bool IsEnabled => Slot.IsEnabled;

        /// <summary>
        /// True when the slot's module has at least one selected configuration option. It is false
        /// when GetArticle finds no module.
        /// </summary>
        public bool IsPartOfCurrentOption
        {
            get
            {
                var article = GetArticle();
                if (article == null)
                {
                    return false;
                }
                return ConfigurationOptionHelper.GetConfigurationOptions(ServiceHelper.SolutionGraph, article).Any(item => item.Selected);
            }
        }

        public bool IsSupportPossible
        {
            get
            {
                return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.Rack, null);
            }
        }

        public DelegateCommand MoveRightCommand { get; set; }
        public DelegateCommand<string> OnlineSupportCommand { get; set; }
        public DelegateCommand<string> OpenEditorCommand { get; set; }
        public DelegateCommand PinAssignmentCommand { get; private set; }
        public DelegateCommand ShowPropertiesCommand { get; set; }

        public bool SlavesStatus
        {
            get { return _slavesStatus; }
        }

        internal Slot Slot { get; private set; }

        public string SlotName
        {
            get
            {
                return _slotName;
            }
            set
            {
                _slotName = value;
                RaisePropertyChanged(() => SlotName);
            }
        }

        public bool SlotVisibility
        {
            get
            {
                return Slot != null && Slot.Visible;
            }
        }

        public ObservableCollection<object> SubAreas
        {
            get
            {
                return _subAreas ?? (_subAreas = new ObservableCollection<object>());
            }
        }

        /// <summary>
        /// Sub slots, which can have a graphic too
        /// </summary>
        public ObservableCollection<SlotViewModel> SubSlots => _subSlots ?? (_subSlots = new ObservableCollection<SlotViewModel>());

        /// <summary>
        /// Modules sort first, articles of type "A" second and all others last. Only modules and
        /// accessories produce text; other types are skipped. For example, one module plus one
        /// accessory gives the module's id text and indented Mlfb, a blank line, then the
        /// accessory's id text and Mlfb. Trim removes the outer whitespace.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                var articlesArray = Articles.ToArray();
                if (!articlesArray.Any())
                {
                    return null;
                }
                var sortedListForTooltip = articlesArray.OrderBy(art => art.Type == Module.WellKnownArticleType ? 0 : art.Type == "A" ? 1 : 2);
                var current = new StringBuilder();
                foreach (var article in sortedListForTooltip)
                {
                    switch (article.Type)
                    {
                        // The leading empty line separates each accessory from the entry before
                        // it. For the first entry it is removed by the final Trim.
                        case Accessory.WellKnownArticleType:
                            current.AppendLine();
                            current.AppendLine(ServiceHelper.ProductService.GetIdText(article.Mlfb, ServiceHelper.CultureService.CurrentCulture));
                            current.AppendLine("   " + article.Mlfb);
                            break;
                        case Module.WellKnownArticleType:
                            current.AppendLine(ServiceHelper.ProductService.GetIdText(article.Mlfb, ServiceHelper.CultureService.CurrentCulture));
                            current.AppendLine("   " + article.Mlfb);
                            break;
                    }
                }
                return current.ToString().Trim();
            }
        }

        #endregion Public Members

        #region Public Methodes
        /// <summary>
        /// Acceptance depends only on IsActive, as set earlier by the drop-target checks. The data
        /// itself is not inspected here.
        /// </summary>
        public bool CanReceiveData(object data)
        {
            return IsActive;
        }

        #endregion Public Methodes

        #region Private members
        /// <summary>
        /// Each child view model is disposed before the collection is cleared, so children released
        /// here are not left with live subscriptions.
        /// </summary>
        private void ClearGraphic()
        {
            foreach (var item in SubSlots)
            {
                item.Dispose();
            }
            SubSlots.Clear();
        }

        /// <summary>
        /// Old action fields are disposed and removed before new ones are built from the current
        /// device and slot. Each Clear and AddRange changes the collection and so rebuilds
        /// SubAreas.
        /// </summary>
        private void DefineActionFields()
        {
            ActionFields.ForEach(item => item.Dispose());
            ActionFields.Clear();

            var layoutMetaInfo = new ActionFieldMetaInfo(ServiceHelper.Logger)
                {
                    ActionFieldsType = ActionFieldsTypes.BindingActionsFields,
                    ProductService = ServiceHelper.ProductService,
                    SolutionGraph = ServiceHelper.SolutionGraph,
                    Device = Core.CurrentDevice,
                    Slot = Slot
                };

            ActionFields.AddRange(ActionFieldsFactory.GetActionFields(layoutMetaInfo));
        }

        private void DefineEditorStatus()
        {
            DefineSlaveEditorStatus();
            DefineIoLinkEditorStatus();
            DefineIdentEditorStatus();
        }

        /// <summary>
        /// Ident status needs a "CommunicationModule" article that is also of device type
        /// "RfidSystems". IdentConnections then holds the number of direct incoming
        /// "IdentCommunication" connections to it, for example "2" for two readers.
        /// </summary>
        private void DefineIdentEditorStatus()
        {
            var idRfidArticle = _articles.FirstOrDefault(article => ServiceHelper.GroupService.IsMemberOfGroup(article.Mlfb, "CommunicationModule"));
            if (idRfidArticle == null || !ServiceHelper.ProductService.IsMemberOfDeviceType(idRfidArticle.Mlfb, "RfidSystems"))
            {
                _identStatus = false;
                RaisePropertyChanged(() => IdentStatus);
                return;
            }

            var identConnections = ConnectionHelper.GetDirectIncomingConnections(ServiceHelper.SolutionGraph, idRfidArticle, conn => conn.ConnectionType == "IdentCommunication");
            IdentConnections = identConnections.Count().ToString();
            _identStatus = true;
            RaisePropertyChanged(() => IdentStatus);
        }

        /// <summary>
        /// The first article in the "IoLinkMaster" group decides the status. When one is present,
        /// IoLinkConnections becomes the count of connected IoLink articles, for example "3". When
        /// none is present, the status is false and the connection text is not touched.
        /// </summary>
        private void DefineIoLinkEditorStatus()
        {
            var ioLinkArticle = _articles.FirstOrDefault(article => ServiceHelper.GroupService.IsMemberOfGroup(article.Mlfb, "IoLinkMaster"));
            if (ioLinkArticle == null)
            {
                _ioLinkStatus = false;
                RaisePropertyChanged(() => IoLinkStatus);
                return;
            }

            var connectedIoLinkArticles = NetworkHelper.GetConnectedIoLinkArticle(ServiceHelper.SolutionGraph, ioLinkArticle);
            IoLinkConnections = connectedIoLinkArticles.Count().ToString();
            _ioLinkStatus = true;
            RaisePropertyChanged(() => IoLinkStatus);
        }

        /// <summary>
        /// Same pattern for the first article in the "AsiMaster" group, counting its connected
        /// slaves into AsiSlaveConnections.
        /// </summary>
        private void DefineSlaveEditorStatus()
        {
            var asiMasterArticle = _articles.FirstOrDefault(article => ServiceHelper.GroupService.IsMemberOfGroup(article.Mlfb, "AsiMaster"));
            if (asiMasterArticle == null)
            {
                _slavesStatus = false;
                RaisePropertyChanged(() => SlavesStatus);
                return;
            }

            var connectedAsiSlaves = NetworkHelper.GetConnectedAsiSlavesArticle(ServiceHelper.SolutionGraph, asiMasterArticle);
            AsiSlaveConnections = connectedAsiSlaves.Count().ToString();
            _slavesStatus = true;
            RaisePropertyChanged(() => SlavesStatus);
        }

        /// <summary>
        /// Collects the sub-slots of every module and pairs each with a suitable area among this
        /// slot's sub-image areas. Slots without an area are dropped. Each remaining slot gets a
        /// child view model built with the area constructor, which in turn searches its own
        /// sub-slots. ToList builds the children once, eagerly.
        /// </summary>
        private IEnumerable<SlotViewModel> DefineSlots(IEnumerable<Module> modules)
        {
            if (modules == null)
            {
                return new List<SlotViewModel>();
            }
            if (ArticleImage == null)
            {
                return new List<SlotViewModel>();
            }
            return modules.SelectMany(module => ArticleHelper.GetSubSlots(ServiceHelper.SolutionGraph, module))
                .Select(slot => new { slot, foundGraphicArea = GraphicPresenterFactory.GetSuitableGraphicArea(slot, ArticleImage.SubImageAreas) })
                .Where(a => a.foundGraphicArea != null).Select(a => new SlotViewModel(Core, a.slot, a.foundGraphicArea)).ToList();
        }

        /// <summary>
        /// Runs on the calling thread and replaces the sub-slot view models with those from
        /// DefineSlots. IsDefineSlotsRunning is set to true whether or not any sub-slot was found.
        /// </summary>
        private void DefineSlotsAsync(IEnumerable<Module> modules)
        {
            if (modules == null)
            {
                return;
            }
            var subslots = DefineSlots(modules).ToList();

            SubSlots?.ForEach(item => item.Dispose());
            if (!subslots.Any())
            {
                IsDefineSlotsRunning = true;
                return;
            }
            SubSlots.AddRange(subslots);
            IsDefineSlotsRunning = true;
        }

        /// <summary>
        /// Disposes child sub-slots and action fields, then drops the references to the slot,
        /// articles and name. The image area is disposed whether it was built here or handed in by
        /// the parent.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            SubSlots.ForEach(item => item.Dispose());
            _subSlots = null;
            ActionFields.ForEach(item => item.Dispose());
            _actionFields = null;

            _hasGraphicAreaDefineByParent = false;
            Slot = null;
            _articles = null;
            _slotName = null;
            ArticleImage?.Dispose();
        }
        /// <summary>
        /// Has three cases. With no presenter yet, one is created from the slot and nothing is
        /// re-notified. With its own presenter, it is refreshed and announced. With a
        /// parent-provided area, only its size and position are re-notified.
        /// </summary>
        public void GenerateNewImage(bool withSetActivState = true)
        {
            RaisePropertyChanged(() => ToolTipText);
            SlotName = Slot.Name;
            RaisePropertyChanged(() => SlotVisibility);

            if (ArticleImage == null)
            {
                var graphicMetaInfos = new GraphicMetaInfos(ServiceHelper.SolutionGraph, ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.Eplan);
                ArticleImage = GraphicPresenterFactory.GetGraphicPresenter(Slot, graphicMetaInfos);
                return;
            }
            if (!_hasGraphicAreaDefineByParent)
            {
                ArticleImage.RefreshPresenter();
                RaisePropertyChanged(() => ArticleImage);
                return;
            }
            RaisePropertyChanged(() => ArticleImage.AreaSize);
            RaisePropertyChanged(() => ArticleImage.AreaPosition);
        }

        /// <summary>
        /// Returns null for an empty or missing slot. Otherwise it asks SlotHelper for the slot's
        /// module rather than picking one from Articles.
        /// </summary>
        public override Article GetArticle()
        {
            if (Articles == null || !Articles.Any() || Slot == null)
            {
                return null;
            }
            return SlotHelper.GetModule(ServiceHelper.SolutionGraph, Slot);
        }

        /// <summary>
        /// Passes false as the second argument of GetArticles and gives an empty list when there is
        /// no slot.
        /// </summary>
        private IEnumerable<Article> GetSlotArticles()
        {
            if (Slot == null)
            {
                return new List<Article>();
            }
            return ServiceHelper.SolutionGraph.GetArticles(Slot, false);
        }

        /// <summary>
        /// Only Module articles can carry sub-slots, so accessories and other types are filtered
        /// out before the search.
        /// </summary>
        private void InvestigateSlotInSlot()
        {
            var modules = Articles.OfType<Module>();
            DefineSlotsAsync(modules);
        }
        #region Methodes for Commands

        #region Event Handler

        /// <summary>
        /// This method is called, after the user has grabbed an item and releases the mouse on this image presenter.
        /// 
        /// It: 
        ///   -decides if this image presenter is able to host the grabed object, 
        ///   -sets that information back to the object that was grabbed
        /// </summary>
        /// <param name="container">holds the information about the object that was grabed</param>
        private void OnActivatedDropTarget(DragAndDropContainer container)
        {
            // A null container turns the slot off as a drop target.
            if (container == null)
            {
                IsActive = false; return;
            }

            switch (container.Source)
            {
                case DragAndDropSource.Slot:
                    var firstArticle = container.ExistingArticles.FirstOrDefault();
                    if (firstArticle == null)
                    {
                        IsActive = false;
                        return;
                    }
                    // Dragging from a slot onto that same slot is refused.
                    if (ArticleHelper.GetSlot(ServiceHelper.SolutionGraph, firstArticle).Id == Slot.Id)
                    {
                        IsActive = false; return;
                    }
                    TryActivateSlotAsync(container.ExistingArticles.OfType<IArticle>().ToArray());
                    break;

                case DragAndDropSource.Catalog:
                    // A catalog drag is refused when any item is not an article or is disabled.
                    if (container.CatalogItems.Any(catalogItem => !catalogItem.IsArticle || !catalogItem.IsEnabled))
                    {
                        IsActive = false;
                        return;
                    }
                    TryActivateSlotAsync(container.CatalogItems.OfType<IArticle>().ToArray());
                    break;

                case DragAndDropSource.Device:
                    // A device drag is accepted only when every article is either a Module or in
                    // the "PluggableAccessory" group. Sources that match no case leave IsActive
                    // unchanged.
                    if (container.ExistingArticles.Any(article => !(article is Module) && !ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "PluggableAccessory")))
                    {
                        IsActive = false;
                        return;
                    }
                    TryActivateSlotAsync(container.ExistingArticles.OfType<IArticle>().ToArray());
                    break;
            }
        }

        private bool OnChangeAccessoryCommandCanExecute()
        {
            return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.ChangeAccessory, ActionSource.Slot, Slot);
        }

        private void OnChangeAccessoryCommandExecute()
        {
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ChangeAccessory, ActionSource.Slot);
        }

        private bool OnCloseGapCommandCanExecute()
        {
            return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.CloseGap, ActionSource.Slot, null);
        }

        private void OnCloseGapCommandExecute()
        {
            if (Slot == null)
            {
                return;
            }
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.CloseGap, ActionSource.Slot);
        }

        private bool OnExportGraphicCommandCanExecute()
        {
            return SlotHelper.GetParentArticle(ServiceHelper.SolutionGraph, Slot) is Rack;
        }

        private void OnExportGraphicCommandExecute()
        {
            if (Slot == null)
            {
                return;
            }
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ExportGraphic, ActionSource.Slot, Slot);
        }

        private void OnMoveRightCommandExecute()
        {
            if (Slot == null)
            {
                return;
            }
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.MoveRight, ActionSource.Slot, Slot);
        }

        private void OnOnlineSupportCommandExecute(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.Slot, mlfb);
        }

        /// <summary>
        /// Ignores editorType: enabled whenever any editor status holds. Execute then checks the
        /// status for the requested type.
        /// </summary>
        private bool OnOpenEditorCommandCanExecute(string editorType)
        {
            return SlavesStatus || IoLinkStatus || IdentStatus;
        }

        private void OnOpenEditorCommandExecute(string editorType)
        {
            if (editorType == EditorTypeSlave)
            {
                if (!SlavesStatus)
                {
                    return;
                }
                ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenSlaveEditor, ActionSource.Slot, Slot);
            }
            else if (editorType == EditorTypeIoLink)
            {
                if (!IoLinkStatus)
                {
                    return;
                }
                ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenIoLinkEditor, ActionSource.Slot, Slot);
            }
            else if (editorType == EditorTypeIdent)
            {
                if (!IdentStatus)
                {
                    return;
                }
                // The view model is kept in a field so that IdentEditorClosed can unsubscribe from
                // it and recompute the Ident status.
                _identEditorVm = new IdentEditorViewModel(Slot);
                ServiceHelper.PopupService.Show<IdentEditor>(_identEditorVm);
                _identEditorVm.Closed += IdentEditorClosed;
            }
        }

        /// <summary>
        /// After the Ident editor closes, its connections may have changed, so the status and count
        /// are recomputed before the handler detaches.
        /// </summary>
        private void IdentEditorClosed(Cyravex.Windows.Prism.Popup.BasePopupViewModel sender, PopupCloseStates state, object args)
        {
            DefineIdentEditorStatus();
            _identEditorVm.Closed -= IdentEditorClosed;
            _identEditorVm = null;
        }

        /// <summary>
        /// Enabled only when the slot holds exactly one module and the product service returns pin
        /// data for it. Two modules, or none, keep it disabled.
        /// </summary>
        private bool OnPinAssignmentCommandCanExecute()
        {
            var modules = Articles.Where(art => art.Type == Module.WellKnownArticleType).ToArray();

            if (modules.Length != 1)
            {
                return false;
            }

            var data = ServiceHelper.ProductService.GetArticlePinAssignment(modules.First().Mlfb);
            if (!data.Any())
            {
                return false;
            }

            return true;
        }

        private void OnPinAssignmentCommandExecute()
        {
            var modules = Articles.Where(art => art.Type == Module.WellKnownArticleType).ToArray();

            if (modules.Length != 1)
            {
                return;
            }
            PinAssignmentHelper.DisplayPopup(modules.First().Mlfb.Yield());
        }

        /// <summary>
        /// Catalog selections made by the core itself are ignored. Others mark this slot active or
        /// inactive for the selected items.
        /// </summary>
        private void OnSelectedCatalogItemsChanged(IEnumerable<CatalogItem> catalogItems)
        {
            if (!Core.InternalCatalogItemSelection)
            {
                TryActivateSlotAsync(catalogItems.OfType<IArticle>().ToArray());
            }
        }

        private bool OnShowPropertiesCommandCanExecute()
        {
            var article = Articles?.FirstOrDefault(item => item is Module);
            if (article == null)
            {
                return false;
            }
            return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.ShowProperties, ActionSource.Slot, article);
        }

        private void OnShowPropertiesCommandExecute()
        {
            var article = Articles?.FirstOrDefault(item => item is Module);
            if (article == null)
            {
                return;
            }
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ShowProperties, ActionSource.Slot, article);
        }

        /// <summary>
        /// Any change to either source rebuilds SubAreas in full, with action fields first and
        /// sub-slots after them.
        /// </summary>
        private void OnSubAreasChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _subAreas.Clear();

            SubAreas.AddRange(ActionFields);
            SubAreas.AddRange(SubSlots);
        }
        #endregion Event Handler

        #region Public DragAndDrop implementation

        /// <summary>
        /// Acts only on a DragAndDropContainer while IsActive holds. Slot and device drags replug
        /// the existing articles into this slot. Catalog drags place each item once.
        /// </summary>
        public void ReceiveData(object data)
        {
            var outputPackage = data as DragAndDropContainer;
            if (outputPackage == null)
            {
                return;
            }

            if (!CanReceiveData(data))
            {
                return;
            }

            switch (outputPackage.Source)
            {
                case DragAndDropSource.Slot:
                case DragAndDropSource.Device:
                    var existingArticles = outputPackage.ExistingArticles.ToList();
                    var possibleModule = existingArticles.FirstOrDefault(item => item is Module);
                    // A drag whose module already sits in this slot is ignored, so a slot never
                    // replugs onto itself.
                    if (possibleModule != null)
                    {
                        var fromSlot = ArticleHelper.GetSlot(ServiceHelper.SolutionGraph, possibleModule);
                        if (fromSlot != null && fromSlot.Id == Slot.Id)
                        {
                            return;
                        }
                    }
                    Core.ReplugArticles(Slot, existingArticles);
                    break;

                case DragAndDropSource.Catalog:
                    // Every catalog item gets a quantity of 1. The items must be distinct, since
                    // ToDictionary rejects duplicate keys.
                    var articles = outputPackage.CatalogItems.ToDictionary(item => item, item => 1);
                    Core.RaisePlaceCatalogItems(articles, Slot);
                    break;
            }
        }

        #endregion Public DragAndDrop implementation

        /// <summary>
        /// Repeats the constructor's build order on fresh data: reload articles, update the image,
        /// rebuild sub-slots, recompute editor status, then notify the computed flags.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Articles = GetSlotArticles();
            GenerateNewImage();
            // The image must be updated before the sub-slots are rebuilt, because DefineSlots
            // matches them against ArticleImage's sub-image areas.
            ClearGraphic();
            InvestigateSlotInSlot();
            RaisePropertyChanged(() => SubSlots);
            DefineEditorStatus();
            RaisePropertyChanged(() => IsConfigurationOptionsOn);
            RaisePropertyChanged(() => IsPartOfCurrentOption);
            RaisePropertyChanged(() => IsEnabled);
        }

        /// <summary>
        /// Re-queries every command's CanExecute, since they read Articles, Slot and editor status,
        /// which change on refresh.
        /// </summary>
        internal override void RefreshCommand()
        {
            base.RefreshCommand();
            ChangeAccessoryCommand?.RaiseCanExecuteChanged();
            MoveRightCommand?.RaiseCanExecuteChanged();
            CloseGapCommand?.RaiseCanExecuteChanged();
            ExportGraphicCommand?.RaiseCanExecuteChanged();
            ShowPropertiesCommand?.RaiseCanExecuteChanged();
            OnlineSupportCommand?.RaiseCanExecuteChanged();
            OpenEditorCommand?.RaiseCanExecuteChanged();
            PinAssignmentCommand?.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsSupportPossible);
        }

        public void RefreshConnections()
        {
            DefineActionFields();
        }

        /// <summary>
        /// MoveRight is enabled when the slot holds articles, and online support when an Mlfb
        /// string is passed. The other commands delegate to context-menu checks or the status
        /// flags.
        /// </summary>
        internal sealed override void RegistCommands()
        {
            base.RegistCommands();
            ChangeAccessoryCommand = new DelegateCommand(OnChangeAccessoryCommandExecute, OnChangeAccessoryCommandCanExecute);
            MoveRightCommand = new DelegateCommand(OnMoveRightCommandExecute, () => Articles.Any());
            CloseGapCommand = new DelegateCommand(OnCloseGapCommandExecute, OnCloseGapCommandCanExecute);
            ExportGraphicCommand = new DelegateCommand(OnExportGraphicCommandExecute, OnExportGraphicCommandCanExecute);
            ShowPropertiesCommand = new DelegateCommand(OnShowPropertiesCommandExecute, OnShowPropertiesCommandCanExecute);
            OnlineSupportCommand = new DelegateCommand<string>(OnOnlineSupportCommandExecute, mlfb => !string.IsNullOrEmpty(mlfb));
            OpenEditorCommand = new DelegateCommand<string>(OnOpenEditorCommandExecute, OnOpenEditorCommandCanExecute);
            PinAssignmentCommand = new DelegateCommand(OnPinAssignmentCommandExecute, OnPinAssignmentCommandCanExecute);
        }

        /// <summary>
        /// Hooks the core's catalog-selection and drop-target events and the two collections that
        /// feed SubAreas.
        /// </summary>
        internal sealed override void RegistEvents()
        {
            base.RegistEvents();
            Core.SelectedCatalogItemsChanged += OnSelectedCatalogItemsChanged;
            Core.ActivatedDropTarget += OnActivatedDropTarget;
            SubSlots.CollectionChanged += OnSubAreasChanged;
            ActionFields.CollectionChanged += OnSubAreasChanged;
        }

        /// <summary>
        /// Returns null for no items, and false as soon as an item is null, a non-article catalog
        /// item, an unknown IArticle kind, or not allowed by the product service. A rack item
        /// returns true at once and skips the remaining checks. Otherwise it returns true only when
        /// every item is allowed. For example, [allowed module, rack] gives true, while [disallowed
        /// module, rack] gives false.
        /// </summary>
        private bool? TryActivateSlot(params IArticle[] catalogItems)
        {
            if (catalogItems == null || !catalogItems.Any())
            {
                return null;
            }
            var allowToSelect = false;
            foreach (var catalogItem in catalogItems)
            {
                if (catalogItem == null)
                {
                    return false;
                }
                IArticle articleToCheck = null;

                if (catalogItem is CatalogItem)
                {
                    var item = catalogItem as CatalogItem;
                    if (!item.IsArticle)
                    {
                        return false;
                    }
                    if (item.ArticleType == Rack.WellKnownArticleType)
                    {
                        return true;
                    }
                    articleToCheck = item;
                }
                else if (catalogItem is Article)
                {
                    var item = catalogItem as Article;
                    if (item.Type == Rack.WellKnownArticleType)
                    {
                        return true;
                    }
                    articleToCheck = item;
                }
                if (articleToCheck == null)
                {
                    return false;
                }
                allowToSelect = ServiceHelper.ProductService.AllowToSelectSlot(Slot, articleToCheck.Mlfb, IsSelected, Core.CurrentDevice.DeviceTypeId, ServiceHelper.SolutionGraph);
                if (!allowToSelect)
                {
                    return false;
                }
            }
            return allowToSelect;
        }

        /// <summary>
        /// A null result, meaning no items, leaves IsActive unchanged. Otherwise the result becomes
        /// IsActive, and slot visibility is re-notified.
        /// </summary>
        private void TryActivateSlotAsync(params IArticle[] catalogItems)
        {
            if (catalogItems == null || !catalogItems.Any())
            {
                return;
            }

            var result = TryActivateSlot(catalogItems);
            if (!result.HasValue)
            {
                return;
            }

            IsActive = result.Value;
            RaisePropertyChanged(() => SlotVisibility);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            ChangeAccessoryCommand = null;
            MoveRightCommand = null;
            CloseGapCommand = null;
            ExportGraphicCommand = null;
            ShowPropertiesCommand = null;
            OnlineSupportCommand = null;
            OpenEditorCommand = null;
        }

        /// <summary>
        /// Core may already be gone when this runs, so the core handlers are detached only when it
        /// is present.
        /// </summary>
        internal override void UnregistEvents()
        {
            base.UnregistEvents();
            if (Core != null)
            {
                Core.SelectedCatalogItemsChanged -= OnSelectedCatalogItemsChanged;
                Core.ActivatedDropTarget -= OnActivatedDropTarget;
            }
            SubSlots.CollectionChanged -= OnSubAreasChanged;
            ActionFields.CollectionChanged -= OnSubAreasChanged;
        }

        #endregion Methodes for Commands

        #endregion Private members
    }
}
