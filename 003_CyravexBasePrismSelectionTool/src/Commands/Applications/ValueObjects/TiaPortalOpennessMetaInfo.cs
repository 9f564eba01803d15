namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects
{
    /// <summary>
    /// What the TIA Portal Openness dialog is opened for: an export or an import, the module and
    /// view it was opened from, and the file an import writes its log to.
    /// </summary>
    public class TiaPortalOpennessMetaInfo
    {
        public TiaPortalOpennessMetaInfo(OperationModes operationMode, CurrentState currentState, string importLogFilePath)
        {
            OperationMode = operationMode;
            CurrentState = currentState;
            ImportLogFilePath = importLogFilePath;
        }

        public OperationModes OperationMode { get; }

        public CurrentState CurrentState { get; }

        public string ImportLogFilePath { get; }
    }
}
