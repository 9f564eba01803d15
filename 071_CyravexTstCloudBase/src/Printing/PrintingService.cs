/*
 * Exposes a print manager through IPrintingService. The constructor builds one Prism selection
 * tool PrintManager from the graph, business and application state machine clients and text
 * component, and Manager returns that instance.
 */
using Cyravex.Base.Prism.SelectionTool.Printing;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.TstCloud.Base.Printing
{
    public class PrintingService : IPrintingService
    {
        #region Constructor
        public PrintingService(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness, ITextAppComponent textAppComponent, IStateMachineClientApplication stateMachineClientApplication)
        {
            // The global:: qualifier selects the Prism PrintManager, not the PrintManager class of
            // the same name in this assembly.
            Manager = new global::Cyravex.Base.Prism.SelectionTool.Printing.PrintManager(solutionGraph, stateMachineClientBusiness, textAppComponent, stateMachineClientApplication);
        }
        #endregion

        #region Implementation of IPrintingService
        public IPrintManager Manager { get; private set; }
        #endregion
    }
}
