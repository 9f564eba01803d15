/*
 * Progress callback taking a single ProgressEventArgs, without the usual sender parameter.
 */
namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public delegate void UpdateProgressEventHandler(ProgressEventArgs args);
}
