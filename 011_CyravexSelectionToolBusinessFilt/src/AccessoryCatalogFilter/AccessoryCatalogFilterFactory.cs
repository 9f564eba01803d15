/*
 * Chooses the accessory catalog filter for a device by matching its DeviceTypeId string against
 * known device types. Each branch builds a filter with only the collaborators that filter needs,
 * and any type not listed gets a pass-through filter.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    public class AccessoryCatalogFilterFactory
        {
        public static IAccessoryCatalogFilter GetCatalogFilter(IProductService productService,
            ISolutionGraph solutionGraph, Device device)
            {
            // Matching is exact and case-sensitive, and a null DeviceTypeId matches no case, so it
            // falls to the default branch.
            switch (device.DeviceTypeId)
                {
                case "NetworkSecurity":
                    return new NetworkSecurityAccessoryCatalogFilter(device, productService, solutionGraph);
                // These eight switch types share one filter. Adding a switch type here gives it
                // the same root-folder, mounting-kit and Siplus rules.
                case "ScalanceX000":
                case "ScalanceX100":
                case "ScalanceX200":
                case "ScalanceXB200":
                case "ScalanceX300":
                case "ScalanceXR300":
                case "ScalanceXM400":
                case "ScalanceX500":
                    return new SwitchAccessoryCatalogFilter(productService, solutionGraph, device);
                case "ScalanceXC200":
                    return new ScalanceXc200CatalogFilter(productService, solutionGraph, device);
                case "ScalanceXR100WG":
                    return new ScalanceXr100WgCatalogFilter(productService, solutionGraph, device);
                case "ScalanceXR300WG":
                    return new ScalanceXr300WgCatalogFilter(productService, solutionGraph, device);
                case "ScalanceXF200":
                    // This filter is built without the product service, so it can only use the
                    // graph and the device.
                    return new ScalanceXf200CatalogFilter(solutionGraph, device);
                case "PanelIpc477DPro":
                    // Built with no arguments, so its result cannot depend on which device asked.
                    return new ControlElementsAccessoryCatalogFilter();
                default:
                    return new DefaultAccessoryCatalogFilter();
                }
            }
        }
    }
