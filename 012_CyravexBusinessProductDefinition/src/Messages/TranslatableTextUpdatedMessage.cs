namespace Cyravex.Business.ProductDefinition.Messages
{
    /// <summary>
    /// Published when a translatable text of a delivery element has been changed.
    /// </summary>
    public class TranslatableTextUpdatedMessage
    {
    }
}
