namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Marks a class as a fact that rules resolve through the <see cref="IFactLocator"/>.
    /// </summary>
    public interface IFact
    {
    }
}
