/*
 * Contract that converts one abstract AutomationML device into the given selection-tool Project,
 * returning nothing.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import
{
    internal interface IImportConverter
    {
        void ConvertDevice(IDevice automationDevice, Project tstProject);
    }
}
