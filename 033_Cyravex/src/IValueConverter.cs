namespace Cyravex
{
    /// <summary>
    /// Interface for very simple converter interfaces.
    /// </summary>
    public interface IValueConverter<TFrom, TTo>
    {
        /// <summary>
        /// Converts from type <typeparamref name="TTo"/> to type <typeparamref name="TFrom"/>.
        /// </summary>
        TFrom ConvertTo(TTo to);

        /// <summary>
        /// Converts from type <typeparamref name="TFrom"/> to type <typeparamref name="TTo"/>.
        /// </summary>
        TTo ConvertFrom(TFrom from);
    }
}
