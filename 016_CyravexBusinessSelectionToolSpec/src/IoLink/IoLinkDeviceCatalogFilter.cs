/*
 * Builds a catalog predicate that decides which articles may be added under an IoLink master. The
 * constructor computes all state once from the master and the MLFBs already placed: the remaining
 * address space, whether the master's "MaxReaderCount" leaves room for another reader, and the
 * required MLFB prefix. FilterMlfb, exposed through FilterPredicate, then applies cheap checks
 * first and the address-space comparison last. With the three-argument constructor the prefix is
 * empty, so every MLFB passes that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoLink
{
    public class IoLinkDeviceCatalogFilter
    {
        private readonly ValueWithUnit _availableAddressSpace;
        private readonly bool _canChooseReaders;
        private readonly IProductService _productService;
        private readonly string _startMlfb;

        private const string AllowedVariant3Parts = "3RA27";
        private const string AllowedVariant3PartsSmall = "3RA6";
        private Business.SelectionTool.Specific.Ident.IdentData _identData;
        private Article _communicationModule;

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="productService">Service for retrieving device information</param>
        /// <param name="master">The master to which the device should be connected</param>
        public IoLinkDeviceCatalogFilter(

            IProductService productService,
            Article master,
            IEnumerable<string> otherMlfbs)
        {
            _productService = productService;
            // Materialized once because the list is read twice, for the address-space calculation
            // and for the reader count.
            var mlfbs = otherMlfbs.ToList();

            _availableAddressSpace = GetAvailableAddressSpace(master, mlfbs);
            _communicationModule = master;
            var maxReaderCount = _productService.GetArticlePropertyValue(master.Mlfb, "MaxReaderCount");
            // The reader count is given the Number unit so it can be compared with the product
            // property value.
            var readerCount = mlfbs.Count(IsReader).As(Unit.Number);
            // Strictly greater: with MaxReaderCount 2, one reader already placed still allows
            // another, but two do not.
            _canChooseReaders = maxReaderCount > readerCount;
            _startMlfb = string.Empty;
            _identData = new Specific.Ident.IdentData(productService);
        }

        public IoLinkDeviceCatalogFilter(

            IProductService productService,
            Article master,
            IEnumerable<string> otherMlfbs,
            string firstSlotMlfb) : this(productService, master, otherMlfbs)
        {
            // The prefix depends on the first-slot MLFB: a compact starter restricts choices to
            // "3RA6", anything else to "3RA27".
            if (IsCompactStarter(productService, firstSlotMlfb))
            {
                _startMlfb = AllowedVariant3PartsSmall;
            }
            else
            {
                _startMlfb = AllowedVariant3Parts;
            }
        }

        public Predicate<CatalogItem> FilterPredicate
        {
            get { return FilterMlfb; }
        }

        // method used to filter catalogs only for reuqired mlfbs
        private bool FilterMlfb(CatalogItem item)
        {
            // Items that are not articles pass unconditionally. Every article must then be of type
            // "M", respect the reader limit and start with the required prefix.
            if (!item.IsArticle)
            {
                return true;
            }
            if (!IsModule(item.Mlfb))
            {
                return false;
            }
            var isReader = IsReader(item.Mlfb);
            if (!_canChooseReaders && isReader)
            {
                return false;
            }
            if (!item.Mlfb.StartsWith(_startMlfb))
            {
                return false;
            }
            // A reader is offered only if its list of compatible communication modules contains
            // the master's MLFB.
            if (isReader && !_identData.GetCommunicationModuleMlfbs(item.Mlfb).Contains(_communicationModule.Mlfb))
            {
                return false;
            }

            // Final check: the item's own address space must fit into what the master still has
            // free, and equality counts as fitting.
            return _availableAddressSpace >= IoLinkBusinessHelper.GetAddressSpace(_productService, item.Mlfb);
        }

        private ValueWithUnit GetAvailableAddressSpace(Article master, IEnumerable<string> otherMlfbs)
        {
            return IoLinkBusinessHelper.GetAvailableAddressSpace(_productService, master, otherMlfbs);
        }

        private static bool IsCompactStarter(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "SiriusCompactStarter");
        }

        private bool IsModule(string mlfb)
        {
            return _productService.GetArticleType(mlfb) == "M";
        }

        private bool IsReader(string mlfb)
        {
            return IoLinkBusinessHelper.IsReader(_productService, mlfb);
        }
    }
}
