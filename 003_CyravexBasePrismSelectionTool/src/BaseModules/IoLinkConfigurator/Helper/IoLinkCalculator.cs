/*
 * Turns the IO-Link list view models into business IoLinkDevice objects, then compares those
 * devices with the modules already plugged into the slots of the matching device ports to build an
 * IoDeviceChangeDelta. ConvertTo numbers each device by its position in the input and each article
 * by its position within its device's list. GetAddRemoveIoDevices uses the device position to find
 * the port and the article position as the slot index. GetIoLinkArticleAndModuleToRemove decides
 * per slot whether the article is added, the existing module is removed, both, or neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.Helper
{
    public static class IoLinkCalculator
    {
        /// <summary>
        /// Converts the specified ioLinkListDevices to the business ioLinkDevice.
        /// </summary>
        /// <param name="ioLinkListDevices">Device view model.</param>
        /// <returns></returns>
        public static IEnumerable<IoLinkDevice> ConvertTo(IEnumerable<IoLinkListViewModel> ioLinkListDevices)
        {
            // A null input is treated like an empty sequence, so callers never get null back.
            var ioLinkListDevicesConverted = ioLinkListDevices == null ? null : ioLinkListDevices.ToList();
            if (ioLinkListDevicesConverted == null)
                ioLinkListDevicesConverted = new List<IoLinkListViewModel>();
            var loIoLinkListDevices = ioLinkListDevicesConverted;
            if (!loIoLinkListDevices.Any())
                return new List<IoLinkDevice>();

            var ioLinkDevices = new List<IoLinkDevice>();
            var i = 0;
            foreach (var ioLinkListViewModel in loIoLinkListDevices)
            {
                var ioLinkArticles = new List<IoLinkArticle>();
                // j restarts for every list, so an article's index is its position inside its own
                // device list, not across all lists.
                var j = 0;
                foreach (var ioLinkItemDevice in ioLinkListViewModel.IoLinkDevices)
                {
                    ioLinkArticles.Add(CreateNewIoLinkArticle(ioLinkItemDevice, j));
                    j++;
                }
                // The device index i is the list's position in the input sequence, which
                // GetAddRemoveIoDevices later uses to look up the port.
                var ioLinkDevice = new IoLinkDevice(i, ioLinkArticles);
                ioLinkDevices.Add(ioLinkDevice);
                i++;
            }
            return ioLinkDevices;
        }

        /// <summary>
        /// Used when there is no existing module to compare with; it keeps the article unless its
        /// Mlfb is null or empty, and it never returns a module to remove.
        /// </summary>
        private static Tuple<IoLinkArticle, Module> CreateIoLinkArticleAndModuleToRemove(IoLinkArticle ioLinkItemViewModel)
        {
            //if empty we kick this sucker :)
            if (string.IsNullOrEmpty(ioLinkItemViewModel.Mlfb)) return new Tuple<IoLinkArticle, Module>(null, null);
            return new Tuple<IoLinkArticle, Module>(ioLinkItemViewModel, null);
        }

        private static IoLinkArticle CreateNewIoLinkArticle(IoLinkItemViewModel ioLinkItemDevice, int listIndex)
        {
            // Null accessories become an empty sequence, so IoLinkArticle always receives a
            // non-null collection.
            var accessories = ioLinkItemDevice.Accessories ?? Enumerable.Empty<string>();
            return new IoLinkArticle(ioLinkItemDevice.ChosenItem, accessories, listIndex);
        }

        /// <summary>
        /// Gets the add remove io devices.
        /// </summary>
        /// <param name="ioLinkDevices">The io link devices.</param>
        /// <param name="devicePorts">The device ports.</param>
        /// <returns></returns>
        public static IoDeviceChangeDelta GetAddRemoveIoDevices(IEnumerable<IoLinkDevice> ioLinkDevices, IEnumerable<Tuple<Device, int>> devicePorts, ISolutionGraph solutionGraph)
        {
            var result = new IoDeviceChangeDelta();
            // devicePorts is only enumerated when there is at least one device.
            var loIoLinkDevices = ioLinkDevices.ToList();
            if (!loIoLinkDevices.Any())
                return result;
            var listDevicesPorts = devicePorts.ToList();

            for (var i = 0; i < loIoLinkDevices.Count; i++)
            {
                var ioLinkDevice = loIoLinkDevices[i];
                var ioLinkArticles = new List<IoLinkArticle>();
                // The port is looked up by the device's position i, matching the index ConvertTo
                // assigned.
                var devicePort = IoLinkBusinessHelper.GetDevicePort(i, listDevicesPorts);

                var ioLinkItems = ioLinkDevice.IoLinkArticles.ToList();
                for (var j = 0; j < ioLinkItems.Count; j++)
                {
                    // The article position j is passed as the slot index, so article j is compared
                    // with the module in slot j of that port.
                    var ioLinkItemWithModule = GetIoLinkArticleAndModuleToRemove(ioLinkItems[j], j, devicePort, solutionGraph);

                    if (ioLinkItemWithModule.Item1 != null)
                        ioLinkArticles.Add(ioLinkItemWithModule.Item1);
                    if (ioLinkItemWithModule.Item2 != null)
                        result.AddArticleToRemove(ioLinkItemWithModule.Item2);
                }

                // Devices with nothing to add are skipped, but any device that is added keeps its
                // original index i even when earlier devices were skipped.
                if (ioLinkArticles.Any())
                    result.AddDevice(new IoLinkDevice(i, ioLinkArticles));
            }
            return result;
        }

        private static Tuple<IoLinkArticle, Module> GetIoLinkArticleAndModuleToRemove(IoLinkArticle ioLinkItem, int deviceViewModelIndex, Tuple<Device,int> devicePort, ISolutionGraph solutionGraph)
        {
            // Without a port there is nothing to compare with, so the article is only kept or
            // dropped.
            if (devicePort == null)
                return CreateIoLinkArticleAndModuleToRemove(ioLinkItem);
            var modulesInSlots = IoLinkBusinessHelper.GetModulesInSlots(devicePort.Item1, solutionGraph);
            // Example: with 3 modules in slots, indices 0 to 2 are compared and index 3 is treated
            // as a new slot.
            if (deviceViewModelIndex > modulesInSlots.Count - 1)
                return CreateIoLinkArticleAndModuleToRemove(ioLinkItem);

            var module = modulesInSlots[deviceViewModelIndex];
            if (module == null)
                return CreateIoLinkArticleAndModuleToRemove(ioLinkItem);
            // Example: the slot holds Mlfb A and the item has B, so B is added and A is removed;
            // if the item's Mlfb is empty, only A is removed.
            if (module.Mlfb != ioLinkItem.Mlfb)
                return string.IsNullOrEmpty(ioLinkItem.Mlfb)
                    ? new Tuple<IoLinkArticle, Module>(null, module)
                    : new Tuple<IoLinkArticle, Module>(ioLinkItem, module);
            // The same Mlfb is already in the slot, so there is nothing to add or remove.
            return new Tuple<IoLinkArticle, Module>(null, null);
        }
    }
}
