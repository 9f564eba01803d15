using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  /// <summary>
  /// Builds the mapping from source article numbers to their migration targets for one device.
  /// </summary>
  public static class MigrationMapper
  {
    /// <summary>
    /// Maps the articles of a source device to its possible migration targets.
    /// </summary>
    /// <param name="productService">Product service to query mappings.</param>
    /// <param name="device">The device to map.</param>
    /// <param name="migrationTarget">The migration performed.</param>
    /// <param name="solutionGraph">The solution graph where device belongs to.</param>
    /// <returns>A storage with possible targets for the devices articles.</returns>
    public static Dictionary<string, MigrationTargetInfo> GetMappings(IProductService productService, Device device, Ids migrationTarget, ISolutionGraph solutionGraph)
    {
      var mappingDictionary = new Dictionary<string, MigrationTargetInfo>();
      GetMappings(productService, device, migrationTarget, solutionGraph, ref mappingDictionary);
      return mappingDictionary;
    }

    /// <summary>
    /// The ref is not needed to fill the dictionary; the public overload only reads the same
    /// instance back.
    /// </summary>
    private static void GetMappings(IProductService productService, Device device, Ids migrationTarget, ISolutionGraph solutionGraph, ref Dictionary<string, MigrationTargetInfo> mappingDictionary)
    {
      // Duplicate Mlfbs are dropped so each article number is looked up once, even if the device
      // holds several articles of that number.
      var allArticleMlfbs = new List<string>();
      foreach (var article in DeviceHelper.GetArticles<Article>(solutionGraph, device, false).Where(currentArticleMlfb => !allArticleMlfbs.Contains(currentArticleMlfb.Mlfb)))
      {
        allArticleMlfbs.Add(article.Mlfb);
      }

      foreach (var mlfb in allArticleMlfbs)
      {
        var migrationTargetInfo = MigrationMappingHelper.GetMigrationTargetMlfbOrError(productService, migrationTarget, mlfb);
        // Article numbers with no mapping are left out, so callers must expect missing keys.
        if (null != migrationTargetInfo)
        {
          mappingDictionary[mlfb] = migrationTargetInfo;
        }
      }
    }
  }
}
