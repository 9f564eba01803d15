namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IObjectFact{T}"/> with additional info that states if the property should be unique.
    /// </summary>
    public interface IPropertyUniqueFact<T> : IObjectFact<T>, IFact
    {
        /// <summary>
        /// NewValue pairs with the property named by PropertyName.
        /// </summary>
        object NewValue { get; }

        string PropertyName { get; } 
    }
}
