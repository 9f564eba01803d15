using System;
using System.Collections.Generic;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Manages accessories selections per accessory type and builds readers and filters for
    /// accessory mlfbs.
    /// </summary>
    public interface IAccessoryTypeService
    {
        /// <summary>
        /// AccessoriesSelectionUpdated carries the same item type as this method, so observers
        /// receive AccessoriesSelectionItem values.
        /// </summary>
        void AddAccessoriesSelection(AccessoriesSelectionItem accessoriesSelectionItem);

        /// <summary>
        /// Calculates the accessory mlfb prefixes for the given accessory type, article mlfb and slot for the 
        /// given <see cref="SelectionSystem"/> instance.
        /// </summary>
        /// <param name="device">Device for which the mlfb prefixes are caalculated</param>
        /// <param name="slot">Slot in which a property card is contained.</param>
        /// <param name="articleMlfb">The article mlfb for which the accessory mlfb prefixes are calculated.</param>
        /// <returns>
        /// Both sets of mlfb are needed for differnt technologie => union of both.
        /// </returns>
        IEnumerable<string> CalculateAccessoryMlfbs(Device device, Slot slot, string articleMlfb);

        /// <summary>
        /// Makes the accessory type graph valid / invalid due to the filter configured in the SelectionTool's configuration im settings
        /// </summary>
        /// <param name="accessoryTypeGraph">Accessory type graph to make it valid / invalid</param>
        /// <param name="accessoryGroups">All accessory group business objects to seletc from</param>
        /// <param name="accessoryType">Name of he accessory type</param>
        /// <param name="solutionGraph">Solutino graph where the accessory type is part of</param>
        /// <param name="catalogMlfb">Catalog mfb to take account of the configured filters</param>
        /// <param name="targetSlot">Target slot where the accessory type should fit to</param>
        /// <param name="device">Device in wich the accessory type is intended</param>
        void FilterAccessoriesType(IXGraph accessoryTypeGraph, IEnumerable<IBusinessObject> accessoryGroups, string accessoryType, ISolutionGraph solutionGraph, string catalogMlfb, Slot targetSlot, Device device);

        /// <summary>
        /// Returns all accessory types device type ids for all the business structure defined by the mlfbs
        /// </summary>
        /// <param name="mlfbs">Business structures for which the accessory types should be returned</param>
        /// <returns>List of accessory type device type ids for all the business structures defined by the mlfbs</returns>
        List<string> GetAccessoriesTypes(params string[] mlfbs);

        /// <summary>
        /// Returns the accessory type reader for the given mlfb, which could be an empty mlfb
        /// </summary>
        IAccessoryTypeReader GetAccessoryTypeReader(string mlfb);

        /// <summary>
        /// Returns the accessory type reader for the given mlfb, which could be an empty mlfb and set the
        /// session only options with the given input
        /// </summary>
        IAccessoryTypeReader GetAccessoryTypeReader(string mlfb, IEnumerable<KeyValuePair<string, object>> inputOptions);

        /// <summary>
        /// Returns the existing accessories type selection, which is defined by the accessory type
        /// </summary>
        AccessoriesSelectionItem GetExistingAccessoryChoice(string accessoryType);

        /// <summary>
        /// Text types are those of TextTypes, which skips the value 2.
        /// </summary>
        string GetLocaleText(object obj, TextTypes textType);

        /// <summary>
        /// This check uses only the accessory type, while HasAccessoriesType also needs a graph, an
        /// mlfb and a slot.
        /// </summary>
        bool HasAccessoriesSelection(string accessoryType);

        /// <summary>
        /// Returns whether the business structure defined by the given catalog mlfb has an accessory type
        /// </summary>
        bool HasAccessoriesType(ISolutionGraph solutionGraph, string mlfb, Slot targetSlot);

        /// <summary>
        /// Returns whether the given accessory group was selected in the accessory type reader
        /// </summary>
        bool IsSelectedAccessoryGroup(IBusinessObject accessoryGroup);

        /// <summary>
        /// Maps all mlfbs to accepted mlfb values for the combination of device, slot, accessory type and catalog mlfb.
        /// For instance mlfbs which are no used due to the configured filter or plugged card technology
        /// </summary>
        /// <param name="accessoryType">Accessory type to map the mlfb for</param>
        /// <param name="catalogMlfb">Catalog mlfb to take account of the configured filter settings</param>
        /// <param name="accessoryMlfbs">the accessory mlfb values which should be mapped</param>
        /// <param name="device">Device in wich the accessory type is intended</param>
        /// <param name="slot">Target slot where the accessory type should fit to</param>
        /// <param name="solutionGraph">Solutino graph where the accessory type is part of</param>
        /// <returns></returns>
        IEnumerable<string> MapAccesoryMlfbs(string accessoryType, string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph);

        /// <summary>
        /// Raises AccessoriesSelectionUpdated for the selection stored under this accessory type.
        /// </summary>
        void RaiseAccessoriesSelectionUpdated(string accessoryType);
        /// <summary>
        /// Removes the stored choice that is keyed by this accessory type.
        /// </summary>
        void RemoveAccessoriesChoice(string accessoryType);

        /// <summary>
        /// Raised with the updated selection item.
        /// </summary>
        event Action<AccessoriesSelectionItem> AccessoriesSelectionUpdated;
    }
}
