/*
 * Maps article mlfbs from a source device family to migration targets, either one at a time or in
 * a batch. ItemsMigratedChanged carries two integer counts.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
  public interface IMigrationService
  {
    MigrationTargetInfo GetMappingForMlfb(string sourceDeviceFamily, string targetDeviceFamily, string articleMlfb);

    /// <summary>
    /// Unlike the single lookup, the batch call takes no family arguments and hands back
    /// string-keyed pairs through the callback instead of returning them.
    /// </summary>
    void GetMappingsForMultibleMlfb(
      IEnumerable<string>                                                                                    articleMlfbList,
      Action<IList<KeyValuePair<string, MigrationTargetInfo>>> callbackAction);

    event Action<int, int> ItemsMigratedChanged;
  }
}
