using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Printing.Constants;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Windows;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Export;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Utility
{
    /// <summary>
    ///     Class containing helper methods, independent from printing classes/objects for printing functionality.
    /// </summary>
    public static class PrintingHelper
    {
        #region public methods

        /// <summary>
        ///     Adds the page and direct child bookmarks.
        /// </summary>
        /// <param name="pagesAndBookmarks">The pages and bookmarks.</param>
        /// <param name="mainReport">The main report.</param>
        /// <param name="textAppComponent">The text application component.</param>
        public static void AddBookmarks(Tuple<List<StiPagesCollection>, List<StiBookmark>> pagesAndBookmarks, StiReport mainReport, ITextAppComponent textAppComponent)
        {
            mainReport.Bookmark.Text = textAppComponent.GetText("Report");

            for (var index = 0; index < pagesAndBookmarks.Item2.Count; index++)
            {
                var bookmark = pagesAndBookmarks.Item2[index];

                // The last entry adds only its child bookmarks, so its own node does not appear in
                // the tree. All earlier entries are added whole under the report node.
                if (index == pagesAndBookmarks.Item2.Count - 1)
                {
                    mainReport.Bookmark.Bookmarks.AddRange(bookmark.Bookmarks);
                    continue;
                }

                mainReport.Bookmark.Bookmarks.Add(bookmark);
            }
        }

        /// <summary>
        ///     Adds a disclaimer page with the legal text and logo to the report
        /// </summary>
        /// <param name="logoPrintObject">Logo image to print on the disclaimer.</param>
        /// <param name="textAppComponent">The text application component.</param>
        /// <param name="report">The report.</param>
        public static StiPagesCollection AddDisclaimer(StiReport report, ITextAppComponent textAppComponent, LogoPrintObject logoPrintObject)
        {
            var disclaimerPrintingObject = new DisclaimerPrintObject(textAppComponent);
            // Both business objects must be registered before the dictionary is synchronized and
            // the report is rendered. Otherwise the template's data sources find nothing to bind
            // to.
            report.RegBusinessObject("LogoData", "LogoData", logoPrintObject);
            report.RegBusinessObject("DisclaimerPrintData", "DisclaimerPrintData", disclaimerPrintingObject);
            report.Dictionary.SynchronizeBusinessObjects(4);
            // The returned collection is the report's own rendered page list, not a copy.
            // Resetting this report afterwards affects it.
            report.Render(false);

            return report.RenderedPages;
        }

        /// <summary>
        ///     Numbers the headers of the report outline by chapter: 1, 1.1, 1.2, 2, ...
        /// </summary>
        /// <param name="report">The report.</param>
        public static void AddHeaderNumbers(StiReport report)
        {
            AddHeaderNumbers(report.Bookmark, string.Empty);
        }

        /// <summary>
        ///     Adds the page bookmarks.
        /// </summary>
        /// <param name="pagesAndBookmarks">The pages and bookmarks.</param>
        /// <param name="mainReport">The main report.</param>
        public static void AddPages(Tuple<List<StiPagesCollection>, List<StiBookmark>> pagesAndBookmarks, StiReport mainReport)
        {
            foreach (var reportPage in pagesAndBookmarks.Item1)
            {
                // Pages are appended in list order, so the report's page order follows the order
                // of Item1.
                mainReport.RenderedPages.AddRange(reportPage);
            }
        }

        /// <summary>
        ///     Adds the page number and the page count to each rendered page.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="textAppComponent">The text application component.</param>
        public static void AddPageNumbers(StiReport report, ITextAppComponent textAppComponent)
        {
            var pageNumberFormat = textAppComponent.GetText("Seite {0} von {1}");
            for (var index = 0; index < report.RenderedPages.Count; index++)
            {
                report.RenderedPages[index].Lines.Add(string.Format(pageNumberFormat, index + 1, report.RenderedPages.Count));
            }
        }

        /// <summary>
        ///     Creates the bookmark.
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        /// <param name="bookmark">The <see cref="StiBookmark" />.</param>
        /// <returns>Final bookmark.</returns>
        public static StiBookmark CreateBookmark(Identifiable identifiable, StiBookmark bookmark)
        {
            // A project bookmark is newly built and points at the component of its first child, so
            // selecting it jumps to that child's content. With no children it gets a null target
            // and jumps nowhere.
            if (identifiable is Project)
            {
                if (bookmark.Bookmarks.Count <= 0)
                {
                    return new StiBookmark(identifiable.Name, null);
                }

                return new StiBookmark(identifiable.Name, bookmark.Bookmarks[0].ComponentGuid);
            }

            // Any other item reuses the given bookmark and only renames it, so the caller's
            // instance is changed.
            bookmark.Text = identifiable.Name;
            return bookmark;
        }

        /// <summary>
        ///     Creates the bookmarks.
        /// </summary>
        /// <param name="projectBookmark">The project bookmark.</param>
        /// <param name="bookmarkRoots">The bookmark roots.</param>
        /// <param name="bookmark">The bookmark.</param>
        /// <param name="identifiable">The identifiable.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        public static void CreateBookmarks(Stack<Tuple<Identifiable, StiBookmark>> projectBookmark, List<StiBookmark> bookmarkRoots, StiBookmark bookmark, Identifiable identifiable, ISolutionGraph solutionGraph)
        {
            // The first item of a run always becomes a root and the start of the ancestor chain.
            if (!projectBookmark.Any())
            {
                bookmarkRoots.Add(bookmark);
                projectBookmark.Push(Tuple.Create(identifiable, bookmark));
            }
            else
            {
                while (projectBookmark.Any())
                {
                    // The stack holds the chain of ancestors of the last placed item, top being
                    // the nearest. Items must arrive in depth-first order, each parent before its
                    // children, as GetChildrenIdentifiables yields them. Otherwise an item is
                    // attached at root level instead of under its parent.
                    if (solutionGraph.GetParent(identifiable) == projectBookmark.Peek().Item1)
                    {
                        projectBookmark.Peek().Item2.Bookmarks.Add(bookmark);
                        projectBookmark.Push(Tuple.Create(identifiable, bookmark));
                        break;
                    }

                    // The top is not the parent, so leave that branch. Popping goes on until an
                    // ancestor matches or the stack is empty.
                    projectBookmark.Pop();

                    if (!projectBookmark.Any())
                    {
                        break;
                    }

                    // After a pop the new top is checked right away, so a sibling of an already
                    // closed branch is attached one level up without another loop pass.
                    if (solutionGraph.GetParent(identifiable) != projectBookmark.Peek().Item1)
                    {
                        continue;
                    }

                    projectBookmark.Peek().Item2.Bookmarks.Add(bookmark);
                    projectBookmark.Push(Tuple.Create(identifiable, bookmark));
                    break;
                }

                // A non-empty stack means the item was attached under a found parent. An empty
                // stack means no ancestor matched and the item starts a new root.
                if (projectBookmark.Any())
                {
                    return;
                }

                bookmarkRoots.Add(bookmark);
                projectBookmark.Push(Tuple.Create(identifiable, bookmark));
            }
        }

        /// <summary>
        ///     Creates the file LogoPrint object.
        /// </summary>
        /// <returns>The logo print object.</returns>
        public static LogoPrintObject CreateLogoPrintObject()
        {
            var graphic = new GraphicMetaInfos(ServiceLocator.Current.GetInstance<IProductService>(), ServiceLocator.Current.GetInstance<ILogger>(), ImageTypes.Logo);

            var graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter("Siemens-Logo", graphic);

            // The logo is produced lazily by the delegate, so the image is exported only when the
            // print object asks for it.
            Func<byte[]> createLogo = () => (byte[]) graphicPresenter.ExportImage(ImageEncoders.Png, ImageExportFormats.Default);

            return new LogoPrintObject(createLogo);
        }

        /// <summary>
        ///     Creates the report with template.
        /// </summary>
        /// <param name="path">The template path; the default template is used when null.</param>
        public static StiReport CreateReportWithTemplate(string path = null)
        {
            var report = new StiReport();
            // Without a path, the default template is loaded from the data folder below the
            // application base directory.
            var templatePath = path ?? AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath + @"Printing\Template\Template.mrt";
            report.Load(templatePath);
            return report;
        }

        /// <summary>
        ///     Exports the specified print options.
        /// </summary>
        /// <param name="printOptions">The print options.</param>
        /// <param name="mainReport">The main report.</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static void Export(PrintOptions printOptions, StiReport mainReport)
        {
            switch (printOptions.TargetFormat)
            {
                case PrintFormats.Pdf:
                    var settings = new StiPdfExportSettings
                                   {
                                       ImageQuality = 1f,
                                       ImageResolutionMode = StiImageResolutionMode.Auto,
                                       ImageResolution = 250f
                                   };

                    mainReport.ExportDocument(StiExportFormat.Pdf, printOptions.TargetPath, settings);

                    break;
                case PrintFormats.PdfStream:
                    var stiPdfExportSettings = new StiPdfExportSettings
                                               {
                                                   ImageQuality = 1f,
                                                   ImageResolution = 250f,
                                                   ImageResolutionMode = StiImageResolutionMode.Auto
                                               };
                    // The stream is not disposed here. It is handed to printOptions.TargetStream,
                    // and whoever reads it from there owns it.
                    var memoryStream = new MemoryStream();

                    mainReport.ExportDocument(StiExportFormat.Pdf, memoryStream, stiPdfExportSettings);
                    // The export leaves the position at the end. Rewinding lets the consumer read
                    // from the first byte.
                    memoryStream.Position = 0;

                    printOptions.TargetStream = memoryStream;
                    break;
                case PrintFormats.Print:
                case PrintFormats.Printer:
                    // These two flags make Print use the pages already added to RenderedPages
                    // instead of compiling and rendering the template again. Rendering again would
                    // drop the merged pages and bookmarks.
                    mainReport.NeedsCompiling = false;
                    mainReport.IsRendered = true;
                    // The handler is attached only for the duration of this print call, so other
                    // reports printed elsewhere do not trigger it.
                    StiOptions.Engine.GlobalEvents.ReportPrinting += ReportPrinting;
                    mainReport.Print(true);
                    StiOptions.Engine.GlobalEvents.ReportPrinting -= ReportPrinting;
                    break;
                case PrintFormats.Xml:
                case PrintFormats.Xps:
                    var xpsExportSettings = new StiXpsExportSettings
                                            {
                                                ImageQuality = 1f,
                                                ImageResolution = 250f
                                            };
                    mainReport.ExportDocument(StiExportFormat.Xps, printOptions.TargetPath, xpsExportSettings);
                    break;
                case PrintFormats.Json:
                    mainReport.ExportDocument(StiExportFormat.Json, printOptions.TargetPath, new StiJsonExportSettings());
                    break;
                case PrintFormats.Docx:
                    var wordExportSettings = new StiWord2007ExportSettings
                                             {
                                                 ImageQuality = 1f,
                                                 ImageResolution = 250f
                                             };
                    mainReport.ExportDocument(StiExportFormat.Word2007, printOptions.TargetPath, wordExportSettings);
                    break;
                default:
                    // Any format value not listed above is rejected instead of producing nothing
                    // silently.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        ///     Gets the combined order items.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        public static List<KeyValuePair<string, List<OrderItem>>> GetCombinedOrderItems(IEnumerable<OrderItem> orderItems)
        {
            var orderItemList = new List<OrderItem>();
            // Items with equal SummaryValue merge into one line. For example, two items with
            // counts 2 and 3 give one item with count 5 and the articles of both.
            var groupedOrderItemList = orderItems.GroupBy(item => item.SummaryValue);

            foreach (var groupedOrderItem in groupedOrderItemList)
            {
                var count = groupedOrderItem.Sum(item => item.AllArticleCount);

                // A group whose summed count is zero or negative is dropped entirely.
                if (count <= 0)
                {
                    continue;
                }

                // Commercial data and device are taken from the first item of the group only.
                // Differing values in later items are not kept.
                var firstArticle = groupedOrderItem.First();

                var orderItem = new OrderItem
                                {
                                    AllArticleCount = count,
                                    Articles = groupedOrderItem.SelectMany(item => item.Articles).ToList(),
                                    CommercialData = firstArticle.CommercialData,
                                    Device = firstArticle.Device
                                };

                orderItemList.Add(orderItem);
            }

            // The combined result is a single group with an empty key, so callers can treat it
            // like any grouped result.
            return new List<KeyValuePair<string, List<OrderItem>>> {new KeyValuePair<string, List<OrderItem>>(string.Empty, orderItemList)};
        }

        /// <summary>
        ///     Gets the grouped pre sorted or combined order items.
        /// </summary>
        /// <param name="grouping">The grouping.</param>
        /// <param name="orderItems">The order items.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        /// <param name="textAppComponent">The text application component.</param>
        public static List<KeyValuePair<string, List<OrderItem>>> GetGroupedPreSortedOrCombinedOrderItems(string grouping, IEnumerable<OrderItem> orderItems, IProductService productService, ILocaleAppComponent localeAppComponent,
                                                                                                           ITextAppComponent textAppComponent)
        {
            var groupedOrderItemList = new List<KeyValuePair<string, List<OrderItem>>>();

            // Only IList inputs are grouped. Any other enumerable, and an empty list, yield an
            // empty result.
            if (!(orderItems is IList<OrderItem> itemList) || !itemList.Any())
            {
                return groupedOrderItemList;
            }

            var localizedSingleArticlesType = productService.GetIdText("Single_Network_Articles", localeAppComponent.CurrentCulture, false);
            var localizedOrderCountChangesType = productService.GetIdText("Order_Count_Changes", localeAppComponent.CurrentCulture, false);
            var localizedOptimizedArticles = textAppComponent.GetText("OptimizedArticles.Description");

            IEnumerable<IGrouping<string, OrderItem>> groupedResult;

            switch (grouping)
            {
                case "ProjectName":
                    groupedResult = itemList.GroupBy(
                        item =>
                        {
                            if (null != item.Project)
                            {
                                return item.Project.Name;
                            }

                            // Items with neither project nor container fall into one group with a
                            // null key. OrderBy places that group first.
                            if (null == item.ArticleContainer)
                            {
                                return null;
                            }

                            // Items without a project are grouped by container type under
                            // localized headings. Every unknown container type shares the
                            // single-articles heading.
                            return item.ArticleContainer.ContainerType == "OrderCountChanges"
                                       ? localizedOrderCountChangesType
                                       : item.ArticleContainer.ContainerType == "OptimizedArticles"
                                           ? localizedOptimizedArticles
                                           : localizedSingleArticlesType;
                        });
                    break;
                case "ArticleText":
                    // An item without a device must have an ArticleContainer, since its container
                    // type is used as the lookup key.
                    groupedResult = itemList.GroupBy(item => productService.GetArticleText(item.ArticleMlfb, localeAppComponent.CurrentCulture, item.Device?.DeviceTypeId ?? item.ArticleContainer.ContainerType));
                    break;
                case "DeviceName":
                    groupedResult = itemList.GroupBy(
                        item =>
                        {
                            if (null != item.Device)
                            {
                                return item.Device.Name;
                            }

                            if (null == item.ArticleContainer)
                            {
                                return null;
                            }

                            // Same fallback as the project grouping, applied to items without a
                            // device.
                            if(item.ArticleContainer.ContainerType == "OrderCountChanges")
                            {
                                return localizedOrderCountChangesType;
                            }

                            return item.ArticleContainer.ContainerType == "OptimizedArticles"
                                ? localizedOptimizedArticles
                                : localizedSingleArticlesType;
                        });
                    break;
                case "ArticleMlfb":
                    groupedResult = itemList.GroupBy(item => item.ArticleMlfb);
                    break;
                default:
                    // Any other grouping value, including null, falls back to combining items by
                    // SummaryValue.
                    return GetCombinedOrderItems(itemList);
            }

            foreach (var itemGroup in groupedResult)
            {
                string key = itemGroup.Key;
                // Items with a count of zero or less are removed from each group, and a group left
                // empty is skipped.
                var value = itemGroup.Where(item => item.AllArticleCount > 0).ToList();

                if (!value.Any())
                {
                    continue;
                }

                groupedOrderItemList.Add(new KeyValuePair<string, List<OrderItem>>(key, value));
            }

            // Groups are returned ordered by key, using the default string comparison.
            return groupedOrderItemList.OrderBy(x => x.Key).ToList();
        }

        /// <summary>
        ///     Gets the order item sorted by article count.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByArticleCount(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            return OrderByLambda(orderItems, sortingDirection, x => x.ArticleCount);
        }

        /// <summary>
        ///     Gets the order item sorted by device.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByDevice(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            // Items without a device sort as an empty name, so they come first when ascending.
            return OrderByLambda(orderItems, sortingDirection, x => null != x.Device ? x.Device.Name : string.Empty);
        }

        /// <summary>
        ///     Gets the order item sorted by export quantity.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByExportQuantity(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            return OrderByLambda(orderItems, sortingDirection, x => x.ExportQuantity);
        }

        /// <summary>
        ///     Gets the order item grouped by mlfb.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByMlfb(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            return OrderByLambda(orderItems, sortingDirection, x => x.ArticleMlfb);
        }

        /// <summary>
        ///     Gets the order item sorted by pieces.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByPieces(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            return OrderByLambda(orderItems, sortingDirection, x => x.Pieces);
        }

        /// <summary>
        ///     Gets the order item sorted by project.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByProject(IEnumerable<OrderItem> orderItems, string sortingDirection)
        {
            // Items without a project sort as an empty name, so they come first when ascending.
            return OrderByLambda(orderItems, sortingDirection, x => null != x.Project ? x.Project.Name : string.Empty);
        }

        /// <summary>
        ///     Gets the order item sorted by text.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        public static IEnumerable<OrderItem> GetOrderItemSortedByText(IEnumerable<OrderItem> orderItems, string sortingDirection, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            // As in the text grouping, an item without a device must have an ArticleContainer.
            return OrderByLambda(orderItems, sortingDirection, x => productService.GetArticleText(x.ArticleMlfb, localeAppComponent.CurrentCulture, x.Device?.DeviceTypeId ?? x.ArticleContainer.ContainerType));
        }

        /// <summary>
        ///     Gets the plain or sorted structured order items.
        /// </summary>
        /// <param name="orderListItems">The order list items.</param>
        /// <param name="sortOptions">The sort options.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        /// <param name="textAppComponent">The text application component.</param>
        public static List<KeyValuePair<string, List<OrderItem>>> GetPlainOrSortedStructuredOrderItems(IList<OrderItem> orderListItems, OrderListSortOptions sortOptions, IProductService productService, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent)
        {
            var sorting = sortOptions.SortColumn;
            var sortingDirection = sortOptions.SortDirection;
            var itemList = GetGroupedPreSortedOrCombinedOrderItems(sortOptions.Grouping, orderListItems, productService, localeAppComponent, textAppComponent);
            // Sorting is skipped when the direction is "None" or null, leaving the order from
            // grouping. Group order itself is never changed by sorting.
            if ("None" != sortingDirection && null != sortingDirection)
            {
                itemList = GetSortedStructuredOrderItems(itemList, sorting, sortingDirection, productService, localeAppComponent);
            }

            return itemList;
        }

        /// <summary>
        ///     Gets the solution tree identifiables.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="stateMachineClient">The state machine client to collect the selected elements from.</param>
        /// <param name="stateMachineClientApplication">The state machine client application.</param>
        public static IEnumerable<Identifiable> GetPrintingIdentifiables(ISolutionGraph solutionGraph, IStateMachineClient stateMachineClient, IStateMachineClientApplication stateMachineClientApplication)
        {
            // Without an active selection the whole solution is printed. The only exception is
            // when the order list is the background module; then nothing from the solution tree is
            // printed.
            if (!(stateMachineClient.GetCurrentState() is SelectionState state))
            {
                var solution = solutionGraph.GetSolution();
                var currentState = stateMachineClientApplication.GetCurrentState();

                if (null == currentState)
                {
                    return CreatePrintingObjects(solutionGraph, new[] {solution});
                }

                var appModuleName = currentState.GetProperty("BackgroundAppModule");

                if (null == appModuleName)
                {
                    return CreatePrintingObjects(solutionGraph, new[] {solution});
                }

                return appModuleName.Equals("OrderList")
                           ? Enumerable.Empty<Identifiable>()
                           : CreatePrintingObjects(solutionGraph, new[] {solution});
            }

            var selectedObjects = state.SelectedObjects;

            return CreatePrintingObjects(solutionGraph, selectedObjects);
        }

        /// <summary>
        ///     Resets the report.
        /// </summary>
        /// <param name="report">The report.</param>
        public static void ResetReport(StiReport report)
        {
            // Clears templates, rendered pages and registered business objects, so the next
            // RegBusinessObject calls start from an empty store.
            report.Reset();
            report.ResetRenderedState();
            report.BusinessObjectsStore.Clear();
        }

        #endregion public methods

        #region private methods

        /// <summary>
        ///     Puts the chapter number before the text of each child bookmark, below the number of its parent.
        /// </summary>
        /// <param name="bookmark">The parent bookmark.</param>
        /// <param name="parentNumber">The chapter number of the parent, empty for the report.</param>
        private static void AddHeaderNumbers(StiBookmark bookmark, string parentNumber)
        {
            for (var index = 0; index < bookmark.Bookmarks.Count; index++)
            {
                var child = bookmark.Bookmarks[index];
                var number = parentNumber + (index + 1);
                child.Text = number + " " + child.Text;
                AddHeaderNumbers(child, number + ".");
            }
        }

        /// <summary>
        ///     Creates the printing objects.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="identifiables">Identifiables of selection tool elements.</param>
        private static IEnumerable<Identifiable> CreatePrintingObjects(ISolutionGraph solutionGraph, IEnumerable<IIdentifiable<string>> identifiables)
        {
            var identifiableChildCollection = new List<Identifiable>();

            foreach (var identifiable in identifiables)
            {
                // Slots and racks are mapped to the device that owns them. A slot or rack with no
                // device ancestor is skipped.
                if (identifiable is Slot slot)
                {
                    var device = solutionGraph.GetParent<Device>(slot);
                    if (null != device)
                    {
                        identifiableChildCollection.Add(device);
                    }
                }
                else if (identifiable is Rack rack)
                {
                    var device = solutionGraph.GetParent<Device>(rack);
                    if (null != device)
                    {
                        identifiableChildCollection.Add(device);
                    }
                }
                else if (identifiable is Device device)
                {
                    identifiableChildCollection.Add(device);
                }
                else if (identifiable is Project project)
                {
                    identifiableChildCollection.AddRange(GetChildrenIdentifiables(project, solutionGraph));
                }
            }

            // Distinct removes a device reached through several selected slots or racks. The first
            // occurrence keeps its place.
            return identifiableChildCollection.Distinct();
        }

        /// <summary>
        ///     Gets the children identifiables.
        /// </summary>
        /// <param name="directProject">The root project.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        private static IEnumerable<Identifiable> GetChildrenIdentifiables(Project directProject, ISolutionGraph solutionGraph)
        {
            // The order here is the project, then its direct devices by name, then each subproject
            // recursively by name. CreateBookmarks depends on this depth-first, parent-first
            // order.
            var collection = new List<Identifiable> {directProject};
            var devices = solutionGraph.GetDirectChildren<Device>(directProject, false).OrderBy(item => item.Name);

            if (devices.Any())
            {
                collection.AddRange(devices);
            }

            foreach (var project in solutionGraph.GetDirectChildren<Project>(directProject, false).OrderBy(item => item.Name))
            {
                collection.AddRange(GetChildrenIdentifiables(project, solutionGraph));
            }

            return collection;
        }

        /// <summary>
        ///     Gets the sorted ordered list.
        /// </summary>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingParameter">The sorting parameter.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        private static IEnumerable<OrderItem> GetSortedOrderedList(IEnumerable<OrderItem> orderItems, string sortingParameter, string sortingDirection, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            switch (sortingParameter)
            {
                case "ArticleTextColumn":
                case "GroupedArticleTextColumn":
                    return GetOrderItemSortedByText(orderItems, sortingDirection, productService, localeAppComponent);
                case "ArticleMlfbColumn":
                    return GetOrderItemSortedByMlfb(orderItems, sortingDirection);
                case "ArticleCountColumn":
                    return GetOrderItemSortedByArticleCount(orderItems, sortingDirection);
                case "ExportQuantityColumn":
                    return GetOrderItemSortedByExportQuantity(orderItems, sortingDirection);
                case "PiecesColumn":
                    return GetOrderItemSortedByPieces(orderItems, sortingDirection);
                case "DeviceColumn":
                    return GetOrderItemSortedByDevice(orderItems, sortingDirection);
                case "ProjectColumn":
                    return GetOrderItemSortedByProject(orderItems, sortingDirection);
                default:
                    return Enumerable.Empty<OrderItem>();
            }
        }

        /// <summary>
        ///     Gets the sorted structured order items.
        /// </summary>
        /// <param name="structuredOrderItems">The structured order items.</param>
        /// <param name="sorting">The sorting.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="localeAppComponent">The locale application component.</param>
        private static List<KeyValuePair<string, List<OrderItem>>> GetSortedStructuredOrderItems(IEnumerable<KeyValuePair<string, List<OrderItem>>> structuredOrderItems, string sorting, string sortingDirection, IProductService productService,
                                                                                                  ILocaleAppComponent localeAppComponent)
        {
            var sortedStructuredOrderItems = new List<KeyValuePair<string, List<OrderItem>>>();

            foreach (var structuredOrderItem in structuredOrderItems)
            {
                // Each group is sorted on its own, and the group keys keep their order.
                var sortedListItems = GetSortedOrderedList(structuredOrderItem.Value, sorting, sortingDirection, productService, localeAppComponent).ToList();
                sortedStructuredOrderItems.Add(new KeyValuePair<string, List<OrderItem>>(structuredOrderItem.Key, sortedListItems));
            }

            return sortedStructuredOrderItems;
        }

        /// <summary>
        ///     Orders by lambda.
        /// </summary>
        /// <typeparam name="T">Type of value used for sorting.</typeparam>
        /// <param name="orderItems">The order items.</param>
        /// <param name="sortingDirection">The sorting direction.</param>
        /// <param name="sortValueSelector">The sort value selector.</param>
        private static IEnumerable<OrderItem> OrderByLambda<T>(IEnumerable<OrderItem> orderItems, string sortingDirection, Func<OrderItem, T> sortValueSelector)
        {
            // Any direction other than "Ascending" sorts descending. Ties are always broken by
            // MLFB in ascending order, so equal values keep a stable, predictable order.
            return sortingDirection == "Ascending"
                       ? orderItems.OrderBy(sortValueSelector).ThenBy(item => item.ArticleMlfb)
                       : orderItems.OrderByDescending(sortValueSelector).ThenBy(item => item.ArticleMlfb);
        }

        /// <summary>
        ///     Reporting print event handling
        /// </summary>
        private static void ReportPrinting(object sender, EventArgs e)
        {
            // Closes the waiting pop-up once printing starts. The null check allows the case where
            // no pop-up service is registered.
            ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>()?.StopWaitingPopUp();
        }

        #endregion private methods
    }
}
