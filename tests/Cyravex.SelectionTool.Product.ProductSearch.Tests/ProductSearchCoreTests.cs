using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;
using Xunit;

namespace Cyravex.SelectionTool.Product.ProductSearch.Tests
{
    // The search itself (online with offline fallback over the MLFB search) waits for the connection service,
    // 035's XmlProductService and the locale app component; these are the rules that run before it.
    public class ProductSearchCoreTests
    {
        private static ProductSearchCore Core()
        {
            return new ProductSearchCore(null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }

        [Fact]
        public void PagesCountFromOne_PageZeroIsRefusedBeforeAnyServiceIsAsked()
        {
            Assert.Throws<ArgumentException>(() => Core().GetSearchResult("6ES7", "", "", 0));
        }

        [Fact]
        public void NewMallPricesAreAnnouncedToTheResultRows_ClearedPricesAreNot()
        {
            var core = Core();
            var raised = 0;
            core.MallPricesChanged += () => raised++;

            core.MallPrices = null;
            Assert.Equal(0, raised);

            core.MallPrices = new Dictionary<string, CommercialData> { { "6ES7", new CommercialData("6ES7", "EUR", "CPU", 10, 1) } };
            Assert.Equal(1, raised);
        }
    }
}
