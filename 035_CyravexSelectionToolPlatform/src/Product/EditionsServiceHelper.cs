/*
 * Filters sequences of business objects, catalog items, device families, device types and mlfb
 * strings against the hidden lists of an IEditionsService, according to an EditionsFilterMode.
 * Each method sorts the modes into pass-through and filtering ones. A pass-through mode returns
 * the input sequence object itself. A filtering mode fetches the hidden device types, the hidden
 * mlfbs or both at call time, then returns a lazy Where over the input. How a mode is sorted
 * differs between methods for some modes, and a mode a method does not list throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Editions;

namespace Cyravex.SelectionTool.Platform.Product
{
    public static class EditionsServiceHelper
    {
        public static IEnumerable<IBusinessObject> ApplyEditionsFilterForGroups(
            IEnumerable<IBusinessObject> businessObjects, EditionsFilterMode editionsFilterMode,
            IEditionsService editionsService)
        {
            // Pass-through modes return the same sequence without calling the service.
            // IgnoreDeviceTypes is pass-through here. DeviceType, NoEditions and CurrentEdition
            // are not listed and throw.
            switch (editionsFilterMode)
            {
                    case EditionsFilterMode.IgnoreEditionsFilter:
                    case EditionsFilterMode.None:
                    case EditionsFilterMode.All:
                    case EditionsFilterMode.AllEditions:
                    case EditionsFilterMode.AvailableInDatabase:
                    case EditionsFilterMode.IncludeAll:
                    case EditionsFilterMode.ProductsAndCatalogProducts:
                    case EditionsFilterMode.AllMlfbs:
                    case EditionsFilterMode.IncludeAllExceptTrash:
                    case EditionsFilterMode.IgnoreDeviceTypes:
                    case EditionsFilterMode.NotFilterEditions:
                    
                        return businessObjects;

                    case EditionsFilterMode.ApplyEditionsFilter:
                    case EditionsFilterMode.Use:
                    case EditionsFilterMode.EditionsOfCurrentProject:
                    case EditionsFilterMode.SelectionTool:
                    case EditionsFilterMode.Normal:
                    case EditionsFilterMode.ResolveActiveOnly:
                    case EditionsFilterMode.SupportedOnly:
                    case EditionsFilterMode.OnlyActiveVersions:
                    case EditionsFilterMode.UserEditions:

                        // The hidden list is fetched when this method runs, but the Where is
                        // deferred and checks items only when the caller enumerates the result. A
                        // business object is dropped if its Name is among the hidden device types.
                        var hiddenDeviceTypes = editionsService.GetHiddenDeviceTypes();
                        return
                            businessObjects.Where(
                                businessObject => !hiddenDeviceTypes.Contains(businessObject.Name));
                                

                    default:
                    throw new NotImplementedException();
            }
        }

        public static IEnumerable<CatalogItem> ApplyEditionsFilterForCatalogItem(
            IEnumerable<CatalogItem> catalogItems, EditionsFilterMode editionsFilterMode,
            IEditionsService editionsService)
        {
            // IgnoreDeviceTypes is absent from the pass-through modes here because it has its own
            // branch further down.
            switch (editionsFilterMode)
            {
                case EditionsFilterMode.IgnoreEditionsFilter:
                case EditionsFilterMode.None:
                case EditionsFilterMode.All:
                case EditionsFilterMode.AllEditions:
                case EditionsFilterMode.AvailableInDatabase:
                case EditionsFilterMode.IncludeAll:
                case EditionsFilterMode.ProductsAndCatalogProducts:
                case EditionsFilterMode.AllMlfbs:
                case EditionsFilterMode.IncludeAllExceptTrash:
                case EditionsFilterMode.NotFilterEditions:

                    return catalogItems;

                case EditionsFilterMode.ApplyEditionsFilter:
                case EditionsFilterMode.Use:
                case EditionsFilterMode.EditionsOfCurrentProject:
                case EditionsFilterMode.SelectionTool:
                case EditionsFilterMode.Normal:
                case EditionsFilterMode.ResolveActiveOnly:
                case EditionsFilterMode.SupportedOnly:
                case EditionsFilterMode.OnlyActiveVersions:
                case EditionsFilterMode.UserEditions:

                    // An item is kept only if its Mlfb is not hidden and its Id is not among the
                    // hidden device types. Both lists are fetched at call time, even if the result
                    // is never enumerated.
                    var hiddenMlfbs = editionsService.GetHiddenMlfbs();
                    var hiddenDeviceTypes = editionsService.GetHiddenDeviceTypes();
                    return
                        catalogItems.Where(
                            catalogItem => !hiddenMlfbs.Contains(catalogItem.Mlfb) && !hiddenDeviceTypes.Contains(catalogItem.Id));

                // Catalog items are the only objects for which IgnoreDeviceTypes still filters,
                // and only by mlfb.
                case EditionsFilterMode.IgnoreDeviceTypes:
                    var hiddenMlfbsOnly = editionsService.GetHiddenMlfbs();
                    return catalogItems.Where(catalogItem => !hiddenMlfbsOnly.Contains(catalogItem.Mlfb));
                default:
                    throw new NotImplementedException();
            }
        }

        public static IEnumerable<DeviceFamily> ApplyEditionsFilterForDeviceFamily(
            IEnumerable<DeviceFamily> deviceFamilys, EditionsFilterMode editionsFilterMode,
            IEditionsService editionsService)
        {
            // The mode split is the same as for groups, and families are matched by Name.
            switch (editionsFilterMode)
            {
                case EditionsFilterMode.IgnoreEditionsFilter:
                case EditionsFilterMode.None:
                case EditionsFilterMode.All:
                case EditionsFilterMode.AllEditions:
                case EditionsFilterMode.AvailableInDatabase:
                case EditionsFilterMode.IncludeAll:
                case EditionsFilterMode.ProductsAndCatalogProducts:
                case EditionsFilterMode.AllMlfbs:
                case EditionsFilterMode.IncludeAllExceptTrash:
                case EditionsFilterMode.IgnoreDeviceTypes:
                case EditionsFilterMode.NotFilterEditions:

                    return deviceFamilys;

                case EditionsFilterMode.ApplyEditionsFilter:
                case EditionsFilterMode.Use:
                case EditionsFilterMode.EditionsOfCurrentProject:
                case EditionsFilterMode.SelectionTool:
                case EditionsFilterMode.Normal:
                case EditionsFilterMode.ResolveActiveOnly:
                case EditionsFilterMode.SupportedOnly:
                case EditionsFilterMode.OnlyActiveVersions:
                case EditionsFilterMode.UserEditions:

                    var hiddenDeviceTypes = editionsService.GetHiddenDeviceTypes();
                    return
                        deviceFamilys.Where(
                            deviceFamily => !hiddenDeviceTypes.Contains(deviceFamily.Name));
                default:
                    throw new NotImplementedException();
            }
        }

        public static IEnumerable<DeviceType> ApplyEditionsFilterForDeviceType(
            IEnumerable<DeviceType> deviceTypes, EditionsFilterMode editionsFilterMode,
            IEditionsService editionsService)
        {
            // Only this method accepts DeviceType, and it treats that mode as filtering. The other
            // methods throw for it.
            switch (editionsFilterMode)
            {
                case EditionsFilterMode.IgnoreEditionsFilter:
                case EditionsFilterMode.None:
                case EditionsFilterMode.All:
                case EditionsFilterMode.AllEditions:
                case EditionsFilterMode.AvailableInDatabase:
                case EditionsFilterMode.IncludeAll:
                case EditionsFilterMode.ProductsAndCatalogProducts:
                case EditionsFilterMode.AllMlfbs:
                case EditionsFilterMode.IncludeAllExceptTrash:
                case EditionsFilterMode.IgnoreDeviceTypes:
                case EditionsFilterMode.NotFilterEditions:

                    return deviceTypes;

                case EditionsFilterMode.ApplyEditionsFilter:
                case EditionsFilterMode.Use:
                case EditionsFilterMode.DeviceType:
                case EditionsFilterMode.EditionsOfCurrentProject:
                case EditionsFilterMode.SelectionTool:
                case EditionsFilterMode.Normal:
                case EditionsFilterMode.ResolveActiveOnly:
                case EditionsFilterMode.SupportedOnly:
                case EditionsFilterMode.OnlyActiveVersions:
                case EditionsFilterMode.UserEditions:

                    // Device types are matched on ProductType, not on a name.
                    var hiddenDeviceTypes = editionsService.GetHiddenDeviceTypes();
                    return
                        deviceTypes.Where(
                            deviceType => !hiddenDeviceTypes.Contains(deviceType.ProductType));

                default:
                    throw new NotImplementedException();
            }
        }

        public static IEnumerable<string> ApplyEditionsFilterForMlfb(IEnumerable<string> mlfbs,
            EditionsFilterMode editionsFilterMode, IEditionsService editionsService)
        {
            // NoEditions is accepted only here, as pass-through. CurrentEdition is also accepted
            // only here, and it filters. IgnoreDeviceTypes filters here too.
            switch (editionsFilterMode)
            {
                case EditionsFilterMode.IgnoreEditionsFilter:
                case EditionsFilterMode.None:
                case EditionsFilterMode.All:
                case EditionsFilterMode.AllEditions:
                case EditionsFilterMode.AvailableInDatabase:
                case EditionsFilterMode.IncludeAll:
                case EditionsFilterMode.ProductsAndCatalogProducts:
                case EditionsFilterMode.AllMlfbs:
                case EditionsFilterMode.IncludeAllExceptTrash:
                case EditionsFilterMode.NoEditions:
                case EditionsFilterMode.NotFilterEditions:

                    return mlfbs;

                case EditionsFilterMode.ApplyEditionsFilter:
                case EditionsFilterMode.Use:
                case EditionsFilterMode.EditionsOfCurrentProject:
                case EditionsFilterMode.SelectionTool:
                case EditionsFilterMode.Normal:
                case EditionsFilterMode.ResolveActiveOnly:
                case EditionsFilterMode.SupportedOnly:
                case EditionsFilterMode.OnlyActiveVersions:
                case EditionsFilterMode.CurrentEdition:
                case EditionsFilterMode.IgnoreDeviceTypes:
                case EditionsFilterMode.UserEditions:

                    // Each input string is kept unless it is among the hidden mlfbs, so repeated
                    // mlfbs in the input are all kept or all dropped. Like the other filters, the
                    // result is deferred.
                    var hiddenMlfbs = editionsService.GetHiddenMlfbs();
                    return
                        mlfbs.Where(
                            mlfb => !hiddenMlfbs.Contains(mlfb));
                        

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
