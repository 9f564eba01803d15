/*
 * Drives a details panel that lists the modules and pluggable accessories sitting directly in the
 * core's current device, and passes the user's selection on to the business layer. The list is
 * built on a thread-pool task and installed by a continuation on the core's scheduler, which first
 * disposes the previous items; Refresh repeats that cycle. The single-selection, multi-selection
 * and pre-context-menu commands share one internal selection list and forward it as module or
 * accessory selection messages. Context-menu actions arrive through ContextMenuHelper events and
 * are filtered to the unplug-article source. Drops from the catalog or from slots are handed to
 * the core for placing or replugging.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Tasks;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;
using System.Linq;
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
    /// <summary>
    ///     Die ViewModel für den Detailbereich, welcher nicht eingesteckten Artikel anzeigt.
    /// </summary>
    public class UnpluggedArticlesAreaViewModel : DetailsViewModelBase, IDataReceiver
    {
        #region Member

        #region private Member

        /// <summary>
        /// Configurator core that supplies the current device, the scheduler for UI updates and the
        /// module name id. Dispose sets it to null, and the selection and paste handlers check for
        /// that so they do nothing afterwards.
        /// </summary>
        private ConfiguratorCore _core;

        /// <summary>
        /// True while a rebuild of the list is running; set in DefineUnpluggedArticlesAsync and
        /// cleared again by its continuation.
        /// </summary>
        private bool _isDefineUnpluggedArticles;

        /// <summary>
        /// Items currently selected in this panel. Single selection replaces the list, multi
        /// selection adds or removes one item, a rebuild clears it, and Dispose sets it to null.
        /// </summary>
        private System.Collections.Generic.List<UnpluggedArticleViewModel> _internalSelectedArticles = new System.Collections.Generic.List<UnpluggedArticleViewModel>();

        /// <summary>
        /// Stays true until a rebuild yields an empty list; an empty result hides the panel only
        /// while this is still true.
        /// </summary>
        private bool _isFristTimeOpen = true;

        private System.Collections.Generic.IEnumerable<UnpluggedArticleViewModel> _unpluggedArticles;

        /// <summary>
        /// Set to true whenever a rebuild finds items. An empty result sets it to false only on the
        /// first empty rebuild and otherwise leaves it unchanged.
        /// </summary>
        private bool _showUnpluggedArticles;

        #endregion private Member

        #endregion Member

        #region Constructors

        /// <summary>
        /// Initialisiert eine neue Klasse um den Detailbereich anzuzeigen.
        /// </summary>
        /// <param name="core">Die Core Klasse.</param>
        public UnpluggedArticlesAreaViewModel(ConfiguratorCore core) :
            base("Empty")
        {
            _core = core;

            // Starts the background load before the commands exist; the items appear later, when
            // the continuation runs on the core's scheduler.
            this.DefineUnpluggedArticlesAsync();

            this.RegistCommands();
            this.RegistEvents();
        }

        #endregion Constructors

        #region Properties

        #region Public

        /// <summary>
        /// Gibt an, ob die nicht eingesteckten Verbindungen definiert werden.
        /// </summary>
        public bool IsDefineUnpluggedArticles
        {
            get { return _isDefineUnpluggedArticles; }
            set
            {
                // Raises a change notification on every set, even when the value is unchanged.
                _isDefineUnpluggedArticles = value;
                this.RaisePropertyChanged(() => this.IsDefineUnpluggedArticles);
            }
        }

        /// <summary>
        /// Das Command für die Multiauswahl
        /// </summary>
        public DelegateCommand<UnpluggedArticleViewModel> MultiSelectionCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gibt oder setzt das Command, welches aufgerufen wird, 
        /// um ggf. das ausgewählte Item zuerst ohne Strg selezieren und dann 
        ///  das Kontexmenü anzuzeigen.
        /// </summary>
        public DelegateCommand<UnpluggedArticleViewModel> SelectBeforContextMenuCommand
        {
            get; set;
        }

        /// <summary>
        /// Gibt an, ob die nicht eingesteckten Verbindungen angezeigt werden sollen.
        /// </summary>
        public bool ShowUnpluggedArticles
        {
            get { return _showUnpluggedArticles; }
            set
            {
                _showUnpluggedArticles = value;
                this.RaisePropertyChanged(() => this.ShowUnpluggedArticles);
            }
        }

        /// <summary>
        /// Das Command für die Einzelauswahl
        /// </summary>
        public DelegateCommand<UnpluggedArticleViewModel> SingleSelectionCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gibt die nicht eingesteckten Verbindungen an.
        /// </summary>
        public System.Collections.Generic.IEnumerable<UnpluggedArticleViewModel> UnpluggedArticles
        {
            get { return _unpluggedArticles; }
            set
            {
                _unpluggedArticles = value;
                this.RaisePropertyChanged(() => this.UnpluggedArticles);
            }
        }

        #endregion Public

        #endregion Properties

        #region Methods

        #region Private

        private System.Collections.Generic.IEnumerable<UnpluggedArticleViewModel> DefineUnpluggedArticles()
        {
            // Without a core there is no device to read, so an empty sequence is returned instead
            // of null, letting the continuation install an empty list.
            if (_core == null) { return Enumerable.Empty<UnpluggedArticleViewModel>(); }

            // Module aus DeviceHelper benutzen, keine Achung ob sie fehlen
            var panels = GetModulesInDevice();

            // Keeps only articles whose Mlfb the product service reports as a member of the
            // article group "PluggableAccessory"; ToList forces the query while still on the
            // background thread.
            var unpluggedArticles =
                DeviceHelper.GetArticlesDirectlyInDevice<Article>(ServiceHelper.SolutionGraph, _core.CurrentDevice, false)
                    .Where(article => ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "PluggableAccessory"))
                    .ToList();

            // Modules come first, followed by the accessories, and each gets its own
            // UnpluggedArticleViewModel bound to the core. The list is materialised so that the
            // continuation later disposes exactly the instances it shows.
            return panels.Cast<Article>().Concat(unpluggedArticles)
                .Select(item => new UnpluggedArticleViewModel(
                    _core,
                    item))
                .ToList();
        }

        private System.Collections.Generic.IEnumerable<Module> GetModulesInDevice()
        {
            var panels = DeviceHelper.GetArticlesDirectlyInDevice<Module>(ServiceHelper.SolutionGraph, _core.CurrentDevice, true).ToList();

            // For the "PanelControlConfigurator" module name id the first module found is left
            // out, e.g. modules [A, B, C] give [B, C]; any other id keeps all of them.
            return _core.ModuleNameId == "PanelControlConfigurator" ? panels.Skip(1) : panels;
        }

        private void DefineUnpluggedArticlesAsync()
        {
            // The flag is raised on the calling thread before the work is queued.
            this.IsDefineUnpluggedArticles = true;
            // DefineUnpluggedArticles runs on the default thread-pool scheduler. The continuation
            // is queued on the core's scheduler, so disposing old items and raising property
            // changes happen there. Failures from the chain reach ExceptionHandler together with
            // the logger and this view model.
            Task.Factory.StartNew(this.DefineUnpluggedArticles, System.Threading.CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default)
                .ContinueWith(taskResult =>
                {
                    // A failed build keeps the current items, ends the loading state and passes the
                    // error on to the exception handler.
                    if (taskResult.IsFaulted)
                    {
                        this.IsDefineUnpluggedArticles = false;
                        // Wait rethrows the task's exception, so the continuation itself faults
                        // here and the rest of it is skipped.
                        taskResult.Wait();
                    }

                    // Old item view models are disposed and the selection cleared before the new
                    // result is looked at; the property still references them until it is
                    // reassigned below.
                    if (this.UnpluggedArticles != null)
                    {
                        this.UnpluggedArticles.ForEach(item => item.Dispose());
                        _internalSelectedArticles.Clear();
                    }

                    if (taskResult?.Result == null)
                    {
                        this.IsDefineUnpluggedArticles = false;
                        return;
                    }

                    this.UnpluggedArticles = taskResult.Result;

                    // Example: a first rebuild with 3 items shows the panel and leaves
                    // _isFristTimeOpen true. A later empty rebuild then hides it and clears the
                    // flag, after which further empty rebuilds keep the current
                    // ShowUnpluggedArticles value.
                    if (this.UnpluggedArticles.Any())
                    {
                        this.ShowUnpluggedArticles = true;
                    }
                    else
                    {
                        if (_isFristTimeOpen)
                        {
                            this.ShowUnpluggedArticles = false;
                        }

                        _isFristTimeOpen = false;
                    }

                    this.IsDefineUnpluggedArticles = false;
                }, _core.CurrentScheduler)
                .ExceptionHandler(ServiceHelper.Logger, this);
        }

        /// <summary>
        /// Gibt die von der ViewModel genutzen unmanaged Ressourcen wieder frei
        /// und führt andere Bereinigungsvorgänge durch.
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first. Then the core reference is dropped, so handlers that check
            // _core stop acting, and every item view model is disposed before the list and the
            // selection are set to null.
            base.Dispose();
            _core = null;

            this.UnpluggedArticles?.ForEach(item => item.Dispose());
            this.UnpluggedArticles = null;
            _internalSelectedArticles = null;
        }

        private bool? OnCanExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
        {
            // Actions from any other source get null instead of true or false, so this handler
            // gives no answer for them.
            if (source != ActionSource.UnplugArticle)
            {
                return null;
            }

            switch (menuAction)
            {
                case ContextMenuAction.OpenOnlineSupport:
                case ContextMenuAction.ShowProperties:
                    // Support and properties need exactly one selected item, e.g. two selected
                    // items disable both. Paste and every action not listed here are reported as
                    // not executable.
                    return _internalSelectedArticles.Count == 1;
                case ContextMenuAction.Paste:
                    return false;
            }

            return false;
        }

        private void OnExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos)
        {
            if (source != ActionSource.UnplugArticle)
            {
                return;
            }

            switch (menuAction)
            {
                case ContextMenuAction.OpenOnlineSupport:
                {
                    // The support page is opened for the string form of the additional info, in
                    // the current culture; without that info nothing happens.
                    if (additionalInfos == null)
                    {
                        return;
                    }

                    var tmpAdditionalInfos = additionalInfos.ToString();
                    ServiceHelper.CommercialService.OpenSupportUrl(tmpAdditionalInfos, ServiceHelper.CultureService.CurrentCulture);
                    break;
                }
                case ContextMenuAction.Copy:
                    // Copy, Remove and Cut each create a fresh business command and run it with a
                    // null parameter, so nothing from this panel is passed to them.
                    new CopyCommand().Execute(null);
                    break;
                case ContextMenuAction.Remove:
                    new RemoveCommand().Execute(null);
                    break;
                case ContextMenuAction.Cut:
                    new CutCommand().Execute(null);
                    break;
                case ContextMenuAction.Paste:
                    if (_core == null)
                    {
                        return;
                    }

                    // Lese die Artikel aus den Clips
                    // Für den Paste Command braucht es die ausgewählte Position, welche im GUI aber für die
                    // nicht pluggbaren Artikel nicht existiert.
                    // Sonder das aktuell eingestellt Device der Core Klasse
                    ServiceHelper.BusinessStateMachine.Process(new DevicesSelectedMessage(this, _core.CurrentDevice));
                    // Order matters: the paste runs only after the device-selection message has
                    // been processed.
                    new PasteCommand().Execute(null);
                    break;

                case ContextMenuAction.ShowProperties:
                {
                    // Properties open only when the additional info is an Article; any other
                    // object, or null, ends the action without effect.
                    var additionalArticle = additionalInfos as Article;
                    if (null == additionalArticle)
                    {
                        return;
                    }

                    ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.ArticleProperties, additionalArticle);
                    break;
                }
            }
        }

        internal override void OnLocalCultureChanged(System.Globalization.CultureInfo currentCultur)
        {
            base.OnLocalCultureChanged(currentCultur);

            // Each item refreshes its own culture-dependent content after the base class has
            // reacted.
            this.UnpluggedArticles?.ForEach(item => item.RefreshByCultureChanged());
        }

        private bool OnMultiSelectionCommandCanExecute(UnpluggedArticleViewModel selectedItem)
        {
            return selectedItem != null;
        }

        private void OnMultiSelectionCommandExecute(UnpluggedArticleViewModel selectedItem)
        {
            // Items without an article are ignored, because membership in the selection is decided
            // by Article.Id.
            if (selectedItem?.Article == null)
            {
                return;
            }

            if (_core == null) { return; }

            // Erstelle die Liste der Items neu, sonst haben beide Seiten dieselbe 
            // Liste mit denselben Objekten
            var newList = _internalSelectedArticles.ToList();

            //  Ist das ausgewählte Item in der Liste vorhanden?
            var curItem = newList
                    .FirstOrDefault(item => item.Article.Id == selectedItem.Article.Id);

            // Toggle rule: an item not yet selected is added and marked selected, while one
            // already present is removed and unmarked. Example: with selection [A], Ctrl-click B
            // gives [A, B], and Ctrl-click A again gives [B].
            if (curItem == null)
            {
                selectedItem.IsSelected = true;
                newList.Add(selectedItem);

                if (_internalSelectedArticles == null)
                {
                    _internalSelectedArticles = new System.Collections.Generic.List<UnpluggedArticleViewModel>
                            {
                                selectedItem
                            };
                }
                else
                {
                    _internalSelectedArticles.Add(selectedItem);
                }
            }
            else
            {
                // Removal uses the clicked item itself, while the lookup above matched by
                // Article.Id.
                selectedItem.IsSelected = false;

                // Entferne den Artikel aus unserer Liste
                newList.Remove(selectedItem);

                if (_internalSelectedArticles != null)
                {
                    _internalSelectedArticles.Remove(selectedItem);
                }
                else
                {
                    _internalSelectedArticles = new System.Collections.Generic.List<UnpluggedArticleViewModel>();
                }
            }

            // Selektiere die Artikel
            this.SelectModulesInBusinessContext(_internalSelectedArticles.ToArray());

            this.RefreshCommand();
        }

        private bool OnSelectBeforContextMenuCommandCanExecute(UnpluggedArticleViewModel unpluggedArticle)
        {
            return unpluggedArticle != null;
        }

        private void OnSelectBeforContextMenuCommandExecute(UnpluggedArticleViewModel unpluggedArticle)
        {
            if (unpluggedArticle == null)
            {
                return;
            }

            // An item that is already selected keeps the current, possibly multiple, selection for
            // the context menu; otherwise the item first becomes the sole selection.
            if (unpluggedArticle.IsSelected)
            {
                return;
            }

            // Waiting on the command's task makes the single selection finish before this handler
            // returns. The null-conditional skips the call once UnregistCommands has cleared the
            // command.
            this.SingleSelectionCommand?.Execute(unpluggedArticle).Wait();
        }

        private bool OnSingleSelectionCommandCanExecute(UnpluggedArticleViewModel selectedItem)
        {
            // Always executable; a null item is filtered out in the execute handler instead.
            return true;
        }

        private void OnSingleSelectionCommandExecute(UnpluggedArticleViewModel selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }

            if (_core == null) { return; }

            // Every previously selected item is unmarked before the list is replaced by a new one
            // holding only the clicked item, e.g. [A, B] clicked on C becomes [C].
            _internalSelectedArticles?.ForEach(item =>
                item.IsSelected = false);

            selectedItem.IsSelected = true;
            _internalSelectedArticles = new System.Collections.Generic.List<UnpluggedArticleViewModel>
                            {
                                selectedItem
                            };
            this.SelectModulesInBusinessContext(_internalSelectedArticles.ToArray());

            this.RefreshCommand();
        }

        /// <summary>
        /// Aktualisiert den Inhalt und die Befehle der ViewModel.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // After the base refresh the list is rebuilt in the background, and the current items
            // are disposed when the continuation runs.
            this.DefineUnpluggedArticlesAsync();
        }

        internal sealed override void RegistCommands()
        {
            base.RegistCommands();

            // Of the three commands, only single selection can always execute; the other two
            // require a non-null item.
            this.SingleSelectionCommand = new DelegateCommand<UnpluggedArticleViewModel>(this.OnSingleSelectionCommandExecute, this.OnSingleSelectionCommandCanExecute);
            this.MultiSelectionCommand = new DelegateCommand<UnpluggedArticleViewModel>(this.OnMultiSelectionCommandExecute, this.OnMultiSelectionCommandCanExecute);
            this.SelectBeforContextMenuCommand = new DelegateCommand<UnpluggedArticleViewModel>(this.OnSelectBeforContextMenuCommandExecute, this.OnSelectBeforContextMenuCommandCanExecute);
        }

        /// <summary>
        /// Registriert sich für die benötigten Events.
        /// </summary>
        internal sealed override void RegistEvents()
        {
            base.RegistEvents();

            // The handlers stay attached until UnregistEvents removes them.
            ContextMenuHelper.ExecuteContextAction += this.OnExecuteContextAction;
            ContextMenuHelper.CanExecuteContextAction += this.OnCanExecuteContextAction;
        }

        /// <summary>
        /// Selektiert die Module im Business Context, da es keine Anschlüsse hat
        /// sondern nur aus Modulen besteht.
        /// </summary>
        /// <param name="selectedArticles">Ausgewählte Artikel (in diesem Fall nur Module) aus dem Detailview.</param>
        private void SelectModulesInBusinessContext(params UnpluggedArticleViewModel[] selectedArticles)
        {
            if (selectedArticles == null || !selectedArticles.Any())
            {
                // A null or empty selection clears the core's rack selection with an empty list.
                // It returns before any message is sent or any item command is refreshed.
                _core.SelectedRacks = new System.Collections.Generic.List<Rack>();
                return;
            }

            var modules =
                selectedArticles.Select(item => item.Article).OfType<Module>().ToList();

            // Modules take precedence: if any module is selected, only the modules are sent, and
            // selected accessories are left out of the message.
            if (modules.Any())
            {
                ServiceHelper.BusinessStateMachine.Process(
                new ModuleSelectedMessage(this, modules));
            }
            else
            {
                // Im Fehlerfall liegen nur Accessoires vor
                var accessories =
                    selectedArticles.Select(item => item.Article).OfType<Accessory>()
                        .ToList();

                // Without modules only the first accessory is sent, e.g. selecting accessories X
                // and Y sends a message for X alone.
                if (accessories.Any())
                {
                    ServiceHelper.BusinessStateMachine
                        .Process(new AccessorySelectedMessage(this, accessories.First()));
                }
            }

            // Nach der Selektion alle Commands aktualisieren
            this.UnpluggedArticles.ForEach(item => item.RefreshCommand());
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            SingleSelectionCommand = null;
            MultiSelectionCommand = null;
            SelectBeforContextMenuCommand = null;
        }

        /// <summary>
        /// Webt sich von den benötigten Events ab.
        /// </summary>
        internal override void UnregistEvents()
        {
            base.UnregistEvents();

            ContextMenuHelper.ExecuteContextAction -= this.OnExecuteContextAction;
            ContextMenuHelper.CanExecuteContextAction -= this.OnCanExecuteContextAction;
        }

        /// <summary>
        /// Stellt fest, ob der Typ angenommen werden kann.
        /// </summary>
        /// <param name="data">Der Typ, um den es sich handelt.</param>
        /// <returns>
        /// Liefert true wenn angenommen werden kann, andernfalls false.
        /// </returns>
        public bool CanReceiveData(object data)
        {
            if (!(data is DragAndDropContainer dragAndDropContainer))
            {
                return false;
            }

            // Only containers dragged from the catalog or from a slot are accepted; any other data
            // or source is refused.
            return dragAndDropContainer.Source == DragAndDropSource.Catalog ||
                   dragAndDropContainer.Source == DragAndDropSource.Slot;
        }

        /// <summary>
        /// Verarbeitet die von Drag'n'Drop gehaltenen Daten.
        /// </summary>
        /// <param name="data">Der von Drag'n'Drop gehaltene Datentyp. </param>
        public void ReceiveData(object data)
        {
            if (!(data is DragAndDropContainer dropContainer))
            {
                return;
            }

            switch (dropContainer.Source)
            {
                case DragAndDropSource.Catalog:
                    {
                        // Each dragged catalog item is requested with quantity 1; the same item
                        // appearing twice makes ToDictionary throw.
                        System.Collections.Generic.Dictionary<CatalogItem, int> mlfbCollection = dropContainer.CatalogItems.ToDictionary(item => item, item => 1);
                        // Placement targets the core's current device rather than a particular
                        // slot.
                        _core.RaisePlaceCatalogItems(mlfbCollection, _core.CurrentDevice);
                        break;
                    }
                case DragAndDropSource.Slot:
                    {
                        var existingArticles = dropContainer.ExistingArticles.ToList();
                        // Articles dragged from a slot are handed to the core to be replugged into
                        // the current device; containers from any other source are ignored.
                        _core.ReplugArticles(_core.CurrentDevice, existingArticles);
                        break;
                    }
            }
        }

        #endregion Private

        #endregion Methods
    }
}
