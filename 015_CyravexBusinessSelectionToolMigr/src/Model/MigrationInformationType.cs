/*
 * Kinds of migration information, valued 0 to 3.
 */
namespace Cyravex.Business.SelectionTool.Migration.Model
{
    public enum MigrationInformationType
    {
        Info,
        Warning,
        Error,
        Logging
    }
}
