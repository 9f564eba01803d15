/*
 * Describes a fact that pairs a device with its LoadGroupModule load groups. The groups are kept
 * as five separate sequences by category, so each category can be read on its own rather than
 * filtered out of one combined list.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200S.Facts
{
    using System.Collections.Generic;
    using Cyravex.Business.SelectionTool.Specific;
    using Cyravex.Business.SelectionTool.Model;

    public interface ILoadGroupsEt200SFact
    {
        Device Device { get; }

        IEnumerable<LoadGroupModule> LoadGroupsElectronicModules { get; }

        IEnumerable<LoadGroupModule> LoadGroupsMotorStarter { get; }

        IEnumerable<LoadGroupModule> LoadGroups400V { get; }

        IEnumerable<LoadGroupModule> LoadGroupsSolutionLocal { get; }

        IEnumerable<LoadGroupModule> LoadGroupsAdditionalTerminal { get; }
    }
}
