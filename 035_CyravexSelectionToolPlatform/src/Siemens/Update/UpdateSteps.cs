namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    /// <summary>
    /// Update stages; Failed and NeedRestart end the sequence.
    /// </summary>
    public enum UpdateSteps
    {
        None,

        Check,

        Download,

        Execute,

        NeedRestart,

        Failed
    }
}
