/*
 * A tree node that summarizes one article of a configuration and its sub-articles for display. The
 * constructor builds the whole subtree recursively from the solution graph, one nesting level
 * deeper per step, and then sets the initial expansion state and creates the commands. Parents
 * push visibility to their direct children through UpdateChildVisibility, based on their own
 * IsExpanded and IsVisible, and expansion changes are announced through
 * ExpandedStateChangedAction. Commands forward their actions to ContextMenuHelper with
 * ActionSource.ArticleSummary, while Dispose, Reset and culture refreshes cascade down the tree.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public class SummaryItemViewModel : SelectableViewModelBase, IProvideVisibility
    {
        private ObservableCollection<SummaryItemViewModel> _summaryItems;

        private bool _isExpanded = true;

        private bool _isVisible = true;

        /// <summary>
        /// Children are built before DefineArticleProperties runs, so HasChildren is final when it
        /// is raised. With a null article neither step runs, so every command property stays null.
        /// </summary>
        public SummaryItemViewModel(ConfiguratorCore core, Article article, int level = 0) : base(core)
        {
            Article = article;
            NestingLevel = level;

            DefineSubItems();
            DefineArticleProperties();
        }

        internal Article Article { get; private set; }

        public DelegateCommand ChangeAccessoryCommand { get; set; }

        public string DeviceTag
        {
            // Concatenating with string.Empty turns a missing property value into an empty string
            // instead of null.
            get { return null == Article ? string.Empty : Article.GetProperty("DeviceTag") + string.Empty; }
            set
            {
                if (null == Article) return;

                // Article notifications are off only during the write, and the change is announced
                // once through this view model's own PropertyChanged.
                Article.NotificationEnabled = false;
                Article.SetProperty("DeviceTag", value);
                Article.NotificationEnabled = true;

                RaisePropertyChanged(() => DeviceTag);
            }
        }

        /// <summary>
        /// Reading this creates the child collection if it does not exist yet.
        /// </summary>
        public bool HasChildren => SummaryItems.Any();

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
                // Listeners are invoked on every set, even when the value did not change.
                ExpandedStateChangedAction?.Invoke();
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public DelegateCommand MarkSlotCommand { get; set; }

        public string Mlfb => Article == null ? string.Empty : Article.Mlfb;

        public int NestingLevel { get; set; }
        public DelegateCommand OnlineSupportCommand { get; set; }

        public string RackName
        {
            get
            {
                if (null == Article) return string.Empty;
                var parent = ServiceHelper.SolutionGraph.GetParent<Rack>(Article);
                if (null == parent) return string.Empty;
                // If the parent rack has no name of its own, the product text for its Mlfb in the
                // current culture is shown instead.
                if (!string.IsNullOrEmpty(parent.Name)) return parent.Name;
                return ServiceHelper.ProductService.GetArticleText(parent.Mlfb, ServiceHelper.CultureService.CurrentCulture, null);
            }
        }

        public DelegateCommand RemoveCommand { get; set; }

        public DelegateCommand ShowPropertiesCommand { get; private set; }

        public string SlotName
        {
            get
            {
                if (null == Article) return string.Empty;
                var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
                return null == slot ? string.Empty : slot.Name;
            }
        }

        public bool SlotVisibility
        {
            get
            {
                if (null == Article) return true;
                var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
                // The slot is hidden only when one exists and its Visible flag is false, so an
                // article without a slot counts as visible.
                return null == slot || slot.Visible;
            }
        }

        /// <summary>
        /// Created lazily, and created again as an empty collection after Dispose has set the field
        /// to null.
        /// </summary>
        public ObservableCollection<SummaryItemViewModel> SummaryItems => _summaryItems ?? (_summaryItems = new ObservableCollection<SummaryItemViewModel>());

        public string Text => null == Article ? string.Empty : ServiceHelper.ProductService.GetArticleText(Article.Mlfb, ServiceHelper.CultureService.CurrentCulture, null);

        public event Action ExpandedStateChangedAction;

        private void DefineArticleProperties()
        {
            if (null == Article) return;

            // Racks keep the default expanded state and every other article starts collapsed. No
            // listener can be attached yet, so the event invocation does nothing here.
            if (Article.Type != IdentifiableTypes.Rack)
            {
                IsExpanded = false;
            }

            RaisePropertyChanged(() => IsVisible);

            RegistCommands();
        }

        private void DefineSubItems()
        {
            if (null == Article) return;

            // Duplicate articles with the same Id are dropped. Racks keep the graph's order, while
            // other articles sort their children by Mlfb.
            var subArticles = ServiceHelper.SolutionGraph.GetDirectArticles(Article).DistinctBy(article => article.Id);
            if (Article.Type != IdentifiableTypes.Rack) subArticles = subArticles.OrderBy(article => article.Mlfb);

            // Each child recursively builds its own subtree at NestingLevel + 1, so a rack at
            // level 0 gets modules at level 1 and their sub-articles at level 2.
            SummaryItems.AddRange(subArticles.Select(item => new SummaryItemViewModel(Core, item, NestingLevel + 1)));

            RaisePropertyChanged(() => HasChildren);
        }

        public override void Dispose()
        {
            base.Dispose();

            Article = null;

            // Children are disposed before the field is cleared, and the nulled field makes any
            // later access yield a fresh empty collection.
            SummaryItems.ForEach(item => item.Dispose());
            _summaryItems = null;
        }

        private bool OnChangeAccessoryCommandCanExecute()
        {
            if (null == Article) return false;

            var articleType = Article.Type;
            // Only modules can change accessories, and only when they sit in a slot for which the
            // accessory service reports accessory types for this Mlfb.
            switch (articleType)
            {
                case IdentifiableTypes.Module:
                    var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
                    if (null == slot) return false;
                    return ServiceHelper.AccessoryTypeService.HasAccessoriesType(ServiceHelper.SolutionGraph, Mlfb, slot);
                default:
                    return false;
            }
        }

        private void OnChangeAccessoryCommandExecute()
        {
            var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
            if (null == slot) return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ChangeAccessory, ActionSource.ArticleSummary);
        }

        private bool OnMarkSlotCommandCanExecute()
        {
            if (null == Article) return false; ;
            var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
            return null != slot;
        }

        private void OnMarkSlotCommandExecute()
        {
            if (null == Article) return;

            var contextMenuAction = ContextMenuAction.MarkSlot;
            // Racks raise MarkRack without a slot lookup, and any other article raises MarkSlot
            // only when it occupies a slot.
            if (Article is Rack) contextMenuAction = ContextMenuAction.MarkRack;
            else
            {
                var slot = ServiceHelper.SolutionGraph.GetSlot(Article);
                if (null == slot) return;
            }

            ContextMenuHelper.RaiseExecuteContextAction(contextMenuAction, ActionSource.ArticleSummary);
        }

        private void OnOnlineSupportCommandExecute()
        {
            if (null == Article) return;
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.ArticleSummary);
        }

        private void OnRemoveCommandExecute()
        {
            // Unlike the other actions, Remove passes this item as the action's argument.
            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.Remove, ActionSource.ArticleSummary, this);
        }

        private async void OnShowPropertiesCommandExecute()
        {
            // MarkSlotCommand is null after UnregistCommands, so the method then does nothing. The
            // mark action is awaited before the properties area is opened for this article.
            if (null == MarkSlotCommand) return;
            await MarkSlotCommand.Execute();
            ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.ArticleProperties, Article);
        }

        public override void Refresh()
        {
            base.Refresh();

            // Re-invoking the expansion listeners lets them recompute visibility after a refresh.
            ExpandedStateChangedAction?.Invoke();
        }

        /// <summary>
        /// Children refresh first, then this node re-announces its culture-dependent texts.
        /// </summary>
        public void RefreshByCultureChanged()
        {
            SummaryItems.ForEach(item => item.RefreshByCultureChanged());

            RaisePropertyChanged(() => Text);
            RaisePropertyChanged(() => RackName);
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();

            RemoveCommand = new DelegateCommand(OnRemoveCommandExecute, () => null != Article);

            ChangeAccessoryCommand = new DelegateCommand(OnChangeAccessoryCommandExecute, OnChangeAccessoryCommandCanExecute);
            OnlineSupportCommand = new DelegateCommand(OnOnlineSupportCommandExecute, () => null != Article);
            MarkSlotCommand = new DelegateCommand(OnMarkSlotCommandExecute, OnMarkSlotCommandCanExecute);

            ShowPropertiesCommand = new DelegateCommand(OnShowPropertiesCommandExecute, () => null != Article);
        }

        public override void Reset()
        {
            base.Reset();

            // Setting IsExpanded here also fires ExpandedStateChangedAction. Children are reset
            // recursively but remain in the collection.
            IsVisible = false;
            IsExpanded = false;

            Article = null;

            SummaryItems.ForEach(item => item.Reset());
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            RemoveCommand = null;
            ChangeAccessoryCommand = null;
            OnlineSupportCommand = null;
            MarkSlotCommand = null;
            ShowPropertiesCommand = null;
        }

        public void UpdateChildVisibility()
        {
            // Only direct children are updated, so a node that is expanded but hidden hides its
            // children while grandchildren keep their state until their own parent is updated.
            var shouldShowChild = IsExpanded && IsVisible;
            SummaryItems.ForEach(item => item.IsVisible = shouldShowChild);
        }
    }
}
