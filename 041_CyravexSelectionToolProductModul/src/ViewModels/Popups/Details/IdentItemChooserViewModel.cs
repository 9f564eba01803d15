/*
 * Builds the list of ident reader devices that can be attached to a given communication module in
 * a popup. The constructor stores the module and an IdentData lookup, then DefineReaderItems wraps
 * the filtered devices of the solution graph in ReaderItemViewModel instances. A device passes
 * when it is an RFID or code reading system, contains a reader article whose compatible
 * communication modules include this module, and needs no more address space than the module still
 * has free after the modules in the slots of its IO-Link devices.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.Ident;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Windows.Prism.Popup;

using Microsoft.Practices.Prism.Mvvm;

using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Units;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details {
    /// <summary>
    ///     this viewmodel is the presenter for the ident items
    /// </summary>
    public class IdentItemChooserViewModel : Cyravex.Windows.Prism.Popup.BasePopupViewModel {
        #region Fields
        private readonly Article _communicationModule;
        private readonly IdentData _data;

        #endregion

        #region Construction
        /// <inheritdoc />
        public IdentItemChooserViewModel(Article communicationModule) {
            // Both fields must be set before DefineReaderItems, because the deferred filter reads
            // them whenever the items are enumerated.
            _communicationModule = communicationModule;
            _data = new IdentData(ServiceHelper.ProductService);
            DefineReaderItems();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     gets a value indicating whether there are any readers to shon
        /// </summary>
        /// <value>
        ///     <c>true</c> if any; otherwise, <c>false</c>.
        /// </value>
        public bool AnyReaders {
            get {
                return ReaderItems.Any();
            }
        }

        /// <summary>
        ///     gets the reader items
        /// </summary>
        /// <value>
        ///     the items
        /// </value>
        public IEnumerable<ReaderItemViewModel> ReaderItems { get; set; }

        /// <summary>
        ///     gets or sets the selected reader
        /// </summary>
        /// <value>
        ///     the reader
        /// </value>
        public ReaderItemViewModel SelectedReader { get; set; }

        #endregion

        #region Methods

        private void DefineReaderItems() {
            IEnumerable<Device> readers = GetRfidDevices();

            // Select is deferred, so each enumeration of ReaderItems, including the one in
            // AnyReaders, runs the communication module check again and creates new item view
            // models.
            ReaderItems = readers.Select(reader => new ReaderItemViewModel(reader));
        }

        private IEnumerable<Device> GetRfidDevices() {
            // ToList fixes the ident device filter once; the compatibility filter after it stays
            // lazy.
            return ServiceHelper.SolutionGraph.GetDevices()
                .Where(IsIdentDevice).ToList()
                .Where(IsAllowedForCommunicationModule);
        }

        private bool IsAllowedForCommunicationModule(Device device) {
            Article reader = ServiceHelper.SolutionGraph.GetArticles(device).FirstOrDefault(IsReader);

            // A device without an article in the "Reader" group is never offered.
            if (null == reader) {
                return false;
            }

            if (!_data.GetCommunicationModuleMlfbs(reader.Mlfb).Contains(_communicationModule.Mlfb)) {
                return false;
            }

            // Gathers every module in the slots of the IO-Link devices that this communication
            // module reaches through "IoLinkDevice" connections.
            IEnumerable<Module> modules = ServiceHelper.SolutionGraph
                                                       .GetConnections(_communicationModule, false, connection => connection.ConnectionType == "IoLinkDevice")
                                                       .Select(conn => conn.Target).OfType<Device>()
                                                       .SelectMany(ioLinkDevice => IoLinkBusinessHelper
                                                                       .GetModulesInSlots(ioLinkDevice, ServiceHelper.SolutionGraph));

            // Null modules are dropped before their Mlfbs are passed on; the result is the address
            // space the communication module has left.
            ValueWithUnit available = IoLinkBusinessHelper.GetAvailableAddressSpace(ServiceHelper.ProductService, _communicationModule, modules.Where(article => article != null).Select(article => article.Mlfb));

            ValueWithUnit needed = IoLinkBusinessHelper.GetAddressSpace(ServiceHelper.ProductService, reader.Mlfb);

            // For example, an available value of 8 against a needed 16 filters the device out,
            // while 16 against 16 keeps it.
            return available >= needed;
        }

        private static bool IsIdentDevice(Device device) {
            return (device.DeviceTypeId == "RfidSystems") || (device.DeviceTypeId == "CodeReadingSystems");
        }

        private static bool IsReader(Article article) {
            return ServiceHelper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Reader");
        }

        #endregion
    }
}
