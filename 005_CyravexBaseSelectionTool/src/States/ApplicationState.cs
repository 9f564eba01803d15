using Cyravex.State;

namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This base class is the parent message of all application-state-messages.
    /// </summary>
    public abstract class ApplicationState : InputKeyValuesState
    {
    }
}
