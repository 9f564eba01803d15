/*
 * Exposes caller attribute key-value pairs and two flags: whether values exist and whether it is
 * active.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool
{
    public interface ISiemensIndustryConfigurationAppComponent
    {
        IEnumerable<KeyValuePair<string, string>> CallerAttributes { get; }
        bool HasValues { get; }
        bool IsActive { get; }
    }
}
