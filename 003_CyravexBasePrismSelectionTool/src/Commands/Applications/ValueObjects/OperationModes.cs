/*
 * Tells export from import. Export is first, so it is the default value.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects
{
    public enum OperationModes
    {
        Export,
        Import
    }
}
