/*
 * Fills the DataTable used for copy via Excel. DefineIpcHeaderContent adds three base info rows:
 * IPC name, base mlfb and price group on the left, and the IPC prices on the right.
 * DefineIpcContent then adds a localised header row and a blank row. For each option group that
 * has a selected option, it adds a group row, the group's option rows and a blank row. Call them
 * in that order, as GetExportContent does, so the base info ends up above the options. Every row
 * writes to fixed column indices, so the table needs at least six columns.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core 
{
    /// <summary>
    /// ExportIpcHelper defines the content of the Ipc and its selected options
    /// if user selected copy via excel functionality.
    /// </summary>
    public class ExportIpcHelperCopy : ExportIpcHelperBase
    {
        /// <summary>
        /// The column index of relevant information by defining the Ipc export for the selected option.
        /// </summary>
        private struct ColumnIndexs
        {
            /// <summary>
            /// The header layout uses columns 0/1 and 4/5, and the option layout uses columns 1 to
            /// 5. Some indices are shared: GroupHeader and BaseInfoProperty are both 1, and
            /// OptionDeltaWithoutDiscount and BaseInfo2Text are both 4. Both layouts therefore fit
            /// into the same six columns.
            /// </summary>
            public const int BaseInfoText = 0;
            
            public const int BaseInfoProperty = 1;

            public const int BaseInfo2Text = 4;

            public const int BaseInfo2Property = 5;

            public const int GroupHeader = 1;

            public const int OptionSelectionState = 2;

            public const int OptionName = 3;

            public const int OptionDeltaWithoutDiscount = 4;

            public const int OptionDelta = 5;
        }
        
        /// <summary>
        /// Defines all Ipc options.
        /// </summary>
        private static void DefineAllIpcOption(DataTable exportTable, IEnumerable<IpcOptionViewModel> ipcOptions, bool foundDiscountPrices)
        {
            // Each option becomes one row; columns 0 and 1 stay empty, so option rows sit indented
            // under their group row.
            foreach (IpcOptionViewModel currentOption in ipcOptions)
            {
                var currentOptionRow = exportTable.NewRow();

                currentOptionRow[ColumnIndexs.OptionSelectionState] = currentOption.IsSelected ? "X" : string.Empty;
                // Removing "\r\n" keeps a multi-line option text in a single cell when pasted; a
                // lone "\n" or "\r" is left in place.
                currentOptionRow[ColumnIndexs.OptionName] = currentOption.OptionText.Replace("\r\n", string.Empty);

                var deltaWithoutDiscount = currentOption.DeltaPriceWithoutDiscount;
                var deltaWithDiscount = currentOption.DiscountDeltaPrice;
                
                // With a discount, column 4 gets the undiscounted delta and column 5 the
                // discounted one. Without a discount, column 4 stays empty, matching the header
                // row.
                if (foundDiscountPrices)
                {
                    currentOptionRow[ColumnIndexs.OptionDeltaWithoutDiscount] = deltaWithoutDiscount;
                    currentOptionRow[ColumnIndexs.OptionDelta] = deltaWithDiscount;
                }
                else
                {
                    currentOptionRow[ColumnIndexs.OptionDelta] = deltaWithDiscount;
                }

                exportTable.Rows.Add(currentOptionRow);
            }
        }

        /// <summary>
        /// Defines the content of the Ipc by selection.
        /// </summary>
        public static void DefineIpcContent(DataTable exportTable, IEnumerable<IpcOptionViewModel> ipcOptions, MasterViewModel master, IpcConfiguratorMetaInfos ipcMetaInfos, PriceGroup ipcPriceGroup)
        {
            if (exportTable == null)
            {
                return;
            }

            // Only a List<IpcOptionViewModel> is accepted; any other sequence, such as an array or
            // a LINQ query, makes the method return without adding rows.
            var ipcOptionItemList = ipcOptions as List<IpcOptionViewModel>;
            
            if (ipcOptionItemList == null)
            {
                return;
            }

            if (ipcMetaInfos == null)
            {
                return;
            }
            
            if (ipcPriceGroup == null)
            {
                return;
            }

            // Get price factor
            var priceFactor = ipcMetaInfos.IpcService.GetDiscountFactor(ipcPriceGroup);
            // The factor counts as a discount only if it is not exactly 1; double.Epsilon is the
            // smallest positive double. For example, a factor of 0.8 sets discountExist to true,
            // and 1.0 sets it to false.
            var discountExist = Math.Abs(priceFactor - 1) > double.Epsilon;

            // Define headers.
            DefineIpcContentHeader(exportTable, discountExist, ipcMetaInfos);
            
            // order by group option
            foreach (var currentGroup in ipcOptionItemList.GroupBy(item => item.ParentOption))
            {
                // A group without any selected option adds no rows at all; if several options are
                // selected, the first one supplies the group row.
                IpcOptionViewModel currentSelectedOption = currentGroup.FirstOrDefault(item => item.IsSelected);
                if (currentSelectedOption == null)
                {
                    continue;
                }

                var groupHeaderRow = exportTable.NewRow();
                groupHeaderRow[ColumnIndexs.GroupHeader] = currentSelectedOption.ParentOptionText;
            
                // Options flagged as fix content leave the price cells of the group row empty.
                if (!currentSelectedOption.OptionIsFixContent)
                {
                    var l2Price = currentSelectedOption.L2OptionPrice;
                
                    if (discountExist)
                    {
                        // The L2 price is shown as the discounted value, and dividing by the
                        // factor gives the undiscounted one. For example, an L2 price of 80 with
                        // factor 0.8 puts 100 in column 4 and 80 in column 5.
                        groupHeaderRow[ColumnIndexs.OptionDeltaWithoutDiscount] = l2Price / priceFactor;
                        groupHeaderRow[ColumnIndexs.OptionDelta] = l2Price;
                    }
                    else
                    {
                        groupHeaderRow[ColumnIndexs.OptionDelta] = l2Price;
                    }
                }
                
                exportTable.Rows.Add(groupHeaderRow);

                var expandGroup = true;
                // A group missing from the expand status is treated as expanded; master is
                // dereferenced here without a null check.
                if (master.ExpandIpcGroupsStatus.ContainsKey(currentGroup.Key))
                {
                    expandGroup = master.ExpandIpcGroupsStatus.GetKeyValue(currentGroup.Key);
                }

                if (expandGroup)
                {
                    DefineAllIpcOption(exportTable, currentGroup, discountExist);
                }
                else
                {
                    // A collapsed group lists only its selected options.
                    DefineSelectedIpcOption(exportTable, currentGroup, discountExist);
                }
                
                // Blank line for group end.
                var blankLine = exportTable.NewRow();
                exportTable.Rows.Add(blankLine);
            }
        }
        
        /// <summary>
        /// Defines the content header of the Ipc.
        /// </summary>
        private static void DefineIpcContentHeader(DataTable exportTable, bool discountExist, IpcConfiguratorMetaInfos ipcMetaInfos)
        {
            // Unlike the public methods, which return silently, this private helper throws;
            // DefineIpcContent has already checked both arguments.
            if (exportTable == null)
            {
                throw new ArgumentNullException("exportTable");
            }

            if (ipcMetaInfos == null)
            {
                throw new ArgumentNullException("ipcMetaInfos");
            }
            
            var firstRow = exportTable.NewRow();
            // The labels go to the same indices as the group text, option name and delta columns
            // of the content rows, so each column gets its heading.
            firstRow[ColumnIndexs.GroupHeader] = ipcMetaInfos.IpcService.GetLocaleText(IpcOptionHeaders.IpcGroup, TextTypes.Text); // Merkmal name
            firstRow[ColumnIndexs.OptionName] = ipcMetaInfos.IpcService.GetLocaleText(IpcOptionHeaders.OptionNameHeader, TextTypes.Text); // Option name
            if (discountExist)
            {
                firstRow[ColumnIndexs.OptionDeltaWithoutDiscount] = ipcMetaInfos.IpcService.GetLocaleText(IpcOptionHeaders.PriceDelta, TextTypes.Text); // Preisdelta
                firstRow[ColumnIndexs.OptionDelta] = ipcMetaInfos.IpcService.GetLocaleText(IpcOptionHeaders.PriceDeltaWithDiscount, TextTypes.Text); // Preisdelta mit Rabatt
            }
            else
            {
                firstRow[ColumnIndexs.OptionDelta] = ipcMetaInfos.IpcService.GetLocaleText(IpcOptionHeaders.PriceDelta, TextTypes.Text); // Preisdelta
            }
            
            exportTable.Rows.Add(firstRow);

            // A blank row separates the header row from the first group.
            var blankLine = exportTable.NewRow();
            exportTable.Rows.Add(blankLine);
        }

        /// <summary>
        /// Defines additional Ipc content infos like base mlfb, price etc.
        /// </summary>
        public static void DefineIpcHeaderContent(DataTable exportTable, MasterViewModel masterViewModel, IpcConfiguratorMetaInfos ipcMetaInfos)
        {
            // Returns silently on a null table or view model; ipcMetaInfos is not checked and is
            // dereferenced below.
            if (exportTable == null)
            {
                return;
            }

            if (masterViewModel == null)
            {
                return;
            }

            var firstRow = exportTable.NewRow();
            firstRow[ColumnIndexs.BaseInfoText] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.Name, TextTypes.Text); // Ipc Name
            firstRow[ColumnIndexs.BaseInfoProperty] = masterViewModel.IpcTypeName;
            
            // If the user edited the price, row one shows the edited price and row two the
            // original. Otherwise row one shows the original price and row two leaves columns 4
            // and 5 empty.
            if (masterViewModel.IsUserEditIpcPrice)
            {
                firstRow[ColumnIndexs.BaseInfo2Text] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.IpcPriceEdit, TextTypes.Text); // Edit Ipc price
                firstRow[ColumnIndexs.BaseInfo2Property] = masterViewModel.EditIpcPrice;   // Edit ipc price
            }
            else
            {
                firstRow[ColumnIndexs.BaseInfo2Text] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.IpcPriceOriginal, TextTypes.Text); // Original ipc price
                firstRow[ColumnIndexs.BaseInfo2Property] = masterViewModel.OriginalIpcPrice; // Original ipc price
            }
            
            exportTable.Rows.Add(firstRow);

            var secondRow = exportTable.NewRow();
            secondRow[ColumnIndexs.BaseInfoText] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.Mlfb, TextTypes.Text); // Base mlfb
            secondRow[ColumnIndexs.BaseInfoProperty] = masterViewModel.CurrentMlfb; // Base mlfb
            
            if (masterViewModel.IsUserEditIpcPrice)
            {
                secondRow[ColumnIndexs.BaseInfo2Text] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.IpcPriceOriginal, TextTypes.Text); // Original ipc price
                secondRow[ColumnIndexs.BaseInfo2Property] = masterViewModel.OriginalIpcPrice; // Original ipc price
            }
            
            exportTable.Rows.Add(secondRow);

            var thirdRow = exportTable.NewRow();
            // The price group cells are filled only when price groups are shown. The row is still
            // added, because it carries the base IPC price on the right.
            if (ipcMetaInfos.ShowAndCheckPriceGroups)
            {
                thirdRow[ColumnIndexs.BaseInfoText] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.PriceGroup, TextTypes.Text); // Price group
                thirdRow[ColumnIndexs.BaseInfoProperty] = masterViewModel.CurrentPriceGroupName; // Price group
            }

            thirdRow[ColumnIndexs.BaseInfo2Text] = ipcMetaInfos.IpcService.GetLocaleText(IpcBaseInfos.IpcPriceBase, TextTypes.Text); // Base ipc price
            thirdRow[ColumnIndexs.BaseInfo2Property] = masterViewModel.IpcBasePrice; // Base ipc price
            
            exportTable.Rows.Add(thirdRow);
        }

        /// <summary>
        /// Defines the content of the Ipc by only showing the selected option.
        /// </summary>
        private static void DefineSelectedIpcOption(DataTable exportTable, IEnumerable<IpcOptionViewModel> ipcOptions, bool foundDiscountPrices)
        {
            // Filters to selected options and reuses the all-options row layout, so both display
            // modes give identical columns.
            DefineAllIpcOption(exportTable, ipcOptions.Where(option => option.IsSelected), foundDiscountPrices);
        }
    }
}
