/*
 * Holds the inputs of one print run of the IPC configurator: a template path, the device, a
 * DataTable with the content and an IpcConfiguratorPrintMetaInfo with layout and price flags. The
 * constructor sets all four values, and afterwards only the meta info can be replaced from
 * outside.
 */
using System.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Helper
{
    public class IpcConfiguratorPrintData
    {
        public IpcConfiguratorPrintData (string templatePath, Device device, DataTable dataTable, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            Device = device;
            DataTable = dataTable;
            IpcConfiguratorPrintMetaInfo = ipcConfiguratorPrintMetaInfo;
            TemplatePath = templatePath;
        }

        public DataTable DataTable
        {
            get;
            private set;
        }

        public Device Device
        {
            get;
            private set;
        }

        /// <summary>
        /// The only property with a public setter, so a caller can swap the print options after
        /// construction while the table, device and template stay fixed.
        /// </summary>
        public IpcConfiguratorPrintMetaInfo IpcConfiguratorPrintMetaInfo
        {
            get;
            set;
        }

        public string TemplatePath
        {
            get;
            private set;
        }
    }
}
