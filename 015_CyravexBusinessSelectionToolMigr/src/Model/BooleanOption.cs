namespace Cyravex.Business.SelectionTool.Migration.Model
{
  /// <summary>
  /// A yes/no question of the migration.
  /// </summary>
  public class BooleanOption : ValueOption<bool>
  {
    public BooleanOption(Ids id, string textId, bool value)
      : base(id, textId, value)
    {
    }
  }
}
