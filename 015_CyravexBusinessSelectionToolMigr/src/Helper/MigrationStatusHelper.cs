/*
 * Stores migration results on model objects as a property dictionary under the name
 * "ArticleStatus", keyed by text id with the information level as the value. Errors and warnings
 * are copied there from the InfoManager, and the two getters read back the same property.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  public class MigrationStatusHelper
  {
    public static IDictionary<string, MigrationInformationType> GetMigrationStatus(Identifiable identifiable)
    {
      return identifiable.GetProperty("ArticleStatus") as IDictionary<string, MigrationInformationType>;
    }

    public static bool HasMigrationStatus(Identifiable identifiable)
    {
      return identifiable.GetProperty("ArticleStatus") != null;
    }

    private static void MigrationInfosToIdentifiableProperties(Identifiable identifiable, IEnumerable<ValueObjects.InfoEntry> infos)
    {
      foreach (var info in infos)
      {
        SetMigrationStatus(identifiable, info.TextId, info.Level);
      }
    }

    public static void MigrationInfosToProperties(Helper.InfoManager infoManager)
    {
      foreach (var deviceEntry in infoManager.DeviceInfos.Values)
      {
        foreach (var sourceItems in deviceEntry.Infos)
        {
          MigrationInfosToIdentifiableProperties(sourceItems.Key, sourceItems.Value.Where(info => info.Level == MigrationInformationType.Error || info.Level == MigrationInformationType.Warning));
        }
      }
    }

    public static void SetMigrationStatus(Identifiable identifiable, string textId, MigrationInformationType migrationInformationType)
    {
      // Reuses the stored dictionary when the property holds one; otherwise a new dictionary
      // replaces it. The dictionary is written back on every call.
      var migrationArticleStatus = identifiable.GetProperty("ArticleStatus") as IDictionary<string, MigrationInformationType> ??
                            new ScalarTypeDictionary<string, MigrationInformationType>();
      // Recording the same text id twice keeps only the last level, so a Warning followed by an
      // Error for one text id leaves Error.
      migrationArticleStatus[textId] = migrationInformationType;
      identifiable.SetProperty("ArticleStatus", migrationArticleStatus, true);
    }
  }
}
