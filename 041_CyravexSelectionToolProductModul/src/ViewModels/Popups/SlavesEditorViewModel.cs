/*
 * Lets the user edit the slave devices on a master article's "AsInterface" network and writes the
 * edits back to the project. Refresh reads the slot, finds the master and its network, and groups
 * the connected slave articles into SlaveViewModel rows. Rows with the same article number and
 * accessory list share one row with a counter. It also takes a snapshot that later edits are
 * compared against. The chooser, remove and counter edits change only the rows; applying,
 * confirming on close, or disposing without a normal close turns the difference from the snapshot
 * into add and remove lists for UpdateAsiSlavesCommand. Prices are fetched asynchronously for
 * members of the commercial service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details;
using Microsoft.Practices.Prism.Commands;
using ServiceHelper = Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ServiceHelper;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    public class SlavesEditorViewModel
        : BasePopupViewModel
    {
        #region Fields and Properties

        /// <summary>
        /// Resource keys, resolved to display text through LocaleText.GetText.
        /// </summary>
        private const string SaveChangesMessage = "MDC.Popup.SlavesEditor.SaveChanges.Message";
        private const string SaveChangesTitle = "MDC.Popup.SlavesEditor.SaveChanges.Title";
        private const string NoMasterArticle = "MDC.Popup.SlavesEditor.NoMasterArticle";
        private Network _asiNetwork;
        private Project _currentProject;
        private string _errorText;
        /// <summary>
        /// Copy of the rows as they stood after the last Refresh or apply, used as the baseline for
        /// change detection and deltas. It stays null until Refresh finds a master article, and
        /// becomes an empty list when that master has no "AsInterface" network.
        /// </summary>
        private IEnumerable<SlaveViewModel> _initalSlaves;
        private Article _masterArticle;
        private Cyravex.Base.Windows.Prism.BasePopupViewModel _popupArea;
        private ObservableCollection<SlaveViewModel> _slaves;
        /// <summary>
        /// Row passed to the chooser command; when it is null, UpdateSlaves adds or merges instead
        /// of replacing.
        /// </summary>
        private SlaveViewModel _slaveToChange;

        public DelegateCommand AbortCommand { get; set; }
        public DelegateCommand ApplyChangesCommand { get; set; }
        /// <summary>
        /// Set by abort, apply and the PopupClosed event; while false, Dispose applies any pending
        /// changes.
        /// </summary>
        public bool ClosedNormally { get; private set; }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        public DelegateCommand GoToNetViewCommand { get; set; }
        public DelegateCommand<SlaveViewModel> OpenSlavesChooserCommand { get; set; }

        public Cyravex.Base.Windows.Prism.BasePopupViewModel PopupArea
        {
            get { return _popupArea; }
            set
            {
                if (Equals(value, _popupArea)) { return; }
                _popupArea = value;
                RaisePropertyChanged(() => PopupArea);
                RaisePropertyChanged(() => ShowPopupArea);
            }
        }

        public DelegateCommand<SlaveViewModel> RemoveSlaveCommand { get; set; }

        public bool ShowErrorMessage
        {
            // Compares the sum of all row counters with 31; for example, rows of 20 and 12 give
            // 32, so the flag is true.
            get { return Slaves.Sum(slave => slave.SlaveCounter) > 31; }
        }

        public bool ShowPopupArea
        {
            get { return PopupArea != null; }
        }

        public ObservableCollection<SlaveViewModel> Slaves
        {
            // Created on first access, so callers never see null.
            get { return _slaves ?? (_slaves = new ObservableCollection<SlaveViewModel>()); }
        }

        #endregion

        public SlavesEditorViewModel(ConfiguratorCore core)
            : base(core, PopupTypes.SlaveEditor)
        {
            // Marks a close raised through PopupClosed as normal, so that Dispose does not save a
            // second time.
            PopupClosed += OnSelfClosed;
        }

        #region Methods

        /// <summary>
        /// Subscribes to counter changes before adding, so counter edits refresh the commands and
        /// the error flag; RemoveSlave undoes the subscription.
        /// </summary>
        private void AddSlave(SlaveViewModel slave)
        {
            if (slave == null) { return; }
            slave.SlaveCounterChanged += OnSlaveCounterChanged;
            Slaves.Add(slave);
        }

        public override void Dispose()
        {
            // A popup torn down without a normal close still applies its edits, but only when
            // IsSlavesChanged reports a difference.
            if (!ClosedNormally) { if (OnApplyChangesCommandCanExecute()) { OnApplyChangesCommandExecute(); } }

            base.Dispose();

            _initalSlaves = null;

            // Each row is disposed before the collection is emptied.
            Slaves.ForEach(slave => slave.Dispose());
            Slaves.Clear();

            ErrorText = null;
            _initalSlaves = null;

            PopupArea = null;
        }

        /// <summary>
        /// For each current row, looks for a snapshot row with the same configuration. With no
        /// match, the row goes as it is, with its full counter, into the caller's slaveDelta list.
        /// With a match, a new row carries only the counter difference, which is returned. For
        /// example, snapshot 3 and current 5 gives +2; current 1 gives -2; an equal counter is
        /// skipped.
        /// </summary>
        private IEnumerable<SlaveViewModel> GetChangedSlaves(ICollection<SlaveViewModel> slaveDelta)
        {
            var changedSlaves = new List<SlaveViewModel>();
            foreach (SlaveViewModel currentSlave in Slaves)
            {
                SlaveViewModel inialSlaveViewModel = _initalSlaves.FirstOrDefault(slave => slave.IsSameConfiguration(currentSlave.ArticleNumber, currentSlave.Accessories));
                if (inialSlaveViewModel == null) { slaveDelta.Add(currentSlave); continue; }

                int counterDelta = currentSlave.SlaveCounter - inialSlaveViewModel.SlaveCounter;

                if (counterDelta == 0) { continue; }
                var slaveToChangeItem = new SlaveViewModel(currentSlave.ArticleNumber, counterDelta, currentSlave.Accessories);

                changedSlaves.Add(slaveToChangeItem);
            }
            return changedSlaves;
        }

        /// <summary>
        /// Snapshot rows whose configuration no longer appears in Slaves become rows with the
        /// negated counter; for example, a removed row of 4 yields -4.
        /// </summary>
        private IEnumerable<SlaveViewModel> GetEntirelyRemovedSlaves()
        {
            return (from slaveViewModel in _initalSlaves
                    let isEntirelyRemoved = Slaves.All(item => !item.IsSameConfiguration(slaveViewModel.ArticleNumber, slaveViewModel.Accessories))
                    where isEntirelyRemoved
                    select new SlaveViewModel(slaveViewModel.ArticleNumber, -slaveViewModel.SlaveCounter, slaveViewModel.Accessories)).ToList();
        }

        /// <summary>
        /// Expands each delta whose counter passes the filter into Abs(counter) copies of the same
        /// ArticleWithAccessories instance; for example, +3 yields three entries.
        /// </summary>
        private static IEnumerable<ArticleWithAccessories> GetMlfbs(IEnumerable<SlaveViewModel> articlesDeltas, Func<int, bool> filter)
        {
            var collection = new List<ArticleWithAccessories>();

            foreach (SlaveViewModel slaveItem in articlesDeltas.Where(slaveItem => filter(slaveItem.SlaveCounter)))
            {
                collection.AddRange(Enumerable.Repeat(new ArticleWithAccessories(slaveItem.ArticleNumber, slaveItem.Accessories), Math.Abs(slaveItem.SlaveCounter)));
            }
            return collection;
        }

        /// <summary>
        /// For each negative delta, takes the first Abs(counter) connected network articles that
        /// match its article number and accessories; for example, -2 selects up to two matching
        /// articles.
        /// </summary>
        private IEnumerable<Article> GetRedundantArticles(IEnumerable<SlaveViewModel> redundantDeltas)
        {
            IEnumerable<Article> connectedArticles = NetworkHelper.GetConnectedArticles(ServiceHelper.SolutionGraph, _asiNetwork);
            var redundantArticles = new List<Article>();

            foreach (SlaveViewModel redundantDelta in redundantDeltas)
            {
                int redundantCount = Math.Abs(redundantDelta.SlaveCounter);

                IEnumerable<Article> redundantItems = from article in connectedArticles
                                                      where IsSameConfiguration(article, redundantDelta)
                                                      select article;

                // Take yields fewer items when fewer articles match, so the result can be shorter
                // than the requested count.
                redundantArticles.AddRange(redundantItems.Take(redundantCount));
            }
            return redundantArticles;
        }

        private IEnumerable<Article> GetRedundantSlaves(IEnumerable<SlaveViewModel> articlesDeltas)
        {
            IEnumerable<SlaveViewModel> redundantDeltas = from slave in articlesDeltas
                                                          where slave.SlaveCounter < 0
                                                          select slave;

            // Without a network there are no connected articles to remove, so the result is empty.
            return _asiNetwork == null ? Enumerable.Empty<Article>() : GetRedundantArticles(redundantDeltas);
        }

        /// <summary>
        /// The list holds removed rows first, then rows that are new since the snapshot
        /// (GetChangedSlaves appends these through its parameter), then counter differences.
        /// </summary>
        private IEnumerable<SlaveViewModel> GetSlaveDeltas()
        {
            var articlesDeltas = new List<SlaveViewModel>();

            articlesDeltas.AddRange(GetEntirelyRemovedSlaves());
            articlesDeltas.AddRange(GetChangedSlaves(articlesDeltas));

            return articlesDeltas;
        }

        /// <summary>
        /// Matches when the article number is equal and the sorted accessory lists are equal. The
        /// article's accessory list repeats each direct article's Mlfb by its
        /// ProposedOrderQuantity; for example, A with quantity 2 and B with quantity 1 give [A, A,
        /// B], which matches slave accessories [B, A, A].
        /// </summary>
        private static bool IsSameConfiguration(Article article, SlaveViewModel slaveToRemove)
        {
            if (article.Mlfb != slaveToRemove.ArticleNumber) { return false; }
            IEnumerable<string> accessories = ServiceHelper.SolutionGraph.GetDirectArticles(article)
                                                           .SelectMany(a => Enumerable.Repeat(a.Mlfb, a.ProposedOrderQuantity))
                                                           .OrderBy(a => a);

            return accessories.SequenceEqual(slaveToRemove.Accessories.OrderBy(a => a));
        }

        private bool IsSlavesChanged()
        {
            // No snapshot, or an empty snapshot with only zero-count rows, counts as unchanged.
            if (_initalSlaves == null || (!_initalSlaves.Any() && Slaves.All(item => item.SlaveCounter == 0))) { return false; }

            // Otherwise the rows count as changed when the number of rows differs, or when any row
            // with an article number has no snapshot row with the same configuration and the same
            // counter.
            return _initalSlaves.Count() != Slaves.Count || Slaves.Where(slave => !string.IsNullOrEmpty(slave.ArticleNumber))
                                                                  .Select(slave => _initalSlaves.FirstOrDefault(initSlave => initSlave.IsSameConfiguration(slave.ArticleNumber, slave.Accessories)
                                                                                                                          && initSlave.SlaveCounter == slave.SlaveCounter))
                                                                  .Any(includedInInital => includedInInital == null);
        }

        private static bool OnAbortCommandCanExecute()
        {
            // Abort is always available.
            return true;
        }

        private void OnAbortCommandExecute()
        {
            ClosedNormally = true;

            // Puts the snapshot rows themselves back into Slaves; they are added directly, without
            // the counter-change subscription that AddSlave makes.
            Slaves.Clear();
            _initalSlaves?.ForEach(slave => Slaves.Add(slave));

            ClosePopupCommand?.Execute(null).Wait();
        }

        private bool OnApplyChangesCommandCanExecute()
        {
            return IsSlavesChanged();
        }

        private void OnApplyChangesCommandExecute()
        {
            // Set before saving so that a Dispose triggered by the close does not apply the edits
            // again.
            ClosedNormally = true;

            SaveSlaveChanges();
            // Takes a new snapshot from copies so IsSlavesChanged reports no change once the edits
            // are saved.
            _initalSlaves = Slaves.Select(slave => new SlaveViewModel(slave.ArticleNumber, slave.SlaveCounter, slave.Accessories)).ToList();
            ClosePopupCommand?.Execute(null).Wait();
        }

        internal override void OnClosePopupCommandExecute(object obj)
        {
            // With unsaved edits the user is asked whether to save; Yes saves, No discards, and
            // the popup closes in both cases.
            if (IsSlavesChanged())
            {
                string message = ServiceHelper.LocaleText.GetText(SlavesEditorViewModel.SaveChangesMessage);
                string title = ServiceHelper.LocaleText.GetText(SlavesEditorViewModel.SaveChangesTitle);

                if (ServiceHelper.DialogService.ShowMessageBox(this, message, title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    SaveSlaveChanges();
                }
            }
            base.OnClosePopupCommandExecute(obj);
        }

        private static bool OnGoToNetViewCommandCanExecute()
        {
            return new ShowNetworkConfiguratorCommand().CanExecute(null);
        }

        /// <summary>
        /// Closes this popup first, then opens the network configurator with the
        /// "LogicalNetworkConfigurator" parameter.
        /// </summary>
        private void OnGoToNetViewCommandExecute()
        {
            ClosePopupCommand?.Execute(null).Wait();
            new ShowNetworkConfiguratorCommand().Execute("LogicalNetworkConfigurator");
        }

        private void OnMallConnectionChanged()
        {
            // A change in the connection state reloads all displayed prices.
            RefreshPrices();
        }

        private bool OnOpenSlavesChooserCommandCanExecute(SlaveViewModel slaveItem)
        {
            return true;
        }

        private void OnOpenSlavesChooserCommandExecute(SlaveViewModel slaveItem)
        {
            _slaveToChange = slaveItem;

            // Opens the chooser with the row's article number and counter, or with no article and
            // a count of 1 when no row is given; its Result is then applied to the rows.
            var chooser = new AsiSlaveChooserViewModel(slaveItem?.ArticleNumber, slaveItem?.SlaveCounter ?? 1);
            UpdateSlaves(chooser.Result);
            RefreshPrices();
            RefreshCommand();
        }

        private void OnPriceCallback(IEnumerable<CommercialData> commercialDatas)
        {
            foreach (CommercialData data in commercialDatas)
            {
                // Every row with the same article number gets the formatted price, so rows that
                // differ only in accessories show the same single price.
                Slaves.Where(slave => slave.ArticleNumber == data.Mlfb)
                      .ForEach(slave => { slave.SinglePrice = CurrencyHelper.GetDisplayedPrize(data.Currency, data.Price); });
            }
        }

        private bool OnRemoveSlaveCommandCanExecute(SlaveViewModel slave)
        {
            return slave != null;
        }

        private void OnRemoveSlaveCommandExecute(SlaveViewModel slave)
        {
            // Null arguments are ignored, matching the can-execute rule.
            if (slave == null) { return; }
            RemoveSlave(slave);
            RefreshCommand();
        }

        private void OnSelfClosed(PopupTypes popupType, object additionalInfos)
        {
            ClosedNormally = true;
        }

        private void OnSlaveCounterChanged(SlaveViewModel slave)
        {
            // A counter change can alter both the change state that enables apply and the over-31
            // flag.
            RefreshCommand();
            RaisePropertyChanged(() => ShowErrorMessage);
        }

        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);

            // Anything other than a Slot leaves the rows untouched.
            var slot = additionalInfos as Slot;
            if (null == slot) { return; }
            _currentProject = ServiceHelper.SolutionGraph.GetProject(slot);
            _masterArticle = SlotHelper.GetArticles(ServiceHelper.SolutionGraph, slot, article => ServiceHelper.GroupService.IsMemberOfGroup(article.Mlfb, "AsiMaster"))
                                       .FirstOrDefault();
            // Without a master article in the "AsiMaster" group, an error text is shown and the
            // snapshot stays null, so apply remains disabled.
            if (null == _masterArticle) { ErrorText = ServiceHelper.LocaleText.GetText(SlavesEditorViewModel.NoMasterArticle); return; }

            _initalSlaves = new List<SlaveViewModel>();
            _asiNetwork = ServiceHelper.SolutionGraph.GetNetworks(_masterArticle).FirstOrDefault(network => network.NetworkType == "AsInterface");
            if (null == _asiNetwork) { return; }

            // Maps each slave network interface to its article; Distinct keeps an article once
            // even if it has several interfaces.
            var slaveProjects = ServiceHelper.SolutionGraph.GetSlaveNetworkInterfaces(_asiNetwork)
                                                    .Select(
                                                            nInterface =>
                                                            ServiceHelper.SolutionGraph.GetArticleForNetworkInterface(
                                                                                                      nInterface)).Distinct().ToList();

            if (!slaveProjects.Any()) { return; }

            // Articles are visited by article number, and each one either starts a row with
            // counter 1 or raises the counter of the row with the same configuration; for example,
            // three identical slaves give one row with counter 3.
            foreach (Article slave in slaveProjects.OrderBy(article => article.Mlfb))
            {
                IEnumerable<string> accessories = ServiceHelper.SolutionGraph.GetDirectArticles(slave).SelectMany(a => Enumerable.Repeat(a.Mlfb, a.ProposedOrderQuantity)).ToList();
                SlaveViewModel slaveItem = Slaves.FirstOrDefault(s => s.IsSameConfiguration(slave.Mlfb, accessories));
                if (slaveItem == null) { AddSlave(new SlaveViewModel(slave.Mlfb, 1, accessories)); continue; }
                slaveItem.SlaveCounter++;
            }

            // Copies are stored so later edits to the visible rows do not change the baseline.
            _initalSlaves = Slaves.Select(slave => new SlaveViewModel(slave.ArticleNumber, slave.SlaveCounter, slave.Accessories)).ToList();

            RefreshCommand();
            RefreshPrices();
        }

        internal override void RefreshCommand()
        {
            // Base commands are refreshed first, then every command declared here re-evaluates its
            // can-execute state.
            base.RefreshCommand();

            GoToNetViewCommand?.RaiseCanExecuteChanged();
            ApplyChangesCommand?.RaiseCanExecuteChanged();
            OpenSlavesChooserCommand?.RaiseCanExecuteChanged();
            RemoveSlaveCommand?.RaiseCanExecuteChanged();
            AbortCommand?.RaiseCanExecuteChanged();
        }

        private void RefreshPrices()
        {
            // Prices are cleared first so nothing stale remains when the user is not a member or
            // no data returns.
            Slaves.ForEach(slave => slave.SinglePrice = null);

            if (!ServiceHelper.CommercialService.IsMember()) { return; }
            // Each article number is requested once; OnPriceCallback spreads the results over all
            // matching rows.
            List<string> slaveMlfbs = Slaves.Select(slave => slave.ArticleNumber).Distinct().ToList();
            ServiceHelper.CommercialService.GetCommercialDatasAsync(slaveMlfbs, OnPriceCallback);
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1120:CommentsMustContainText", Justification = "used to understand what this block of code does")]
        internal override void RegistCommands()
        {
            // Commands are created after the base registration and set to null again in
            // UnregistCommands.
            base.RegistCommands();

            GoToNetViewCommand = new DelegateCommand(OnGoToNetViewCommandExecute, OnGoToNetViewCommandCanExecute); //GOTO COMMAND

            ApplyChangesCommand = new DelegateCommand(OnApplyChangesCommandExecute, OnApplyChangesCommandCanExecute); //APPLY COMMAND

            OpenSlavesChooserCommand = new DelegateCommand<SlaveViewModel>(OnOpenSlavesChooserCommandExecute, OnOpenSlavesChooserCommandCanExecute);

            RemoveSlaveCommand = new DelegateCommand<SlaveViewModel>(OnRemoveSlaveCommandExecute, OnRemoveSlaveCommandCanExecute);  //REMOVE SLAVE COMMAND

            AbortCommand = new DelegateCommand(OnAbortCommandExecute, OnAbortCommandCanExecute);
        }

        internal override void RegistEvents()
        {
            base.RegistEvents();

            // Paired with the removal in UnregistEvents so the service holds no reference to a
            // closed popup.
            ServiceHelper.CommercialService.MallConnectionChanged += OnMallConnectionChanged;
        }

        private void RemoveSlave(SlaveViewModel slave)
        {
            // Unsubscribes before disposing and removing, which reverses what AddSlave set up.
            if (slave == null) { return; }
            slave.SlaveCounterChanged -= OnSlaveCounterChanged;
            slave.Dispose();
            Slaves.Remove(slave);
        }

        private void SaveSlaveChanges()
        {
            // Without any delta, neither the network update nor the device configuration runs.
            List<SlaveViewModel> articlesDeltas = GetSlaveDeltas().ToList();
            if (!articlesDeltas.Any()) { return; }

            // Positive deltas become repeated article entries to add; negative deltas become
            // concrete connected articles to remove.
            var asiSlave = new UpdateAsiSlavesCommand
            {
                TargetProject = _currentProject,
                MasterArticle = _masterArticle,
                SlavesToAdd = GetMlfbs(articlesDeltas, counter => counter > 0),
                SlavesToRemove = GetRedundantSlaves(articlesDeltas)
            };

            asiSlave.Execute(null);

            // After the network update, the device that owns the master is configured again;
            // without such a device, saving ends here.
            var device = ServiceHelper.SolutionGraph.GetParent<Device>(_masterArticle);

            if (null == device) { return; }

            var command = new ConfigureDeviceCommand
            {
                Device = device
            };

            command.Execute(null);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            // Clearing the commands lets RefreshCommand's null-conditional calls skip them after
            // unregistration.
            GoToNetViewCommand = null;
            ApplyChangesCommand = null;
            OpenSlavesChooserCommand = null;
            RemoveSlaveCommand = null;
            AbortCommand = null;
        }

        internal override void UnregistEvents()
        {
            base.UnregistEvents();

            ServiceHelper.CommercialService.MallConnectionChanged -= OnMallConnectionChanged;
        }

        private void UpdateSlaves(ArticleChooserResult slaveChooserResult)
        {
            var slaveMlfb = slaveChooserResult?.MainArticleMlfb;

            // A cancelled or empty choice leaves the rows unchanged.
            if (slaveMlfb == null) { return; }
            IEnumerable<string> accessories = slaveChooserResult.AccessoryMlfbs;

            if (_slaveToChange != null)
            {
                // Replacing a row keeps its counter but takes the newly chosen article and
                // accessories.
                AddSlave(new SlaveViewModel(slaveMlfb, _slaveToChange.SlaveCounter, accessories));
                Slaves.Remove(_slaveToChange);
            }
            else
            {
                // A new choice merges into a row with the same configuration by adding the
                // multiplier; for example, an existing 2 plus a multiplier of 3 gives 5.
                SlaveViewModel slaveViewModel = Slaves.FirstOrDefault(slave => slave.IsSameConfiguration(slaveMlfb, accessories));

                if (slaveViewModel == null) { AddSlave(new SlaveViewModel(slaveMlfb, slaveChooserResult.Multiplier, accessories)); }
                else { slaveViewModel.SlaveCounter += slaveChooserResult.Multiplier; }
            }
            // The collection notification is raised explicitly, and apply is re-evaluated because
            // the rows may now differ from the snapshot.
            RaisePropertyChanged(() => Slaves);
            ApplyChangesCommand?.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
