using Cyravex.State;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// Client of the application state machine (loading, module selection, closing).
    /// </summary>
    public interface IStateMachineClientApplication : IStateMachineClient
    {
    }
}
