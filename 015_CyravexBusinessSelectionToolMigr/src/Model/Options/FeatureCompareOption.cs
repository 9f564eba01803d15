/*
 * An option that holds a DataTable for comparing features, given once at construction.
 */
using System.Data;

namespace Cyravex.Business.SelectionTool.Migration.Model.Options
{
  /// <summary>
  /// Adds only a read-only table to the base option.
  /// </summary>
  public class FeatureCompareOption : Option
  {
    public FeatureCompareOption(Ids id, string textId, DataTable compareDataTable)
      : base(id, textId)
    {
      CompareDataTable = compareDataTable;
    }

    public DataTable CompareDataTable { get; }
  }
}
