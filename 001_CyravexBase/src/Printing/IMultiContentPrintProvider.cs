using System.Collections.Generic;

namespace Cyravex.Base.Printing
{
    /// <summary>
    ///  Represents a  print provider for multipls content, aka a multi content print provider
    /// </summary>
    public interface IMultiContentPrintProvider : IPrintProvider
    {
        /// <summary>
        ///  Returns wether the provider can print the given print targets. Only returns true if all of the print targets
        /// can be printed.
        /// </summary>

        bool CanPrint(IEnumerable<object> printTargets);

        /// <summary>
        ///  Returns the print data for the given print targets. If a print target cannot be printed, an exception
        /// of type <see cref="PrintProviderCannotObtainPrintDataException"/> will be thrown.
        /// </summary>
        PrintData GetPrintData(IEnumerable<object> printTargets);
    }
}
