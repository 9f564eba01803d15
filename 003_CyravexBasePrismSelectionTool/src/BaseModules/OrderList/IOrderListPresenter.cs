using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.MailInfo;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList
{
    /// <summary>
    /// Presenter contract for the order list view. It is IDisposable, so whoever creates an
    /// instance must dispose it. ExportOrderAsPdf and SendOrderViaMail pass user requests out to
    /// the host, which carries them out.
    /// </summary>
    public interface IOrderListPresenter : IDisposable
    {
        #region public properties

        /// <summary>
        /// Gets the order items.
        /// </summary>
        /// <value>The order items.</value>
        IEnumerable<OrderItem> OrderItems { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [hide CAX].
        /// </summary>
        /// <value><c>true</c> if [hide CAX]; otherwise, <c>false</c>.</value>
        bool HideCax { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();

        #endregion

        #region events

        /// <summary>
        /// Occurs when [export order as PDF].
        /// </summary>
        event Action ExportOrderAsPdf;

        /// <summary>
        /// Occurs when [send order via mail].
        /// </summary>
        event Action<SendMailInfo> SendOrderViaMail;

        #endregion
    }
}
