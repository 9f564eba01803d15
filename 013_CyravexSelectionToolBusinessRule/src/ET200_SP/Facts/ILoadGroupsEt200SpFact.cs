/*
 * Describes a fact that pairs a device with its load groups, split into electronic module groups
 * and motor starter groups of LoadGroupAccessory.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts
{
    using System.Collections.Generic;
    using Cyravex.SelectionTool.Business.Calculation;
    using Cyravex.Business.SelectionTool.Model;

    public interface ILoadGroupsEt200SpFact
    {
        Device Device { get; }

        IEnumerable<LoadGroupAccessory> LoadGroupsElectronicModules { get; }

        IEnumerable<LoadGroupAccessory> LoadGroupsMotorStarter { get; }
    }
}
