/*
 * Builds a solution graph from an import file, the devices to import and nested string-keyed
 * property data. Unknown GSD file names come back through an out parameter.
 */
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import
{
    public interface IHwConfigImportService
    {
        ISolutionGraph Import(string filename, IEnumerable<HwConfigImportDevice> hwConfigImportDevices,
                              KeyValueContainer<string, IKeyValueContainer<string, object>> importPropertyDataList,
                              CultureInfo currentCulture, out IEnumerable<string> unknownGsdFiles);
    }
}
