/*
 * Bundles the services, callbacks and display flags the article selector needs, which the caller
 * fills in through public setters; only the logger is fixed in the constructor. It also carries
 * the ArticlePriceChanged event, which is raised through RaiseArticlePriceChanged and cleared by
 * Reset, the method ArticleSelectorModel.Reset calls.
 */
using System;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects
{
    public class ArticleSelectorMetaInfos
    {
        #region c'tor
        
        public ArticleSelectorMetaInfos( ILogger logger )
        {
            Logger = logger;
        }

        #endregion

        #region Properties

        public IChangeTrackingService ChangeTracking { get; set; }

        public ICommercialService CommercialService { get; set; }

        public Device CurrentDevice { get; set; }

        /// <summary>
        /// GetArticleSelectorContext, GetArticleText and GetGraphic are public fields, not
        /// properties, and stay null until the caller assigns them; invoking one that was never set
        /// throws NullReferenceException.
        /// </summary>
        public Func<string, object> GetArticleSelectorContext;

        public Func<string, CultureInfo, Device, string> GetArticleText;

        public Func<string, string, Graphic> GetGraphic;

        public bool HideAmount { get; set; }

        public bool HideSummary { get; set; }

        public bool IsPriceReadOnly { get; set; }

        public ILocaleAppComponent LocalAppComponent { get; set; }

        public ILogger Logger { get; private set; }

        public IMessenger Messenger { get; set; }

        public string NavigationHeight { get; set; }

        public IProductService ProductService { get; set; }

        public bool ReadProperties { get; set; }

        public bool ShowZero { get; set; }

        public ISolutionGraph SolutionGraph { get; set; }

        public IStateMachineClientApplication StateMachineClientApplication { get; set; }

        public IStateMachineClientBusiness StateMachineClientBusiness { get; set; }

        public string SummaryHeight { get; set; }

        public string SummaryMinHeight { get; set; }

        public ITextAppComponent TextAppComponent { get; set; }

        public bool WithInvalidCurrency { get; set; }

        public bool ShowOrderListButton { get; set; }

        #endregion

        #region Events

        public event Action<Device, string, double?> ArticlePriceChanged;

        #endregion

        #region Methods

        public void RaiseArticlePriceChanged( Device device, string mlfb, double? newPrice )
        {
            // Copying to a local before the null test keeps a concurrent unsubscribe from turning
            // the call into a null invocation; newPrice may itself be null.
            Action<Device, string, double?> handler = ArticlePriceChanged;
            if( handler != null )
            {
                handler( device, mlfb, newPrice );
            }
        }

        public void Reset()
        {
            // Setting the backing delegate to null removes every subscriber at once, which only
            // code inside the declaring class may do with an event.
            ArticlePriceChanged = null;
        }

        #endregion
    }
}
