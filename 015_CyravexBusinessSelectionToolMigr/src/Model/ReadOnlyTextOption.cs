namespace Cyravex.Business.SelectionTool.Migration.Model
{
  /// <summary>
  /// A text that is only shown to the user, e.g. the suggested target CPU.
  /// </summary>
  public class ReadOnlyTextOption : TextOption
  {
    public ReadOnlyTextOption(Ids id, string textId, string value)
      : base(id, textId, value)
    {
    }
  }
}
