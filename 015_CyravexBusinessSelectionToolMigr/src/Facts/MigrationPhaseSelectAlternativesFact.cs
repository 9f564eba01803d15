/*
 * Empty marker fact that FireAllRules asserts for MigrationAlternatives and AllRulesWithoutResult.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Rule.Fact;

    public class MigrationPhaseSelectAlternativesFact : IFact
    {
    }
}
