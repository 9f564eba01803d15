/*
 * Shows the IsIpcConfigurationValid hint only when the selected existing IPC cannot host the
 * selected software controller. The check runs whenever the software article, AssociateWithIpc or
 * ExistingIpc changes. It reads both selections from the model, resolves the IPC device in the
 * solution graph and takes its first module. The module's article number is then checked against
 * the standard or the failsafe rules, depending on whether the software article is in the
 * "Failsafe" group. Any missing piece counts as valid, so the hint stays hidden until a complete
 * pair can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions
{
    internal class IsIpcConfigurationValidVisibility : ProductsConfiguratorTriggeredAction
    {
        public IsIpcConfigurationValidVisibility(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "DownloadOrDvd";
                yield return "AssociateWithIpc";
                yield return "ExistingIpc";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString isIpcConfigurationValidOption = SoftwareControllerConfiguratorStructureHelper.GetIsIpcConfigurationValidOption(model);
            // The hint is the inverse of validity: it is visible only when `IsValid` returns
            // false.
            isIpcConfigurationValidOption.Visible = !IsValid(model);
        }

        private bool IsFailsafe(string mlfb)
        {
            return ProductsConfiguratorMetaInfos.ProductService.IsMemberOfArticleGroup(mlfb, "Failsafe");
        }

        /// <summary>
        /// Returns true as soon as any input is missing: no IPC selected, no software selected, an
        /// IPC id not found in the graph, or an IPC with no module. Only a full pair reaches the
        /// article-number checks.
        /// </summary>
        private bool IsValid(IGraph model)
        {
            IProductService productService = ProductsConfiguratorMetaInfos.ProductService;
            ISolutionGraph solutionGraph = ProductsConfiguratorMetaInfos.SolutionGraph;

            UserSelectionConfiguratorOptionalString existingIpcOption = SoftwareControllerConfiguratorStructureHelper.GetExistingIpcOption(model);
            if (!existingIpcOption.HasValue)
            {
                return true;
            }

            UserSelectionConfiguratorOptionalString swControllerOption = SoftwareControllerConfiguratorStructureHelper.GetSoftwareOption(model);
            if (!swControllerOption.HasValue)
            {
                return true;
            }

            Device ipcDevice = solutionGraph.GetIdentifiable<Device>(existingIpcOption.Value);
            if (null == ipcDevice)
            {
                return true;
            }

            // Only the first module returned is checked. Its article number is what the validity
            // rules test against.
            Module ipcModul = DeviceHelper.GetModules(solutionGraph, ipcDevice, false).FirstOrDefault();
            if (null == ipcModul)
            {
                return true;
            }
            // The failsafe and standard software controllers are checked against separate rule
            // sets, both keyed by device type and module article number.
            if (IsFailsafe(swControllerOption.Value))
            {
                return InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForFailsafeSoftwareController(productService, ipcDevice.DeviceTypeId, ipcModul.Mlfb);
            }
            return InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(productService, ipcDevice.DeviceTypeId, ipcModul.Mlfb);
        }
    }
}
