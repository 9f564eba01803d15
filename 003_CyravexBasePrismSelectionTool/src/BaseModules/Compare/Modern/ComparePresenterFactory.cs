/*
 * Picks the compare view model for a set of compare items. GetComparePresenter validates the meta
 * infos through CheckMetaInfos, which also writes the single catalog item type it finds into
 * CompareType. It then switches on that value to build an ArticlesViewModel or a
 * DeviceTypesViewModel. A failure inside the check surfaces as a ComparePresenterException
 * wrapping the original exception, and an unknown type raises ArgumentOutOfRangeException.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern
{
    public static class ComparePresenterFactory
    {
        private static void CheckMetaInfos(CompareMetaInfos metaInfos)
        {
            if (metaInfos == null)
                throw new ArgumentNullException("metaInfos");

            // Grouping by CatalogItemType yields one group per distinct type, so an empty
            // CompareItems gives zero groups and mixed items give several; both fail the check
            // below.
            var compareTypes = metaInfos.CompareItems.GroupBy(item => item.CatalogItemType).ToList();

            if (compareTypes.Count != 1)
                throw new ComparePresenterException(
                    string.Format("The collection contains more or less than one compare type. (Value: {0}",
                        string.Join(";", compareTypes.Select(type => type.Key))));

            // CompareType is set here as a side effect, so GetComparePresenter must run this check
            // before its switch reads the value.
            metaInfos.CompareType = compareTypes.FirstOrDefault()?.Key;
            if (string.IsNullOrEmpty(metaInfos.CompareType)) throw new ComparePresenterException("no compare type found.");
        }

        public static IComparePresenter GetComparePresenter(CompareMetaInfos metaInfos)
        {
            if (metaInfos == null)
                throw new ArgumentNullException("metaInfos");

            try
            {
                CheckMetaInfos(metaInfos);
            }
            catch (Exception ex)
            {
                throw new ComparePresenterException(string.Format("parameter '{0}' is not valid. Look at inner exception.", "metaInfos"), ex);
            }

            switch (metaInfos.CompareType)
            {
                case CatalogItem.CatalogItemTypes.Article: return new ArticlesViewModel(metaInfos);
                case CatalogItem.CatalogItemTypes.DeviceType: return new DeviceTypesViewModel(metaInfos);
                default:
                    throw new ArgumentOutOfRangeException("CompareType", metaInfos.CompareType,
                        string.Format("Invalied value (VALUE: {0})", metaInfos.CompareType));
            }
        }
    }
}
