/*
 * Outcome of the catalog: the final item, chosen accessories with their graph path values, a
 * multiplier and an optional action. Setters are internal, so only code in this assembly fills it;
 * collections and the multiplier start non-null, while FinalCatalogItem and CreationByFilter start
 * null.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
    public class CatalogResult
    {
        #region Properties

        public Action CreationByFilter { get; internal set; }

        public IEnumerable<CatalogItem> Accessories { get; internal set; } = new List<CatalogItem>();

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> AccessoriesGraphPathValues { get; internal set; } = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();

        public CatalogItem FinalCatalogItem { get; internal set; }

        public Multiplier Multiplier { get; internal set; } = new Multiplier();

        #endregion
    }
}
