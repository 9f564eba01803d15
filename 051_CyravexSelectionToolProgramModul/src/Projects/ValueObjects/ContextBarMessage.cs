namespace Cyravex.SelectionTool.Program.Modules.Projects.ValueObjects
{
  using Messaging;

  /// <summary>
  ///   Message object to inform other parties about a context bar change
  /// </summary>
  internal class ContextBarMessage : Message
  {
    /// <summary>
    ///  Constructor.
    /// </summary>
    public ContextBarMessage(object sender)
      : base(sender)
    {
    }
  }
}
