using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Printing
{
  /// <summary>
  /// Implementation for <see cref="IPrintingService"/>: one print manager for the application.
  /// </summary>
  public class PrintingService : IPrintingService
  {
    public PrintingService(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness, ITextAppComponent textAppComponent, IStateMachineClientApplication stateMachineClientApplication)
    {
      Manager = new PrintManager(solutionGraph, stateMachineClientBusiness, textAppComponent, stateMachineClientApplication);
    }

    public IPrintManager Manager { get; }
  }
}
