namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IPropertyUniqueFact{T}"/> whose uniqueness is checked within a context.
    /// </summary>
    public interface IPropertyUniqueContextFact<TContext, TObject> : IPropertyUniqueFact<TObject>, IUniqueContextFact<TContext>
    {
    }
}
