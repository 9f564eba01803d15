/*
 * A selector tree leaf for a device. It counts the device's articles once, starts selected when
 * the device is already ordered, and changes the device's order flag through an
 * UpdatePropertyCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector
{
    internal class OrderListSelectorDeviceViewModel : OrderListSelectorItemViewModel
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Constructors & Destructors
        public OrderListSelectorDeviceViewModel(Device device, OrderListModel orderListModel) : base(device, orderListModel)
        {
            // The count is fixed after construction and does not follow later changes in the
            // graph.
            ArticleCount = OrderListModel.SolutionGraph.GetArticles<Article>(Device, true).Count();
            // This goes through the IsSelected setter, which calls OnSelectionChanged; because the
            // value equals Device.IsOrder, that call returns without a command.
            IsSelected = Device.IsOrder;
        }

        #endregion Constructors & Destructors

        #region Properties
        public override int ArticleCount { get; }
        public Device Device => (Device)Item;
        public override bool IsOrder => Device.IsOrder;
        /// <summary>
        /// Priority 2 makes SortName place devices before projects (3) and article containers (9).
        /// </summary>
        protected override int SortPriority => 2;
        #endregion Properties

        #region Methods

        #region Protected Methods

        protected override IEnumerable<OrderListSelectorItemViewModel> GetChildren()
        {
            yield break;
        }

        protected override void OnSelectionChanged(bool value)
        {
            // A device node has no children, so HasChildren here means ArticleCount above zero,
            // and a device without articles never has its flag changed. An unchanged value also
            // returns early.
            if (!HasChildren || Device.IsOrder == value)
                return;
            var command = new UpdatePropertyCommand
            {
                Identifiables = Enumerable.Repeat(Device, 1), PropertyName = nameof(Device.IsOrder), PropertyValue = value
            };
            command.Execute(null);
        }
        #endregion Protected Methods

        #endregion Methods

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
