/*
 * Contract that returns the property grid items to show for a device of a given family, using the
 * product service for article data.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.PropertyGrid;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
    {
    public interface IDevicePropertyFilter
        {
        IList<PropertyGridItem> GetFilteredPropertyItems(DeviceFamily deviceFamily, Device device,
            IProductService productService);
        }
    }
