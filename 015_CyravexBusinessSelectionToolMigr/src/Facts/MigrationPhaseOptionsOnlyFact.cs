/*
 * Empty marker fact that FireAllRules asserts for every choice except MigrationAlternatives and
 * MigrateDevices.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Rule.Fact;

    public class MigrationPhaseOptionsOnlyFact : IFact
    {
    }
}
