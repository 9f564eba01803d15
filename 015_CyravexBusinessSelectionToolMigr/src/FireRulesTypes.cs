/*
 * Rule-firing modes, taking implicit values 0 through 5.
 */
namespace Cyravex.Business.SelectionTool.Migration
{
    public enum FireRulesTypes
    {
        All,
        OptionsOnly,
        MigrationAlternatives,
        MigrateDevices,
        AllRules,
        AllRulesWithoutResult,
    }
}
