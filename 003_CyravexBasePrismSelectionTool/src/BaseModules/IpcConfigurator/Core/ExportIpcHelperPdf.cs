/*
 * Fills an IPC print object for PDF export from the configurator's state.
 * DefineIpcPdfHeaderContent sets the device image, type, MLFB, device price lines and warranty
 * texts. DefineIpcPdfContent calls DefineIpcPdfContentHeader to create the configuration table and
 * its column headers, then adds a group for each parent option that has a selected option. A group
 * shows either just the selected option or, if expanded in the master view model, each of its
 * options with MLFB characters and price deltas, plus an MLFB position line from
 * GetMlfbPositionRow. GetPrintWithPrice decides which price columns are filled, and prices are
 * formatted by GetFormatedPrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;

using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

using Cyravex.Windows;

using Cyravex.Graph;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core
{
    public class ExportIpcHelperPdf : ExportIpcHelperBase
    {
        /// <summary>
        /// Named column positions for the printed table. Several constants share a value
        /// (GroupHeader and OptionSelectionState are both 0, BaseInfo2Text and
        /// OptionDeltaWithoutDiscount are both 4), so an index alone does not tell which constant
        /// it came from.
        /// </summary>
        private struct ColumnIndexs
        {
            public const Int32 GroupHeader = 0;

            public const Int32 OptionSelectionState = 0;
            public const Int32 OptionName = 1;

            public const Int32 BaseInfoProperty = 1;

            public const Int32 BaseInfo2Text = 4;
            public const Int32 BaseInfo2Property = 5;

            public const Int32 OptionDeltaWithoutDiscount = 4;

            public const Int32 OptionDelta = 5;
        }

        //Pdf Export

        public static void DefineIpcPdfContent(IpcPrintObject printObject, IEnumerable<IpcOptionViewModel> ipcOptions,
            MasterViewModel master, IpcConfiguratorMetaInfos ipcMetaInfos, PriceGroup ipcPriceGroup, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            if (printObject == null)
                return;
            // The "as" cast means only a List<IpcOptionViewModel> is processed; any other
            // enumerable, such as an array, makes the method return without output.
            var ipcOptionsCollection = ipcOptions as List<IpcOptionViewModel>;
            if (ipcOptionsCollection == null)
                return;
            if (ipcMetaInfos == null)
                return;
            if (ipcPriceGroup == null)
                return;

            var printWithPrice = GetPrintWithPrice(ipcConfiguratorPrintMetaInfo);
            var discountFactor = ipcMetaInfos.IpcService.GetDiscountFactor(ipcPriceGroup);
            // Any factor that is not exactly 1 counts as a discount, so both discounted and
            // undiscounted price columns are produced. This flag is also passed to the header so
            // its column titles match the rows.
            var discountExist = Math.Abs(discountFactor - 1) > double.Epsilon;
            //Header
            DefineIpcPdfContentHeader(printObject, discountExist, ipcMetaInfos, ipcConfiguratorPrintMetaInfo);
            if (printObject.IpcConfigurationPrintObject == null)
                return;

            // Options are grouped by their parent option; each group becomes one block in the
            // printed table, and groups keep the order in which their key first appears in the
            // list.
            var ipcGroups = from item in ipcOptionsCollection group item by item.ParentOption;
            printObject.IpcConfigurationPrintObject.Groups = new List<IpcGroupObject>();
            foreach (var groupingIpcOption in ipcGroups)
            {
                // A group without a selected option is skipped entirely, including its MLFB
                // position line.
                var selectedIpcOption = groupingIpcOption.FirstOrDefault(item => item.IsSelected);
                if (selectedIpcOption == null)
                    continue;
                var ipcGroupObject = new IpcGroupObject();
                ipcGroupObject.Header = selectedIpcOption.ParentOptionText;

                // Fixed-content groups get no group-level price; the others show the selected
                // option's price only when the print state is Both or All.
                if (!selectedIpcOption.OptionIsFixContent && (printWithPrice == IpcPricePrintingStates.Both || printWithPrice == IpcPricePrintingStates.All))
                {
                    var optionPrice = selectedIpcOption.L2OptionPrice;
                    if (discountExist)
                    {
                        // The option price is divided by the factor to get the undiscounted list
                        // price. Example: 80.00 with factor 0.8 prints 100.00 as PriceWithDiscount
                        // and 80.00 as Price, under the header texts set for them.
                        ipcGroupObject.PriceWithDiscount = GetFormatedPrice(master, false, optionPrice / discountFactor);
                        ipcGroupObject.Price = GetFormatedPrice(master, false, optionPrice);
                    }
                    else
                        ipcGroupObject.Price = GetFormatedPrice(master, false, optionPrice);
                }

                // A group is expanded only if the master holds an entry for this parent option
                // with the value true. Otherwise only the selected option's text is printed, and
                // no option rows are added.
                if (!master.ExpandIpcGroupsStatus.Any(expandIpcGroupStatus => expandIpcGroupStatus.Key.Equals(groupingIpcOption.Key) && expandIpcGroupStatus.Value))
                {
                    ipcGroupObject.SelectedOption = selectedIpcOption.OptionText;
                }
                else
                {
                    // A group produced by group-by is never empty, so the list exists before the
                    // Add at the end of the loop.
                    if (groupingIpcOption.Any())
                        ipcGroupObject.IpcOptions = new List<IpcOptionObject>();
                    foreach (var sSelectedIpcOption in groupingIpcOption)
                    {
                        var mlfbDigitText = string.Empty;
                        // For non-fixed options the MLFB characters the option sets are joined,
                        // for example "A, B". Aggregate without a seed throws
                        // InvalidOperationException if the sequence is empty.
                        if (!sSelectedIpcOption.OptionIsFixContent)
                            mlfbDigitText =
                                IpcHelper.GetMlfbCharactersSetByConfigurableIpcOption(
                                    ipcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, sSelectedIpcOption.Option).Aggregate(
                                        (a, b) => a + ", " + b);
                        // A selected option with characters A and B prints as "(X)  A, B", an
                        // unselected one as "(  )  A, B", and a fixed-content option as "(X)  "
                        // with nothing after it.
                        var selectedMlfbDigitText = sSelectedIpcOption.IsSelected ? "X" : "  ";

                        var optionPrintStructure = string.Format("({0})  {1}", selectedMlfbDigitText, mlfbDigitText);
                        var ipcOptionObject = new IpcOptionObject();
                        ipcOptionObject.MlfbDigit =
                            optionPrintStructure;
                        ipcOptionObject.Option = sSelectedIpcOption.OptionText;

                        if (printWithPrice == IpcPricePrintingStates.Both || printWithPrice == IpcPricePrintingStates.All)
                        {
                            var deltaPriceWithoutDiscount = sSelectedIpcOption.DeltaPriceWithoutDiscount;
                            var discountDeltaPrice = sSelectedIpcOption.DiscountDeltaPrice;
                            // This tests the group's selected option rather than the current row,
                            // so in a fixed-content group every option row shows the master's IPC
                            // base price instead of its own delta.
                            if (selectedIpcOption.OptionIsFixContent)
                            {
                                if (discountExist)
                                {
                                    // Here the base price is divided by the factor to fill the
                                    // discount column, as in the group-level split above.
                                    ipcOptionObject.PriceWithDiscount = GetFormatedPrice(master, false, master.IpcBasePrice / discountFactor);
                                }
                                ipcOptionObject.Price = GetFormatedPrice(master, false, master.IpcBasePrice);
                            }
                            else
                            {
                                // With a discount, the undiscounted delta fills PriceWithDiscount,
                                // which sits under the "Export.Header.PriceDelta" title, and the
                                // discounted delta fills Price, under
                                // "Export.Header.PriceDeltaWithDiscount".
                                if (discountExist)
                                {
                                    ipcOptionObject.PriceWithDiscount = GetFormatedPrice(master, false,
                                        deltaPriceWithoutDiscount);
                                    ipcOptionObject.Price = GetFormatedPrice(master, false, discountDeltaPrice);
                                }
                                else
                                {
                                    ipcOptionObject.Price = GetFormatedPrice(master, false, discountDeltaPrice);
                                }
                            }
                        }

                        ipcGroupObject.IpcOptions.Add(ipcOptionObject);
                    }
                }

                // The position line is looked up through the group's first option; every option in
                // the group shares the same ParentOption, so any of them would give the same
                // group.
                if (!selectedIpcOption.OptionIsFixContent)
                    GetMlfbPositionRow(ipcGroupObject, groupingIpcOption.First(), master, ipcMetaInfos);
                printObject.IpcConfigurationPrintObject.Groups.Add(ipcGroupObject);
            }
        }

        /// <summary>
        /// Throws on null arguments, unlike the public methods, which return silently;
        /// DefineIpcPdfContent has already checked both before calling it.
        /// </summary>
        private static void DefineIpcPdfContentHeader(IpcPrintObject printObject, bool discountExist, IpcConfiguratorMetaInfos ipcMetaInfos, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            if (printObject == null)
                throw new ArgumentNullException("printObject");
            if (ipcMetaInfos == null)
                throw new ArgumentNullException("ipcMetaInfos");


            // A new configuration object replaces any earlier one on the print object, so groups
            // from a previous call are dropped; DefineIpcPdfContent then sets a fresh Groups list
            // on it.
            printObject.IpcConfigurationPrintObject = new IpcConfigurationPrintObject();
            printObject.IpcConfigurationPrintObject.GroupText = ipcMetaInfos.IpcService.GetLocaleText("Export.Header.IpcGroup", Cyravex.Base.Services.TextTypes.ContentText);
            printObject.IpcConfigurationPrintObject.OptionText = ipcMetaInfos.IpcService.GetLocaleText("Export.Header.OptionName", Cyravex.Base.Services.TextTypes.ContentText);
            
            // Price column titles are set only for the Both and All states, the same states in
            // which DefineIpcPdfContent fills row prices.
            if (GetPrintWithPrice(ipcConfiguratorPrintMetaInfo) != IpcPricePrintingStates.Both && GetPrintWithPrice(ipcConfiguratorPrintMetaInfo) != IpcPricePrintingStates.All)
                return;
            // With a discount there are two price columns; without one only PriceText is set and
            // PriceWithDiscountText stays null.
            if (discountExist)
            {
                printObject.IpcConfigurationPrintObject.PriceWithDiscountText = ipcMetaInfos.IpcService.GetLocaleText("Export.Header.PriceDelta", Cyravex.Base.Services.TextTypes.ContentText);
                printObject.IpcConfigurationPrintObject.PriceText = ipcMetaInfos.IpcService.GetLocaleText("Export.Header.PriceDeltaWithDiscount", Cyravex.Base.Services.TextTypes.ContentText);


            }
            else
                printObject.IpcConfigurationPrintObject.PriceText = ipcMetaInfos.IpcService.GetLocaleText("Export.Header.PriceDelta", Cyravex.Base.Services.TextTypes.ContentText);

        }

        /// <summary>
        /// ipcMetaInfos is not checked for null here, and the discount factor comes from the
        /// master's price group rather than from a parameter.
        /// </summary>
        public static void DefineIpcPdfHeaderContent(IpcPrintObject printObject, MasterViewModel master,
            IpcConfiguratorMetaInfos ipcMetaInfos, IpcConfiguratorPrintMetaInfo ipcConfiguratorPrintMetaInfo)
        {
            if (printObject == null)
                return;
            if (master == null)
                return;

            var printWithPrice = GetPrintWithPrice(ipcConfiguratorPrintMetaInfo);
            var discountFactor = ipcMetaInfos.IpcService.GetDiscountFactor(master.IpcPriceGroup);
            
            
            //Header
            var graphicMetaInfos = new GraphicMetaInfos(ipcMetaInfos.SolutionGraph, ipcMetaInfos.ProductService,
                ipcMetaInfos.Logger, ImageTypes.Unknown);

            
            // The device graphic is rendered to PNG at 96 dpi and stored as a byte array; the cast
            // yields null if the presenter returns another type.
            var graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(ipcMetaInfos.Device, graphicMetaInfos, null);
            printObject.DeviceImage = graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.ByteArray, 96d) as byte[];

            printObject.DeviceType = master.IpcTypeName;
            printObject.Mlfb = master.CurrentMlfb;

            // In every state except Nothing and NoPrices, a user-edited price is printed as is;
            // otherwise the original price is shown as a list price.
            if (printWithPrice != IpcPricePrintingStates.Nothing && printWithPrice != IpcPricePrintingStates.NoPrices)
            {
                if (master.IsUserEditIpcPrice)
                {
                    printObject.EditIpcPriceText = ipcMetaInfos.IpcService.GetLocaleText("IpcConfigurator.IpcPrice.Edit", Cyravex.Base.Services.TextTypes.ContentText);
                    printObject.EditIpcPrice = GetFormatedPrice(master, false, master.EditIpcPrice);
                }
                else
                {
                    printObject.DevicePriceText = ipcMetaInfos.IpcService.GetLocaleText("IpcConfigurator.IpcPrice.Original", Cyravex.Base.Services.TextTypes.ContentText);
                    // The list price is the original price divided by the factor. Example:
                    // original 900 with factor 0.9 prints 1,000.00 as DevicePrice and, because the
                    // factor is below 1, 900.00 as EditIpcPrice under the "OriginalWithDiscount"
                    // text.
                    printObject.DevicePrice = GetFormatedPrice(master, false, master.OriginalIpcPrice / discountFactor);
                    if (discountFactor < 1.0)
                    {
                        printObject.EditIpcPriceText = ipcMetaInfos.IpcService.GetLocaleText("IpcConfigurator.IpcPrice.OriginalWithDiscount", Cyravex.Base.Services.TextTypes.ContentText);
                        printObject.EditIpcPrice = GetFormatedPrice(master, false, master.OriginalIpcPrice);
                    }
                }
            }
            // For Both and All with a user-edited price, the original list price is added as well.
            // If the factor is below 1, EditIpcPrice and its text are overwritten with the
            // discounted original price, replacing the edited price written above; with factor 1
            // the edited price remains.
            if (printWithPrice == IpcPricePrintingStates.Both || printWithPrice == IpcPricePrintingStates.All)
            {
                if (master.IsUserEditIpcPrice)
                {
                    printObject.DevicePriceText = ipcMetaInfos.IpcService.GetLocaleText("IpcConfigurator.IpcPrice.Original", Cyravex.Base.Services.TextTypes.ContentText);
                    printObject.DevicePrice = GetFormatedPrice(master, false, master.OriginalIpcPrice / discountFactor);
                    if (discountFactor < 1.0)
                    {
                        printObject.EditIpcPriceText = ipcMetaInfos.IpcService.GetLocaleText("IpcConfigurator.IpcPrice.OriginalWithDiscount", Cyravex.Base.Services.TextTypes.ContentText);
                        printObject.EditIpcPrice = GetFormatedPrice(master, false, master.OriginalIpcPrice);
                    }
                }
            }

            //Warranty 
            if (!ipcMetaInfos.ShowAndCheckPriceGroups)
            {
                // The disclaimer header and body come from different text keys depending on
                // whether price groups are shown and checked.
                printObject.WarrentyHeaderText = ipcMetaInfos.TextProvider.GetText("PDF.EXP.DIS1");
                printObject.WarrentyText = ipcMetaInfos.TextProvider.GetText("PDF.EXP.DIS2");
            }
            else
            {
                printObject.WarrentyHeaderText = ipcMetaInfos.TextProvider.GetText("Ipt.PDF.EXP.DIS1");
                printObject.WarrentyText = ipcMetaInfos.TextProvider.GetText("Ipt.PDF.EXP.DIS2");
            }
        }

        /// <summary>
        /// A null price gives an empty string, so an absent value leaves its cell blank rather than
        /// printing zero.
        /// </summary>
        private static string GetFormatedPrice(MasterViewModel master, bool isDiscount, double? price)
        {
            if (price == null)
                return string.Empty;

            var currency = master.Currency;

            // "N" formats with the current culture's group separators and default decimals; for
            // example 1234.5 with currency "EUR" gives "1,234.50 EUR" under en-US. Each call in
            // this class passes false for isDiscount, so the "(L2: ...)" form does not occur here.
            return string.Format(isDiscount ? "(L2: {0:N} {1})" : "{0:N} {1}", price, currency);
        }

        private static void GetMlfbPositionRow(IpcGroupObject ipcGroupObject, IpcOptionViewModel groupingIpcOption,
            MasterViewModel master, IpcConfiguratorMetaInfos ipcMetaInfos)
        {
            var ipcType = ipcMetaInfos.IpcService.GetIpcType(ipcMetaInfos.IpcTypeStructure);
            // The configurable component whose name matches the group's parent option is looked
            // up; SingleOrDefault throws if more than one component has that name, and the sorting
            // does not change which one is found.
            var group =
                IpcHelper.GetConfigurableIpcComponents(ipcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, ipcType as Group).OrderBy(
                    item => item.Sorting).SingleOrDefault(cC => cC.Name == groupingIpcOption.ParentOption.Name);
            // No position line is written when no component matches or when the component is a
            // Z-options group.
            if (group == null || IpcZOptionsHelper.IsZOptionsGroup(group))
                return;

            var positions = IpcHelper.GetMlfbDigitsChangedByConfigurableIpcComponent(ipcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, group);
            var mlfb = master.CurrentMlfb;

            // The MLFB is split around the changed digits, assuming they form one contiguous run
            // starting at the lowest position. Example: "ABCDEFGH" with positions {3, 4} gives
            // "ABC", "DE" and "FGH", printed as "ABC(DE)FGH". An empty position set makes Min
            // throw.
            var firstPartString = mlfb.Substring(0, positions.Min());
            var middlePartString = mlfb.Substring(positions.Min(), positions.Count);
            var lastPartString = mlfb.Substring(positions.Min() + positions.Count);

            ipcGroupObject.MlfbPositionsText =
                ipcMetaInfos.IpcService.GetLocaleText("Export.Header.MlfbPosition", Cyravex.Base.Services.TextTypes.ContentText) +
                " " + string.Format("{0}({1}){2}", firstPartString, middlePartString, lastPartString);
        }
    }
}
