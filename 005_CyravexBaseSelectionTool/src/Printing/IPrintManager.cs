using Cyravex.Base.Printing;
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// Interface for print management.
    /// </summary>
    public interface IPrintManager
    {
        /// <summary>
        /// returns the information if the print process is cancelled. If this property is true the printprocess is cancelled 
        /// and no more printprovider will be printed.
        /// </summary>
        bool IsCancelled { get; }
        /// <summary>
        /// Method to cancel the printing process. In this case no more printprovider will be printed.
        /// </summary>
        void CancelPrint();
        /// <summary>
        /// Method to attach a new printprovider from the print management.
        /// </summary>
        /// <param name="provider">print provider to attach</param>
        void Attach(IPrintProvider provider);
        /// <summary>
        /// Method to detach an existing printprovider from the print management.
        /// </summary>
        /// <param name="provider">printprovider to detach</param>
        void Detach(IPrintProvider provider);
        /// <summary>
        /// Method to get all attached printprovider from the print management.
        /// </summary>
        
        IEnumerable<IPrintProvider> GetProviders();
        /// <summary>
        /// Method to do the print process for a specific instance of <see cref="IPrintProvider"/>. Dependent on the printer settings you always get a printer resp. save dialog independent
        /// on PrintOptions
        /// </summary>
        /// <param name="printOptions">additional printoptions e.g. the name of the file or the origin of the print call</param>
        /// <param name="data">the print data</param>
        void Print(PrintOptions printOptions, PrintData data);
        /// <summary>
        /// Method to do the print process for a specific instances of <see cref="IPrintProvider"/>. Dependent on the printer settings you always get a printer resp. save dialog independent
        /// on PrintOptions
        /// </summary>
        /// <param name="printOptions">additional printoptions e.g. the name of the file or the origin of the print call</param>
        /// <param name="providers">list of printproviders</param>
        void Print(PrintOptions printOptions, IEnumerable<IPrintProvider> providers);
    }
}
