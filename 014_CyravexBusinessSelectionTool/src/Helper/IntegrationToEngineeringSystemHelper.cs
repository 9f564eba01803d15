#region

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

#endregion

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    ///     Contains methods helping to determine if a certain integration to an engineering system can be achieved with an existing
    ///     interfacemodule.
    /// </summary>
    public static class IntegrationToEngineeringSystemHelper
    {
        /// <summary>
        ///     Determines if a certain integration to an engineering system is possible for the specified <paramref name="device" />.
        /// </summary>
        /// <param name="device">The device for which the integration possibility should be tested.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="deviceGraph">The graph containig the <paramref name="device" />.</param>
        /// <param name="integrationSelected">
        ///     The name of the integration, for which the possibility should be validated. When not specified, the currently
        ///     selected integration on the <paramref name="device" /> will be used.
        /// </param>
        /// <returns>True if the integration is possible (or not SiVArC relevant), false otherwise.</returns>
        public static bool IsIntegrationPossibleForDevice(Device device, IProductService productService,
            ISolutionGraph deviceGraph, string integrationSelected = null)
        {
            // Only the first interface module found in the racks is used as the reference for
            // every module check below.
            Module interfaceModule =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph,
                    productService).FirstOrDefault();
            // A device without an interface module has nothing to integrate through, so any
            // integration counts as possible.
            if (interfaceModule == null)
                return true;

            // An explicit argument wins over the device property; null and empty both fall back to
            // the stored selection.
            if (string.IsNullOrEmpty(integrationSelected))
                integrationSelected = device.GetProperty("IntegrationToEngineeringSystem") as string;
            // "NoChoice" or no selection at all means there is nothing to validate.
            if (string.IsNullOrEmpty(integrationSelected) || integrationSelected == "NoChoice")
                return true;


            // Every plugged module, the interface module included, has to support the integration;
            // the first one that fails decides the result.
            foreach (Module module in deviceGraph.GetModulesPluggedInRacks(device))
            {
                if (!IsIntegrationPossible(module.Mlfb, integrationSelected, interfaceModule.Mlfb, productService))
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     Determines if a certain integration to an engineering system is possible for an article and arbitrary
        ///     interfacemodule.
        /// </summary>
        /// <param name="mlfb">The mlfb number of the article.</param>
        /// <param name="selectedIntegration">The name of the integration, for which the possibility should be validated.</param>
        /// <param name="mlfbIm">The mlfb number of the interfacemodule.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>True if the integration is possible, false otherwise.</returns>
        public static bool IsIntegrationPossible(string mlfb, string selectedIntegration, string mlfbIm,
            IProductService productService)
        {
            if (mlfb == null)
                throw new ArgumentNullException("mlfb");
            if (selectedIntegration == null)
                throw new ArgumentNullException("selectedIntegration");
            if (mlfbIm == null)
                throw new ArgumentNullException("mlfbIm");

            // An integration name not listed here is treated as possible.
            switch (selectedIntegration)
            {
                case "IntegrationOverGsdOrGsdmlFile":
                    // The interface module's article groups choose which GSD property applies;
                    // Profibus is checked before Profinet.
                    List<string> groupNames = productService.GetArticleGroupNames(mlfbIm).ToList();
                    if (groupNames.Contains("Profibus"))
                        return
                            productService.GetArticlePropertyValues(mlfb, "GsdVersionRevisionProfibus")
                                .Any();
                    if (groupNames.Contains("Profinet"))
                        return
                            productService.GetArticlePropertyValues(mlfb, "GsdVersionRevisionProfinet")
                                .Any();
                    // An interface module in neither group falls through to the final true.
                    break;
                case "IntegrationOverStep7V5xNativeOrHsp":
                    // At least one Step 7 integration value must not mention GSD, compared in
                    // upper case; an article with no values fails.
                    return
                        productService.GetArticlePropertyValues(mlfb, "IntegrationToStep7")
                            .Any(integr => !integr.AsString().ToUpper().Contains("GSD"));
                case "IntegrationOverTiaPortalNativeOrHsp":
                    return
                        productService.GetArticlePropertyValues(mlfb, "IntegrationToStep7TiaPortal")
                            .Any(integr => !integr.AsString().ToUpper().Contains("GSD"));
            }
            return true;
        }
    }
}
