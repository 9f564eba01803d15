/*
 * Declares a unit that takes modules, each given as an mlfb string plus a sequence of accessory
 * strings.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
    public interface IPlantConfigurationUnit
    {
        void AddModule(string mlfb, IEnumerable<string> accessories);
    }
}
