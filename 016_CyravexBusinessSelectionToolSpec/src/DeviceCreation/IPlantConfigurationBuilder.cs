/*
 * Declares a builder that takes a maximum device width, named units with counts, and a call that
 * creates a named device in a solution graph under a parent project.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
    public interface IPlantConfigurationBuilder
    {
        void SetMaxDeviceWidth(int width);

        void CreateDevice(ISolutionGraph solutionGraph, Project parentProject, string name);
        
        /// <summary>
        /// The returned unit is where modules for this unit are added, through
        /// IPlantConfigurationUnit.AddModule.
        /// </summary>
        IPlantConfigurationUnit AddUnit(string name, int count);
    }
}
