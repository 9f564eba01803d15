namespace Cyravex.Business.SelectionTool.Migration.Model
{
  /// <summary>
  /// A free text the user enters, e.g. the name of the migrated device.
  /// </summary>
  public class TextOption : ValueOption<string>
  {
    public TextOption(Ids id, string textId, string value)
      : base(id, textId, value)
    {
    }
  }
}
