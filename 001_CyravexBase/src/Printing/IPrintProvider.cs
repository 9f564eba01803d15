namespace Cyravex.Base.Printing
{
    /// <summary>
    ///  This interface represents a print provider, it provides print data for different content types.
    /// </summary>
    public interface IPrintProvider
    {
        /// <summary>
        ///  Returns the id of the provider.
        /// </summary>
        string ProviderId { get; }
        /// <summary>
        ///  Returns the int which decides where the provider is sorted (e.g. in print setup overview).
        /// </summary>
        int Sorting { get; }
        /// <summary>
        ///  Returns wether the provider should be selected by default.
        /// </summary>
        bool IsDefaultSelected();
    
    }
}
