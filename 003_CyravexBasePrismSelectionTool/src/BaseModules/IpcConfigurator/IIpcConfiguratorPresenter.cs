/*
 * Contract for the Ipc configurator presenter. It holds the current Mlfb and the device id, and
 * supplies export data as a DataTable and a print object. It raises events to create an Ipc
 * action, export in a given print format, report Mlfb changes, open the order list and open
 * support help.
 */
using System;
using System.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.SelectionTool.Printing;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator
{
  public interface IIpcConfiguratorPresenter: IDisposable
  {
    #region Public Properties

    string CurrentMlfb { get; }
    string DeviceId { get; }
    IpcConfiguratorPrintMetaInfo IpcConfiguratorPrintMetaInfo { get; }
    IpcConfiguratorMetaInfos IpcMetaInfos { get; }

    #endregion Public Properties

    #region Public Methods

    DataTable GetExportDatas();
    IpcPrintObject GetPrintingObject();
    void Refresh();
    void Reset();
    void SetCurrentMlfb(string mlfb);
    #endregion Public Methods
    #region Events
    event Action<string, string> CreateIpcActionFire;
    event Action<PrintFormats> Export;
    event Action<string, string> MlfbChanged;
    event Action OpenOrderList;
    /// <summary>
    /// Wird immer ausgelöst, wenn der Support Help Button in der Optionsübersicht gedrückt wurde.
    /// </summary>
    event Action OpenSupportHelp;
    #endregion Events
  }
}
