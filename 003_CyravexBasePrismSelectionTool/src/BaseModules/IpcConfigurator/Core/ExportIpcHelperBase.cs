/*
 * Builds the two exports of the configured options: a print object for the pdf and a DataTable for
 * copy via Excel. GetPrintObject resets the row index lists on the print meta info and passes it
 * to the pdf helper. GetExportContent sizes the table with GetPrintWithPrice and lets
 * ExportIpcHelperCopy fill it. The nested key structs hold localisation keys that the derived
 * helpers pass to GetLocaleText.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Prices;
using System.Collections.Generic;
using System.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core
{
    public class ExportIpcHelperBase
    {
        /// <summary>
        /// Localisation keys for the labels of the base info rows (name, mlfb, price group and the
        /// different IPC prices) above the option table.
        /// </summary>
        protected struct IpcBaseInfos
        {
            public const string Name = "Export.Ipc.Name";

            public const string Mlfb = "Export.Ipc.Mlfb";

            public const string PriceGroup = "IpcConfigurator.PriceGroup";
            
            public const string IpcPriceEdit = "IpcConfigurator.IpcPrice.Edit";
            
            public const string IpcPriceOriginal = "IpcConfigurator.IpcPrice.Original";

            public const string IpcPriceOriginalWithDiscount = "IpcConfigurator.IpcPrice.OriginalWithDiscount";

            public const string IpcPriceBase = "IpcConfigurator.IpcPrice.Base";
        }

        /// <summary>
        /// Localisation keys for the header row of the option table and for the mlfb position
        /// heading.
        /// </summary>
        protected struct IpcOptionHeaders
        {
            public const string OptionNameHeader = "Export.Header.OptionName";

            public const string PriceDeltaWithDiscount = "Export.Header.PriceDeltaWithDiscount";
            
            public const string PriceDelta = "Export.Header.PriceDelta";

            public const string IpcGroup = "Export.Header.IpcGroup";

            public const string MlfbPosition = "Export.Header.MlfbPosition";
        }
        
        /// <summary>
        /// Collects the Ipc print object for pdf.
        /// </summary>
        public static IpcPrintObject GetPrintObject(MasterViewModel master, IEnumerable<IpcOptionViewModel> ipcOptions, IpcConfiguratorMetaInfos ipcMetaInfos, PriceGroup ipcPriceGroup, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            // Collect pdf data
            var ipcPrintObject = new IpcPrintObject();

            // Fresh lists are assigned on every call, so row indices collected by an earlier print
            // are not carried over. The meta info must not be null here, although
            // GetPrintWithPrice accepts null.
            ipcConfiguratorPrintMetaInfo.CollapsedOptionText = new List<int>();
            ipcConfiguratorPrintMetaInfo.RowsWithPrintedLine = new List<int>();
            ipcConfiguratorPrintMetaInfo.OptionHeaderList = new List<int>();
            ipcConfiguratorPrintMetaInfo.OpenOptionList = new List<int>();
            ipcConfiguratorPrintMetaInfo.MlfbPositionRows = new List<int>();
            // The header is defined before the option content; both calls write into the same
            // print object and share the same meta info.
            ExportIpcHelperPdf.DefineIpcPdfHeaderContent(ipcPrintObject, master, ipcMetaInfos, ipcConfiguratorPrintMetaInfo);
            ExportIpcHelperPdf.DefineIpcPdfContent(ipcPrintObject, ipcOptions, master, ipcMetaInfos, ipcPriceGroup, ipcConfiguratorPrintMetaInfo);

            return ipcPrintObject;
        }

        /// <summary>
        /// Defines the Ipc export content table.
        /// </summary>
        public static DataTable GetExportContent(MasterViewModel master, IEnumerable<IpcOptionViewModel> ipcOptions, IpcConfiguratorMetaInfos ipcMetaInfos, PriceGroup ipcPriceGroup, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            var exportTable = new DataTable();

            // Table with mlfb position has more columns
            var numberOfColumns = GetPrintWithPrice(ipcConfiguratorPrintMetaInfo) == IpcPricePrintingStates.NoPrices ? 4 : 6;

            for (int i = 0; i < numberOfColumns; i++)
            {
                // The columns are unnamed and keep the default string type, because the copy
                // helper addresses every cell by index (0 to 5) and never by name.
                exportTable.Columns.Add(new DataColumn());
            }

            ExportIpcHelperCopy.DefineIpcHeaderContent(exportTable, master, ipcMetaInfos);
            ExportIpcHelperCopy.DefineIpcContent(exportTable, ipcOptions, master, ipcMetaInfos, ipcPriceGroup);

            return exportTable;
        }

        /// <summary>
        /// Get Print with price
        /// </summary>
        public static IpcPricePrintingStates GetPrintWithPrice(IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            // With no meta info, everything is printed.
            if (ipcConfiguratorPrintMetaInfo == null)
            {
                return IpcPricePrintingStates.All;
            }

            if (!ipcConfiguratorPrintMetaInfo.PrintWithPrices)
            {
                return IpcPricePrintingStates.NoPrices;
            }

            // PrintWithPrices is already known to be true at this point, so only
            // PrintWithSinglePrices decides between total only and all prices.
            if (ipcConfiguratorPrintMetaInfo.PrintWithPrices && !ipcConfiguratorPrintMetaInfo.PrintWithSinglePrices)
            {
                return IpcPricePrintingStates.OnlyTotalPrice;
            }

            return IpcPricePrintingStates.All;
        }
    }
}
