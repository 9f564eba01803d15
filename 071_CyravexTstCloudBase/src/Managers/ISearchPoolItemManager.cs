/*
 * Declares how search pool items are created, singly or in batches, with Save as a separate call
 * after creation.
 */
namespace Cyravex.TstCloud.Base.Managers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Business;

    #endregion

    public interface ISearchPoolItemManager : IDisposable
    {
        void CreateSearchPoolItem(SearchPoolItem searchPoolItem);
        void CreateSearchPoolItems(List<SearchPoolItem> searchPoolItems);
        void Save();
    }
}
