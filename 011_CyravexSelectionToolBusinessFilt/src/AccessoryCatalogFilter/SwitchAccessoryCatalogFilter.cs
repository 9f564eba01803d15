/*
 * Filters the accessory catalog for switch devices. At the root node only the item with Id
 * "Accessories_Folder" is kept. Below the root, the mounting kit article is dropped unless the
 * device's switch article has the FixingS71500Rail property set. After that, either regular
 * C-plugs are hidden when the switch module is in the "Siplus" group, or the "SIPLUS" folder is
 * hidden otherwise. Group membership and properties come from the product service, and the
 * device's modules come from DeviceHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    class SwitchAccessoryCatalogFilter : IAccessoryCatalogFilter
        {
        /// <summary>
        /// Mlfb that FilterByS7MountingKit removes when the switch article lacks the
        /// FixingS71500Rail property.
        /// </summary>
        private const string S71500MountingKit = "6GK5980-2EA00-0AA1";
        private readonly Device _device;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        public SwitchAccessoryCatalogFilter(IProductService productService, ISolutionGraph solutionGraph, Device device)
            {
            _productService = productService;
            _solutionGraph = solutionGraph;
            _device = device;
            }


        public IEnumerable<CatalogItem> GetFilteredItems(CatalogItem parent, IEnumerable<CatalogItem> items)
            {
            if (parent.Position == "0")
                {
                return items.Where(IsAccessoriesFolder);
                }

            // Both steps are deferred Where queries chained together, so the mounting-kit and
            // Siplus checks run only when the result is enumerated.
            var filteredByMountingKit = FilterByS7MountingKit(items);
            // For a Siplus switch, non-C-plug items and Siplus C-plugs stay. For any other switch,
            // the folder with Id "SIPLUS" is removed instead.
            if (IsSiplusSwitch(_solutionGraph, _device))

                {
                return filteredByMountingKit.Where(ci => !IsNormalCPlug(ci.Mlfb));
                }

            return filteredByMountingKit.Where(ci => !IsSiplusFolder(ci));
            }

        private IEnumerable<CatalogItem> FilterByS7MountingKit(
            IEnumerable<CatalogItem> catalogList)

            {
            // The first module returned stands for the switch article. IsSiplusSwitch picks its
            // module by a different lookup: direct articles filtered to the "Switch" group.
            var switchArticle = DeviceHelper.GetModules(_solutionGraph, _device, false).FirstOrDefault();
            if (null == switchArticle) {
                // With no module, below-root lists come back empty, so nothing is offered under
                // any child node.
                return new List<CatalogItem>(); //should never happen
            }
            // A false or missing property value from AsBool removes only the mounting kit, and
            // every other item passes.
            if (!_productService.GetArticlePropertyValue(switchArticle.Mlfb, "FixingS71500Rail").AsBool())
                //whether the switch supports the S7-1500 rail mounting kit
                {
                return catalogList.Where(c => c.Mlfb != S71500MountingKit);
                }

            return catalogList;
            }

        static bool IsAccessoriesFolder(CatalogItem ci)
            {
            return ci.Id == "Accessories_Folder";
            }

        bool IsCPlug(string mlfb)
            {
            return _productService.IsMemberOfArticleGroup(mlfb, "CPlug");
            }

        /// <summary>
        /// A C-plug counts as normal only when it is not also in the Siplus group. For example, a
        /// C-plug in both groups stays visible for a Siplus switch.
        /// </summary>
        bool IsNormalCPlug(string mlfb)
            {
            return IsCPlug(mlfb) && !IsSiplus(mlfb);
            }

        bool IsSiplus(string mlfb)
            {
            return _productService.IsMemberOfArticleGroup(mlfb, "Siplus");
            }

        static bool IsSiplusFolder(CatalogItem catalogItem)
            {
            return catalogItem.Id == "SIPLUS";
            }

        /// <summary>
        /// Returns false when no "Switch" group module sits directly in the device. Such a device
        /// then takes the non-Siplus branch and loses the SIPLUS folder.
        /// </summary>
        bool IsSiplusSwitch(ISolutionGraph solutionGraph, Device device)
            {
            var switchModule =
                DeviceHelper.GetArticlesDirectlyInDevice<Module>(solutionGraph, device, true)
                    .FirstOrDefault(IsSwitch);
            if (null == switchModule) /* should never happen because there must be a switch */
                {
                return false;
                }

            return IsSiplus(switchModule.Mlfb);
            }

        bool IsSwitch(Module module)
            {
            return _productService.IsMemberOfArticleGroup(module.Mlfb, "Switch");
            }
        }
    }
