/*
 * A selector tree node for a project. Its children are its sub-projects, devices and article
 * containers, read from the solution graph, and its article count and order state are aggregated
 * from them. Changing its selection updates every differing device in the subtree with a single
 * UpdatePropertyCommand and then pushes the value down to every descendant node.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector
{
    internal class OrderListSelectorProjectViewModel : OrderListSelectorItemViewModel
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Properties
        /// <summary>
        /// Sums the direct children, and sub-projects sum their own children in turn; an empty
        /// project gives 0.
        /// </summary>
        public override int ArticleCount => Children.Select(child => child.ArticleCount).DefaultIfEmpty(0).Sum();
        /// <summary>
        /// All on an empty sequence is true, so a project without children reports IsOrder, and
        /// therefore IsSelected, as true.
        /// </summary>
        public override bool IsOrder => Children.All(child => child.IsOrder);
        public Project Project => (Project)Item;
        protected override int SortPriority => 3;
        #endregion Properties

        #region Constructors & Destructors
        public OrderListSelectorProjectViewModel(Project project, OrderListModel orderListModel) : base(project, orderListModel) {
            // Reading the flat list builds Children, so the whole subtree is created here. The
            // flat list includes this project, so an empty project, whose IsOrder is true, starts
            // expanded.
            IsExpanded = GetAsFlatList().Any(child => child.IsOrder);
        }
        #endregion Constructors & Destructors

        #region Methods

        #region Protected Methods

        protected override IEnumerable<OrderListSelectorItemViewModel> GetChildren()
        {
            // A missing model, graph or project gives an empty, childless node.
            if (OrderListModel == null || OrderListModel.SolutionGraph == null || null == Project)
                return Enumerable.Empty<OrderListSelectorItemViewModel>();

            var solutionGraph = OrderListModel.SolutionGraph;

            var deviceChildren = solutionGraph.GetDirectChildren<Device>(Project, false)
                .Select(d => new OrderListSelectorDeviceViewModel(d, OrderListModel));

            var projectChildren = solutionGraph.GetDirectChildren<Project>(Project, false)
                .Select(p => new OrderListSelectorProjectViewModel(p, OrderListModel));

            var articleContainerChildren = solutionGraph.GetDirectChildren<ArticleContainer>(Project, false)
                .Select(a => new OrderListSelectorArticleContainerViewModel(a, OrderListModel));

            // Children are ordered as sub-projects, then devices, then article containers; the
            // Select calls run once, when Children copies them into its collection.
            return Enumerable.Concat(
                Enumerable.Concat(projectChildren.OfType<OrderListSelectorItemViewModel>(), deviceChildren),
                articleContainerChildren);
        }

        /// <summary>
        /// One command updates all devices in the subtree whose IsOrder differs. When none differ,
        /// no command is issued, but the child flags are still set.
        /// </summary>
        protected override void OnSelectionChanged(bool value)
        {
            // The flat list also reaches the devices of nested projects, and only devices whose
            // flag differs from the new value go into the single command.
            var selectedDevices = GetAsFlatList().OfType<OrderListSelectorDeviceViewModel>().Select(item => item.Device)
                .Where(d => d.IsOrder != value).ToList();
            if (selectedDevices.Any())
            {
                var command = new UpdatePropertyCommand
                {
                    Identifiables = selectedDevices,
                    PropertyName = nameof(Device.IsOrder),
                    PropertyValue = value
                };
                command.Execute(null);
            }

            // Also runs OnSelectionChanged on each sub-project. Their devices already match, so
            // those calls issue no command. The flat list starts with this project itself, which
            // is skipped, because setting its IsSelected would call this method again.
            foreach (var child in this.GetAsFlatList().Skip(1))
            {
                child.IsSelected = value;
            }
        }
        #endregion Protected Methods

        #endregion Methods

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
