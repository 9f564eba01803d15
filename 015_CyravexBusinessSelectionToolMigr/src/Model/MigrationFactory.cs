/*
 * Builds the option groups and options that migration rules show to the user, with one static
 * method per option kind. Every method passes its id and text id straight through and returns a
 * new instance, so each call gives a separate object that the caller may change or add to a group.
 */
using System.Data;
using Cyravex.Business.SelectionTool.Migration.Model.Options;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
  /// <summary>
  /// Creates the option groups and options the migration rules offer the user.
  /// </summary>
  public static class MigrationFactory
  {
    public static BooleanOption CreateBooleanOption(Ids id, string textId, bool value)
    {
      return new BooleanOption(id, textId, value);
    }

    public static FeatureCompareOption CreateFeatureCompareOption(Ids id, string textId, DataTable compareDataTable)
    {
      return new FeatureCompareOption(id, textId, compareDataTable);
    }

    public static HeaderOptionGroup CreateHeaderOptionGroup(Ids id, string textId)
    {
      return new HeaderOptionGroup(id, textId);
    }

    /// <summary>
    /// The value may be null, so the user starts without a value.
    /// </summary>
    public static IntegerOption CreateIntegerOption(Ids id, string textId, int? value, int min, int max)
    {
      // The constructor takes min and max before the value, while this method takes the value
      // first; keep that mapping when changing either signature.
      return new IntegerOption(id, textId, min, max, value);
    }

    public static OptionGroup CreateOptionGroup(Ids id, string textId)
    {
      return new OptionGroup(id, textId);
    }

    public static ReadOnlyTextOption CreateReadOnlyTextOption(Ids id, string textId, string value)
    {
      return new ReadOnlyTextOption(id, textId, value);
    }

    public static SelectionOption CreateSelectionOption(Ids id, string textId)
    {
      return new SelectionOption(id, textId);
    }

    public static SingleSelectionListOption CreateSingleSelectionListOption(Ids id, string textId)
    {
      return new SingleSelectionListOption(id, textId);
    }

    public static TextOption CreateTextOption(Ids id, string textId, string value)
    {
      return new TextOption(id, textId, value);
    }
  }
}
