/*
 * Owns the user-selection model graph and keeps it consistent. Each change to a configurator
 * object, and each list add or remove, runs the processor over the changed options, then saves the
 * selection with the processor's articles and raises ModelChanged. OpenTransaction and
 * CloseTransaction defer that save and notification so several edits end in a single one. The
 * model is built and restored once in the constructor, and is reloaded when change tracking
 * reports that the current identifiable changed. Prices are cached from asynchronous requests.
 * Popups, the edit area and technical compare are only passed on as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.Prism.ViewModels;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public class UserSelectionConfiguratorCore : IUserSelectionConfiguratorCore, IObserver
    {
        private const string ValuePropertyName = "Value";
        private const string CountPropertyName = "Count";

        /// <summary>
        /// Price cache keyed by article number. Every access takes a lock on it, because it is
        /// filled from the callback of the asynchronous price request.
        /// </summary>
        private readonly Dictionary<string, CommercialData> _commercialDatas;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly IUserSelectionConfiguratorFactory _factory;
        private readonly IModelInitializer _modelInitializer;
        private readonly IUserSelectionPersistenceManager _persistenceManager;
        private readonly UserSelectionConfiguratorProcessor _processor;
        private readonly IUserSelectionService _userSelectionService;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        /// <summary>
        /// Articles returned by the last processor run, passed to every save. OpenTransaction sets
        /// it to null, so CloseTransaction can tell whether any run happened inside the
        /// transaction.
        /// </summary>
        private IEnumerable<Tuple<string, int>> _articlesOfLastProcessorRun;
        /// <summary>
        /// Stays true during loading until the processor replaces a restored Value or Count entry.
        /// A false value triggers the restore-incomplete warning.
        /// </summary>
        private bool _processorAfterLoadClean;
        /// <summary>
        /// While true, RunProcessor neither saves nor raises ModelChanged; CloseTransaction does
        /// both once.
        /// </summary>
        private bool _transactionOpen;

        public event Action AvailableProjectsChanged;
        public event Action CurrentIdentifiableRemoved;
        public event Action CurrentIdentifiableUpdated;
        public event Action<BaseEditAreaViewModel> EditAreaChanged;
        public event Action ModelChanged;
        public event Action<BasePopupViewModel, Action<BasePopupViewModel, PopupCloseStates>> OpenPopupRequested;
        public event Action PricesUpdated;
        public event Action PricesVisibilityChanged;
        public event Action<IEnumerable<string>, Action<string>> TechnicalCompareRequested;

        public UserSelectionConfiguratorCore(
            IUserSelectionPersistenceManager persistenceManager,
            IChangeTrackingService changeTrackingService,
            IUserSelectionConfiguratorFactory factory,
            IModelInitializer modelInitializer,
            ITextAppComponent textAppComponent,
            ICommercialService commercialService,
            IInfoWaitingPopUpService waitingPopUpService,
            ILocaleAppComponent localeAppComponent,
            IDialogService dialogService,
            IUserSelectionService userSelectionService)
        {
            _commercialDatas = new Dictionary<string, CommercialData>();
            _factory = factory;
            _modelInitializer = modelInitializer;
            // The processor gets the factory's triggered and article actions once, here, so later
            // factory changes are not seen by it.
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);

            TextAppComponent = textAppComponent;

            _persistenceManager = persistenceManager;

            _commercialService = commercialService;
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;

            _waitingPopUpService = waitingPopUpService;

            LocaleAppComponent = localeAppComponent;

            _changeTrackingService = changeTrackingService;

            _dialogService = dialogService;

            _userSelectionService = userSelectionService;

            // Attaching before Model is set is harmless, because NotificationFilter returns null
            // while Model is null.
            _changeTrackingService?.Manager.Attach(this, NotificationFilter);

            // Must stay last: LoadModel uses the persistence manager, processor, text component
            // and dialog service, which are all assigned above.
            Model = LoadModel();
        }

        public bool CanGetPrices => _commercialService.IsConnected();

        public ILocaleAppComponent LocaleAppComponent { get; }

        public IGraph Model { get; }

        public IModelInitializer ModelInitializer => _modelInitializer;

        public ITextAppComponent TextAppComponent { get; }

        public UserSelectionConfiguratorListElement AddNewListElement(UserSelectionConfiguratorList list)
        {
            UserSelectionConfiguratorListElement element = null;

            // The element is captured by the closure, so it is created while OnModelChanged is
            // detached and before the processor runs over the list.
            RunProcessor(list.Yield(), () => element = UserSelectionConfiguratorListHelper.AddNewListElement(Model, list, _modelInitializer));

            return element;
        }

        public void CloseEditArea()
        {
            EditAreaChanged?.Invoke(null);
        }

        public void CloseTransaction()
        {
            // Calling this without OpenTransaction throws. For example, OpenTransaction, two list
            // edits and then CloseTransaction produce one save with the second run's articles and
            // a single ModelChanged.
            if (!_transactionOpen)
                throw new UserSelectionConfiguratorException("There is no open Transaction.");

            _transactionOpen = false;

            // No processor run happened during the transaction, so there is nothing to save or
            // announce.
            if (_articlesOfLastProcessorRun == null)
                return;

            SaveUserSelection();
            RaiseModelChanged();
        }

        public ListElementViewModel CreateNewListElementViewModel(UserSelectionConfiguratorListElement listElementModel)
        {
            return _modelInitializer.CreateNewListElementViewModel(this, listElementModel);
        }

        private bool CurrentIdentifiableExists()
        {
            // A device that has not been persisted counts as nonexistent, without asking the
            // user-selection service.
            if (_persistenceManager.Identifiable == null) return false;

            return _userSelectionService.Exists(_persistenceManager.Identifiable);
        }

        public IEnumerable<UserSelectionConfiguratorListElement> GetChildren(UserSelectionConfiguratorList list)
        {
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(Model, list);
        }

        public UserSelectionConfiguratorBusinessObject GetCompositionChild(UserSelectionConfiguratorComposition composition, string name)
        {
            return UserSelectionConfiguratorHelper.GetChild(Model, composition, name);
        }

        public Device GetCurrentDevice()
        {
            return _persistenceManager.Identifiable as Device;
        }

        public UserSelectionConfiguratorComposition GetPage(string name)
        {
            var rootComposition = UserSelectionConfiguratorHelper.GetRoot(Model);
            return UserSelectionConfiguratorHelper.GetChild(Model, rootComposition, name) as UserSelectionConfiguratorComposition;
        }

        public UserSelectionConfiguratorList GetParentList(UserSelectionConfiguratorListElement listElement)
        {
            return UserSelectionConfiguratorListHelper.GetParentList(Model, listElement);
        }

        public CommercialData GetPrice(string articleNumber)
        {
            // Returns null both for an empty article number and for one with no cached price yet.
            if (string.IsNullOrEmpty(articleNumber)) return null;
            lock (_commercialDatas)
            {
                return _commercialDatas.ContainsKey(articleNumber) ? _commercialDatas[articleNumber] : null;
            }
        }

        private void InitializeModel(IGraph model)
        {
            // A failed load does not stop initialization: the processor still runs over whatever
            // was restored, and the warning is shown afterwards.
            var loadSuccessful = _persistenceManager.Load(model, _modelInitializer);

            _processorAfterLoadClean = true;
            var hasSavedSelections = _persistenceManager.HasSavedSelections();

            // The after-load handler is attached only around ExecuteAll and only when saved
            // selections exist, so just changes the processor makes to restored values can mark
            // the restore as incomplete.
            if (hasSavedSelections)
            {
                model.ObjectChanged += OnProcessorAfterLoad;
            }

            _processor.ExecuteAll(model);
            if (hasSavedSelections)
            {
                model.ObjectChanged -= OnProcessorAfterLoad;
            }

            var articles = _processor.GetArticles(model);
            // Stores the articles computed from the restored selection, so the persistence manager
            // knows them before any user change.
            _persistenceManager.SetMlfbsFromLoad(model, articles);

            if (!loadSuccessful || !_processorAfterLoadClean)
            {
                ShowRestoreIncompleteMessage();
            }
        }

        /// <summary>
        /// The warning of InitializeModel, on its own so that initializing the model needs no
        /// window type until the warning is shown.
        /// </summary>
        private void ShowRestoreIncompleteMessage()
        {
            var message = TextAppComponent.GetText("UserSelectionConfigurator.RestoreIncomplete.Text");
            var header = TextAppComponent.GetText("UserSelectionConfigurator.RestoreIncomplete.Title");

            // With no dialog service the warning is silently skipped.
            _dialogService?.ShowMessageBox(message, header, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool IsObservedObject(IEnumerable<object> recordedObjects)
        {
            // Only the first recorded object of each collection decides. It matches the model
            // itself, any project, or the currently loaded identifiable.
            var o = recordedObjects.First();
            return ReferenceEquals(o, Model) || o is Project || ReferenceEquals(_persistenceManager.Identifiable, o as IBusinessObject);
        }

        private IGraph LoadModel()
        {
            var model = _factory.CreateRootGraph();
            InitializeModel(model);
            // Subscribed only after InitializeModel, so loading and the first full processor run
            // do not start RunProcessor or save the selection again.
            model.ObjectChanged += OnModelChanged;
            RaiseModelChanged();
            return model;
        }

        private void OnMallConnectionChanged()
        {
            PricesVisibilityChanged?.Invoke();
        }

        private IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            var recordedObjectCollections = subject as IEnumerable<IEnumerable<object>>;
            // Returns null while Model is not yet assigned or when the subject is not a set of
            // recorded object collections; otherwise only the collections whose first object is
            // observed.
            return Model != null && recordedObjectCollections != null ? recordedObjectCollections.Where(IsObservedObject) : null;
        }

        public void ObserverSubjectUpdated(object sender, object arg)
        {
            var recordedObjectCollections = sender as IEnumerable<IEnumerable<object>>;
            if (recordedObjectCollections == null) return;

            // Takes the first recorded object of each collection, matching the object
            // IsObservedObject tested.
            var modifiedObjects = recordedObjectCollections.Select(recordedObject => recordedObject.ToList()[0]).ToList();

            // Project changes are reported even when the current identifiable is not among the
            // modified objects.
            if (modifiedObjects.Any(element => element is Project))
            {
                RaiseAvailableProjectsChanged();
            }

            // Stops unless some modified object is the currently loaded identifiable.
            if (modifiedObjects.All(first => !ReferenceEquals(_persistenceManager.Identifiable, first as IBusinessObject)))
            {
                return;
            }

            // A deletion of the current identifiable is reported instead of reloading from it.
            if (!CurrentIdentifiableExists())
            {
                RaiseCurrentIdentifiableRemoved();
                return;
            }

            UpdateModel();
            RaiseCurrentIdentifiableUpdated();
        }

        private void OnModelChanged(object sender, ObjectChangedEventArgs args)
        {
            // Changes from other objects in the graph are ignored; only configurator business
            // objects start a processor run.
            if (!(sender is UserSelectionConfiguratorBusinessObject)) return;

            var options = (sender as UserSelectionConfiguratorBusinessObject).Yield();

            // No extra action is needed: the change already happened, so the processor only reacts
            // to the sender as the changed option.
            RunProcessor(options, () =>
                {
                });
        }

        private void OnPricesLoaded(IEnumerable<CommercialData> commercialDatas)
        {
            if (commercialDatas == null)
                return;

            lock (_commercialDatas)
            {
                // Entries without a positive price are not cached, so a later RequestPrices asks
                // for them again. Later results for the same article overwrite earlier ones.
                foreach (var data in commercialDatas.Where(data => data.Price > 0.0))
                {
                    _commercialDatas[data.Mlfb] = data;
                }
            }

            PricesUpdated?.Invoke();
        }

        private void OnProcessorAfterLoad(object sender, ObjectChangedEventArgs e)
        {
            // Once one overwrite is found, later events are ignored.
            if (!_processorAfterLoadClean)
            {
                return;
            }

            if (e.Action != ObjectChangedAction.CollectionChanged || e.NotifyCollectionChangedEventArgs == null)
            {
                return;
            }

            var ncce = e.NotifyCollectionChangedEventArgs;

            // Only Replace actions count: a replace with both old and new entries means the
            // processor overwrote a value that was already set, while adds are not treated as a
            // conflict.
            if (ncce.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                return;
            }

            if (ncce.NewItems == null || ncce.OldItems == null)
            {
                return;
            }

            var oldKeyValuePairs = ncce.OldItems.OfType<KeyValuePair<string, object>>().ToList();
            var newKeyValuePairs = ncce.NewItems.OfType<KeyValuePair<string, object>>().ToList();

            // For example, a restored Value of X replaced by Y during ExecuteAll marks the restore
            // as incomplete; a Count entry replaced the same way does too.
            if (newKeyValuePairs.Any(k => k.Key == ValuePropertyName)
                && oldKeyValuePairs.Any(k => k.Key == ValuePropertyName))
            {
                _processorAfterLoadClean = false;
            }

            if (newKeyValuePairs.Any(k => k.Key == CountPropertyName)
                && oldKeyValuePairs.Any(k => k.Key == CountPropertyName))
            {
                _processorAfterLoadClean = false;
            }
        }

        public void OpenPopup(BasePopupViewModel popup, Action<BasePopupViewModel, PopupCloseStates> onPopupClosed)
        {
            OpenPopupRequested?.Invoke(popup, onPopupClosed);
        }

        public void OpenTransaction()
        {
            // Transactions do not nest; a second OpenTransaction throws.
            if (_transactionOpen)
                throw new UserSelectionConfiguratorException("Transaction is already open.");

            _transactionOpen = true;
            _articlesOfLastProcessorRun = null;
        }

        private void RaiseAvailableProjectsChanged()
        {
            AvailableProjectsChanged?.Invoke();
        }

        private void RaiseCurrentIdentifiableRemoved()
        {
            CurrentIdentifiableRemoved?.Invoke();
        }

        private void RaiseCurrentIdentifiableUpdated()
        {
            CurrentIdentifiableUpdated?.Invoke();
        }

        private void RaiseModelChanged()
        {
            ModelChanged?.Invoke();
        }

        private void RemoveListElement(UserSelectionConfiguratorListElement element, UserSelectionConfiguratorList list)
        {
            // Compared before removal, because removing lowers the count. With a default of 2 and
            // a count of 2, one element is removed and a fresh one added, so the count stays at 2;
            // with a count of 3 it drops to 2.
            var resetList = _modelInitializer.GetDefaultElementCount() >= list.Count;
            UserSelectionConfiguratorListHelper.RemoveListElement(Model, list, element);

            if (resetList)
            {
                UserSelectionConfiguratorListHelper.AddNewListElement(Model, list, _modelInitializer);
            }
        }

        public void RemoveListElement(UserSelectionConfiguratorListElement element)
        {
            var list = UserSelectionConfiguratorListHelper.GetParentList(Model, element);
            // The parent list is resolved before the processor runs, and the list, not the
            // element, is passed as the changed option.
            RunProcessor(list.Yield(), () => { RemoveListElement(element, list); });
        }

        public void RequestPrices(IEnumerable<string> articleNumbers)
        {
            // Without a connection no request is made, and cached prices stay as they are.
            if (!CanGetPrices)
            {
                return;
            }

            IEnumerable<string> articleNumbersToRequest;

            lock (_commercialDatas)
            {
                // ToList forces the Except over the cache keys while the lock is held. Empty
                // article numbers and numbers that are already cached are skipped.
                articleNumbersToRequest = articleNumbers.Where(mlfb => !string.IsNullOrEmpty(mlfb)).Except(_commercialDatas.Keys).ToList();
            }

            if (!articleNumbersToRequest.Any())
            {
                return;
            }

            // Results arrive in OnPricesLoaded, which fills the cache and raises PricesUpdated.
            _commercialService.GetCommercialDatasAsync(articleNumbersToRequest, OnPricesLoaded);
        }

        public void RequestTechnicalCompare(IEnumerable<string> mlfbsToCompare, Action<string> articleSelectedAction)
        {
            TechnicalCompareRequested?.Invoke(mlfbsToCompare, articleSelectedAction);
        }

        public virtual void Reset()
        {
            // Undoes the constructor's subscriptions; after this the core no longer reacts to
            // connection, tracking or model changes.
            _commercialService.MallConnectionChanged -= OnMallConnectionChanged;

            _changeTrackingService?.Manager.Detach(this);

            if (Model != null)
            {
                Model.ObjectChanged -= OnModelChanged;
            }
        }

        private void RunProcessor(IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions, Action actionBeforeProcessor)
        {
            // Detached so that the action and the processor's own changes do not re-enter
            // OnModelChanged and start nested runs.
            Model.ObjectChanged -= OnModelChanged;

            actionBeforeProcessor.Invoke();

            _articlesOfLastProcessorRun = _processor.ModelChanged(Model, changedOptions);

            Model.ObjectChanged += OnModelChanged;

            // Outside a transaction each run is saved and announced at once; inside one, both wait
            // for CloseTransaction.
            if (!_transactionOpen)
            {
                SaveUserSelection();
                RaiseModelChanged();
            }
        }

        private void SaveUserSelection()
        {
            _persistenceManager.Save(Model, _articlesOfLastProcessorRun);
        }

        public void ShowEditArea(BaseEditAreaViewModel editAreaViewModel)
        {
            EditAreaChanged?.Invoke(editAreaViewModel);
        }

        public void StartWaitingPopup(string titleId, string textId)
        {
            _waitingPopUpService?.StartWaitingPopUp(titleId, textId, TextAppComponent);
        }

        public void StopWaitingPopup()
        {
            _waitingPopUpService?.StopWaitingPopUp();
        }

        /// <summary>
        /// Changes the count without running the processor or saving, so the processor and
        /// persistence do not see this change until a later run.
        /// </summary>
        public void UpdateListCount(UserSelectionConfiguratorList list, int count)
        {
            Model.ObjectChanged -= OnModelChanged;

            UserSelectionConfiguratorListHelper.UpdateCount(Model, list, count, _modelInitializer);

            Model.ObjectChanged += OnModelChanged;
        }

        private void UpdateModel()
        {
            Model.ObjectChanged -= OnModelChanged;

            // On success the processor re-derives the whole model from the updated data; on
            // failure the model is left as the update made it, and no ModelChanged is raised.
            // Nothing is saved here in either case.
            var updateSuccessful = _persistenceManager.Update(Model, _modelInitializer);
            if (updateSuccessful)
            {
                _processor.ExecuteAll(Model);
            }

            // Reattached before the notification, so listeners that edit the model start processor
            // runs as usual.
            Model.ObjectChanged += OnModelChanged;

            if (updateSuccessful)
            {
                RaiseModelChanged();
            }
        }
    }
}
