/*
 * Holds, for one device, the load groups of its electronic modules and of its motor starters as a
 * rule fact. All three values are set once in the constructor and have private setters.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts
{
    public class LoadGroupsEt200SpFact : IFact, ILoadGroupsEt200SpFact
    {
        // ##################################################
        // #############     Construcotrs    ################
        // ##################################################
        public LoadGroupsEt200SpFact(Device device, IEnumerable<LoadGroupAccessory> loadGroupsElectronicModules, IEnumerable<LoadGroupAccessory> loadGroupsMotorStarter)
        {
            Device = device;
            // The sequences are stored as passed, so a lazily evaluated sequence is re-evaluated
            // each time a consumer enumerates it.
            LoadGroupsElectronicModules = loadGroupsElectronicModules;
            LoadGroupsMotorStarter = loadGroupsMotorStarter;
        }
        // ##################################################
        // #############  Getters and Setters #################
        // ##################################################
        public Device  Device { get; private set; }

        public IEnumerable<LoadGroupAccessory> LoadGroupsElectronicModules { get; private set; }

        public IEnumerable<LoadGroupAccessory> LoadGroupsMotorStarter { get; private set; }
    }
}
