/*
 * Picks the slot catalog filter for a device type id. Each call returns a new filter instance, so
 * callers never share filter state.
 */
namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Maps a device type id to the catalog filter of its slots. Type ids are matched exactly; any
    /// other id gets the default filter, which leaves the catalog unchanged.
    /// </summary>
    public static class CatalogFilterFactory
    {
        public static ICatalogFilter GetCatalogFilter(string deviceTypeId)
        {
            // A C# string switch compares case-sensitively, and a null id falls through to
            // default.
            switch (deviceTypeId)
            {
                // A new device type needs its own case here; otherwise it gets the default filter.
                case "S7_1500":
                    return new CatalogFilterS71500();
                case "S7_400":
                    return new CatalogFilterS7400();
                case "ET200_AL":
                    return new CatalogFilterEt200Al();
                case "ET200_ISP":
                    return new CatalogFilterEt200Isp();
                case "ET200_M":
                    return new CatalogFilterEt200M();
                case "ET200_MP":
                    return new CatalogFilterEt200Mp();
                case "ET200_PRO":
                    return new CatalogFilterEt200Pro();
                case "ET200_S":
                    return new CatalogFilterEt200S();
                case "ET200_SP":
                    return new CatalogFilterEt200Sp();
                case "NetworkSecurity":
                    return new CatalogFilterNetworkSecurity();
                // All five panel IPC ids share one filter class.
                case "PanelIpc277E":
                case "PanelIpc477D":
                case "PanelIpc477DPro":
                case "PanelIpc477E":
                case "PanelIpc677D":
                    return new CatalogFilterPanelIpc();
                case "ScalanceX300":
                    return new CatalogFilterScalanceX300();
                case "ScalanceX500":
                    return new CatalogFilterScalanceX500();
                case "ScalanceXC200":
                    return new CatalogFilterScalanceXc200();
                case "ScalanceXM400":
                    return new CatalogFilterScalanceXm400();
                case "ScalanceXR300":
                    return new CatalogFilterScalanceXr300();
                case "ScalanceXR300WG":
                    return new CatalogFilterScalanceXr300Wg();
                case "SentronPac":
                    return new CatalogFilterSentronPac();
                // Both Simocode ids share one filter class.
                case "SimocodeProV":
                case "SimocodeProS":
                    return new CatalogFilterSimocode();
                case "SitopPsu8600":
                    return new CatalogFilterSitopPsu8600();
                case "Logo8":
                    return new CatalogFilterLogo();
                // Default also covers empty ids and any spelling that differs in case or
                // punctuation, such as "S7-1500".
                default:
                    return new CatalogFilterDefault();
            }
        }
    }
}
