/*
 * Mutable pair of an identifier string and a tag from the nested TextTypes enum.
 */
namespace Cyravex.SelectionTool.Business.Rules
{
  public class TextId
  {
    public TextId(string iD, TextTypes textType)
    {
      Id = iD;
      TextType = textType;
    }

    public string Id { get; set; }

    public TextTypes TextType { get; set; }

    public enum TextTypes
    {
      ProductText,
      ApplicationText,
      Mlfb,
      Text,
      None
    }
  }
}
