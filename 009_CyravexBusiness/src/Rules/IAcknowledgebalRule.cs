namespace Cyravex.Business.Rules
{
    /// <summary>
    /// Marks a rule whose violations the user may acknowledge (and so hide).
    /// </summary>
    public interface IAcknowledgebalRule
    {
    }
}
