/*
 * Empty marker that MigrationRuleHelper.FireAllRules asserts for the All, AllRules and
 * MigrateDevices choices.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    public class MigrationPhaseMigrateDevicesFact
    {
    }
}
