/*
 * Holds the load group modules found for one device, split into five sequences: electronic
 * modules, motor starters, 400V, solution local and additional terminal. Every value is set once
 * in the constructor and cannot be changed from outside the class, because the setters are
 * private.
 */
using Cyravex.Rule.Fact;
using System.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Facts
{
    public class LoadGroupsEt200SFact : IFact, ILoadGroupsEt200SFact
    {
        /// <summary>
        /// The constructor stores the sequences as the references passed in, without copying them,
        /// so a lazily evaluated query is run again each time its property is enumerated.
        /// </summary>
        public LoadGroupsEt200SFact(Device device, IEnumerable<LoadGroupModule> loadGroupsElectronicModules, IEnumerable<LoadGroupModule> loadGroupsMotorStarter, IEnumerable<LoadGroupModule> loadGroups400V, IEnumerable<LoadGroupModule> loadGroupsSolutionLocal, IEnumerable<LoadGroupModule> loadGroupAdditionalTerminal)
        {
            Device = device;
            LoadGroupsElectronicModules = loadGroupsElectronicModules;
            LoadGroupsMotorStarter = loadGroupsMotorStarter;
            LoadGroups400V = loadGroups400V;
            LoadGroupsSolutionLocal = loadGroupsSolutionLocal;
            LoadGroupsAdditionalTerminal = loadGroupAdditionalTerminal;
        }

        public Device Device { get; private set; }
        public IEnumerable<LoadGroupModule> LoadGroupsElectronicModules { get; private set; }
        public IEnumerable<LoadGroupModule> LoadGroupsMotorStarter { get; private set; }
        public IEnumerable<LoadGroupModule> LoadGroups400V { get; private set; }
        public IEnumerable<LoadGroupModule> LoadGroupsSolutionLocal { get; private set; }
        public IEnumerable<LoadGroupModule> LoadGroupsAdditionalTerminal { get; private set; }
    }
}
