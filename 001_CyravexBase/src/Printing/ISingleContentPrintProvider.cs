namespace Cyravex.Base.Printing
{
    /// <summary>
    ///  Represents a print provider for single content, aka a single content print provider
    /// </summary>
    public interface ISingleContentPrintProvider : IPrintProvider
    {
        /// <summary>
        ///  Returns wether the provider can print the given print target.
        /// </summary>
        /// 
        bool CanPrint(object printTarget);

        /// <summary>
        ///  Returns the print data for the given print target. If the print target cannot be printed, an exception
        /// of type <see cref="PrintProviderCannotObtainPrintDataException"/> will be thrown.
        /// </summary>
        PrintData GetPrintData(object printTarget);
    }
}
