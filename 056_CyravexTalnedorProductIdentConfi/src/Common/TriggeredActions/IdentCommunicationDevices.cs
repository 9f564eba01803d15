/*
 * Fills the ident communication device option with ids of devices or rack-plugged articles that
 * can take the current reader. It then sets the option to the device connected to the current
 * device by an outgoing IdentCommunication connection, or clears the option. Candidates come from
 * scanning every device in the solution graph against the module Mlfbs and non-module connection
 * names allowed for the reader. Free reader slots and IO-Link address space are checked along the
 * way. The option's current value is read during the scan, so the current choice stays offered
 * even when it has no capacity left.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal abstract class IdentCommunicationDevices : CommonSystemTriggeredAction
    {
        protected abstract string GetReaderMlfb(IGraph model);
        
        protected IdentCommunicationDevices(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identCommunicationOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);

            var availableCommunicationModuleIds = GetCommunicationModuleIds(model, identCommunicationOption);
            SetAvailableValuesAndTrySelectValue(identCommunicationOption, availableCommunicationModuleIds);

            var connectedDeviceId = GetConnectedDeviceId("IdentCommunication");
            // The graph connection decides the value: an unconnected device, or a connected id
            // that is not among the candidates, clears the option.
            if (string.IsNullOrEmpty(connectedDeviceId) || !identCommunicationOption.AvailableValues.Contains(connectedDeviceId))
            {
                identCommunicationOption.ClearValue();
            }
            else if (identCommunicationOption.AvailableValues.Contains(connectedDeviceId))
            {
                identCommunicationOption.Value = connectedDeviceId;
            }
        }

        /// <summary>
        /// Yields ids lazily. A null reader Mlfb produces no candidates.
        /// </summary>
        private IEnumerable<string> GetCommunicationModuleIds(IGraph model, UserSelectionConfiguratorOptionalString identCommunicationOption)
        {
            string reader = GetReaderMlfb(model);
            if (reader == null)
            {
                yield break;
            }

            var allowedModules = ServiceWrapper.GetCommunicationModuleMlfbs(reader).ToList();
            // Tree ids are reduced to their last dot segment so they compare with the stored
            // connection types by name.
            var allowedNonModules = ServiceWrapper.GetNonModuleConnectionTypes(reader).Select(GetNameFromTreeId).ToList();
            
            var allDevices = SolutionGraph.GetIdentifiables<Device>();
            foreach (var existingDevice in allDevices)
            {
                // IdentCommunication devices are classified by the ConnectionType stored in their
                // persisted selections.
                if (existingDevice.DeviceTypeId == "IdentCommunication")
                {
                    var userSelections = UserSelectionPersistenceHelper.GetUserSelections(existingDevice, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections");
                    if (userSelections != null)
                    {
                        var userSelectionList = userSelections.ToList();
                        if (userSelectionList.Any())
                        {
                            // First throws if the stored selections contain no key ending with
                            // "ConnectionType".
                            var connectionTypeOption = userSelectionList.First(item => item.Key.EndsWith("ConnectionType"));
                            if (connectionTypeOption.Value != null)
                            {
                                // A stored type whose last segment matches an allowed non-module
                                // name offers the device itself. For example, "X.Y.Z" is compared
                                // as "Z".
                                if (allowedNonModules.Contains(GetNameFromTreeId(connectionTypeOption.Value)))
                                {
                                    yield return existingDevice.Id;
                                }
                                else if (connectionTypeOption.Value == "RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule")
                                {
                                    // For a non-IO-Link module, the offered id is the module
                                    // article's id, not the device's. It is offered only when the
                                    // first article in the CommunicationModule group has an
                                    // allowed Mlfb.
                                    var communicationModule = DeviceHelper.GetArticlesDirectlyInDevice<Article>(SolutionGraph, existingDevice, true)
                                        .FirstOrDefault(article => ServiceWrapper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "CommunicationModule"));
                                    if (null != communicationModule && allowedModules.Contains(communicationModule.Mlfb))
                                    {
                                        // The module already selected stays offered regardless of
                                        // capacity, so the current choice remains valid.
                                        if (identCommunicationOption.HasValue && communicationModule.Id == identCommunicationOption.Value)
                                        {
                                            yield return communicationModule.Id;
                                        }
                                        else
                                        {
                                            var maxReaderCount = IoLinkBusinessHelper.GetMaxReadersCount(ServiceWrapper.ProductService, SolutionGraph, communicationModule);
                                            var connectedReadersCount = IoLinkBusinessHelper.GetConnectedReadersCount(ServiceWrapper.ProductService, SolutionGraph, communicationModule);
                                            // A free reader slot is required: a maximum of 4 with
                                            // 4 connected excludes the module, while 3 connected
                                            // includes it.
                                            if (maxReaderCount > connectedReadersCount)
                                            {
                                                yield return communicationModule.Id;
                                            }
                                        }
                                    }
                                }
                                else if (connectionTypeOption.Value == "RfidConfigurator.CommunicationPage.ConnectionType.Other")
                                {
                                    // For the Other type, the stored NonModuleConnection selection
                                    // must name an allowed non-module connection; First throws if
                                    // that key is absent.
                                    var nonModuleTreeIdOption = userSelectionList.First(item => item.Key.EndsWith("NonModuleConnection"));
                                    if (nonModuleTreeIdOption.Value != null && allowedNonModules.Contains(GetNameFromTreeId(nonModuleTreeIdOption.Value)))
                                    {
                                        yield return existingDevice.Id;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For any other device, candidates are the rack-plugged articles whose Mlfb is
                    // an allowed communication module.
                    var otherArticles = DeviceHelper.GetArticlesPluggedInRacks(SolutionGraph, existingDevice);
                    foreach (var article in otherArticles.Where(a => allowedModules.Contains(a.Mlfb)))
                    {
                        if (identCommunicationOption.HasValue && article.Id == identCommunicationOption.Value)
                        {
                            yield return article.Id;
                        }
                        else
                        {
                            var maxReaderCount = IoLinkBusinessHelper.GetMaxReadersCount(ServiceWrapper.ProductService, SolutionGraph, article);
                            var connectedReadersCount = IoLinkBusinessHelper.GetConnectedReadersCount(ServiceWrapper.ProductService, SolutionGraph, article);
                            if (maxReaderCount > connectedReadersCount)
                            {
                                // Other than IO-Link-Master: no address-space check, because handheld-reader is already in a connection, 
                                // so there should be never a problem with IO-Link Modules on that module.
                                if (!ServiceWrapper.IsMemberOfArticleGroup(article.Mlfb, "IoLinkMaster"))
                                {
                                    yield return article.Id;
                                }
                                else
                                {
                                    // IO-Link masters also need free address space of at least the
                                    // reader's own; equal values qualify.
                                    var availableAddressSpace = IoLinkBusinessHelper.GetAvailableAddressSpace(ServiceWrapper.ProductService, SolutionGraph, article);
                                    var addressSpace = IoLinkBusinessHelper.GetAddressSpace(ServiceWrapper.ProductService, reader);
                                    if (availableAddressSpace >= addressSpace)
                                    {
                                        yield return article.Id;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text after the last dot, or the whole string when it has no dot.
        /// </summary>
        private static string GetNameFromTreeId(string treeId)
        {
            return treeId.Split('.').Last();
        }
    }
}
